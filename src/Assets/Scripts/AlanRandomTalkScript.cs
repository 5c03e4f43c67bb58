/*
 * Makes Alan speak one phrase now and then. After GameData exists and a first delay of 2 to 4
 * seconds, it polls every frame. It speaks only when "ConversacionAlan" is unset,
 * "receptionMusicA" is set and enough time has passed. It then waits out the phrase's duration
 * before timing the next one.
 */
using UnityEngine;
using System.Collections;
public class AlanRandomTalkScript : MonoBehaviour {
  public Vector2 mInitRandomRange = new Vector2 (2.0f, 4.0f);
  public Vector2 mRandomRange = new Vector2 (5.0f, 8.0f);
  public int mPhraseId = 2102682;
  public bool mLeftLimit;
  public NPC mAlanNPC;
  public string mVariable = "AlanIsTalking";
  private float mLastRandomTime;
  private Vector2 mvPhraseData;

  public void Awake () {
    StartCoroutine ("WaitForStart");
  }

  IEnumerator WaitForStart () {
    while(!GameData.GetInstance ()){
      yield return null;
    }
    // With the defaults, the first possible phrase comes 2 to 4 seconds after GameData appears.
    yield return new WaitForSeconds (Random.Range (mInitRandomRange.x, mInitRandomRange.y));
    AudioSource aSource = null;
    mLastRandomTime = Time.time;
    while (true) {
      // The threshold is drawn again on each frame. With 5–8, a gap under 5 s never passes, a gap
      // over 8 s always passes, and anything between passes on whichever frame draws a smaller
      // value.
      if(!GameData.IsSetVariable ("ConversacionAlan") && GameData.IsSetVariable ("receptionMusicA") && Time.time - mLastRandomTime > Random.Range(mRandomRange.x, mRandomRange.y)){
        mvPhraseData = DialogAction.ShowPhrase (mPhraseId,true,false,ref aSource,null, false, false, true, false, 0.1f);
        // The y component of ShowPhrase's result is used as the wait, so the timer restarts only
        // after the phrase has played out.
        yield return new WaitForSeconds (mvPhraseData.y);
        mLastRandomTime = Time.time;
      }
      yield return null;
    }
  }
}
