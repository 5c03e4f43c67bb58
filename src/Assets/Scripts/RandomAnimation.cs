/*
 * Alternates two clips on the sprite with a random pause before each one. Start plays the default
 * clip and schedules mAnimationInv. Each clip's completion starts the opposite coroutine, based on
 * mDirectAnimation.
 */
using UnityEngine;
using System.Collections;

public class RandomAnimation : MonoBehaviour {
  public float mMinWait = 1f;
  public float mMaxWait = 4f;
  public string mAnimation = string.Empty;
  public string mAnimationInv = string.Empty;
  private tk2dAnimatedSprite mSprite;
  /// <summary>
  /// True after mAnimationInv starts and false after mAnimation starts. CompleteDelegate uses it to
  /// pick the other clip.
  /// </summary>
  private bool mDirectAnimation;

  // Use this for initialization
  void Start () {
    mSprite = GetComponent<tk2dAnimatedSprite> ();
    mSprite.Play ();
    // The first timed clip is the inverse one, after a wait of mMinWait to mMaxWait seconds.
    StartCoroutine ("PlayInv");
  }

  IEnumerator Play () {
    yield return new WaitForSeconds(Random.Range (mMinWait, mMaxWait));
    mSprite.animationCompleteDelegate = CompleteDelegate;
    mSprite.Play (mAnimation);
    mDirectAnimation = false;
  }

  IEnumerator PlayInv () {
    yield return new WaitForSeconds(Random.Range (mMinWait, mMaxWait));
    mSprite.animationCompleteDelegate = CompleteDelegate;
    mSprite.Play (mAnimationInv);
    mDirectAnimation = true;
  }

  /// <summary>
  /// Always picks the clip other than the one that just ended, so the two alternate indefinitely.
  /// </summary>
  public void CompleteDelegate(tk2dAnimatedSprite sprite, int id){
    if (mDirectAnimation) {
      StartCoroutine ("Play");
    } else {
      StartCoroutine ("PlayInv");
    }
  }
}
