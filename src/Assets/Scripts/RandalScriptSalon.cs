/*
 * Plays a three-knock door sequence as a cutscene step. A coroutine can first play the player's
 * pickup gesture, then show the knock sprite. Three times, it replays the clip with a one-shot
 * sound and waits one clip length plus 0.1 s. It then hides the sprite and invokes the stored
 * callback.
 */
using UnityEngine;
using System.Collections;
public class RandalScriptSalon : MonoBehaviour {
  public tk2dAnimatedSprite mDoorKnock;
  public AudioSource mDoorAudioSource;
  public string mAudioClipName = "DoorKnock";
  /// <summary>
  /// When false, the pickup gesture and its 0.1 s lead-in are skipped.
  /// </summary>
  public bool mPlayPickup = true;
  private MultiplexedAnimation.Callback mvCallback;

  public void DoorKnock (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    StartCoroutine ("DoorKnockCoroutine");
  }

  IEnumerator DoorKnockCoroutine () {
    if (mPlayPickup) {
      CharacterController2D.GetCharacter ().PickUp (CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, null, null);
      yield return new WaitForSeconds (0.1f);
    }
    mDoorKnock.renderer.enabled = true;
    mDoorKnock.Play ();
    // Clip length is frames divided by frames per second; for example, 12 frames at 24 fps gives
    // 0.5 s, so each knock waits 0.6 s.
    float animLength = mDoorKnock.CurrentClip.frames.Length / mDoorKnock.CurrentClip.fps;
    SoundReference.SoundConfigs sc = SoundReference.GetConfig (mAudioClipName);
    // The volume from the sound's config is set once and applies to all three knocks.
    mDoorAudioSource.volume = sc.Volume;
    mDoorAudioSource.PlayOneShot (SoundReference.GetSound (mAudioClipName));
    yield return new WaitForSeconds(animLength + 0.1f);
    mDoorKnock.Play ();
    mDoorAudioSource.PlayOneShot (SoundReference.GetSound (mAudioClipName));
    yield return new WaitForSeconds(animLength + 0.1f);
    mDoorKnock.Play ();
    mDoorAudioSource.PlayOneShot (SoundReference.GetSound (mAudioClipName));
    yield return new WaitForSeconds(animLength + 0.1f);
    // Hidden only after the third wait, so the last knock finishes before control returns.
    mDoorKnock.renderer.enabled = false;
    mvCallback.Invoke();
  }
}
