/*
 * Plays a one-off arm clip on an NPC. PlayAnimationClass locks the NPC, stops its random
 * behaviour, hides the body and cigar sprites, moves the arms forward in z and starts the clip
 * with frame-event and completion handlers attached. EventDelegate swaps the mouth sprite on
 * integer frame events. EventDelegate also shows the body again on event 0. EndCallback restarts
 * random behaviour, restores the saved arm depth and resets the arm and cigar sprites to their
 * base frames. The callback parameter of PlayAnimationClass is not used.
 */
using UnityEngine;
using System.Collections;

public class KramerEnciendePuro : AnimationClass
{
	public NPC mNPC;
	
	public tk2dAnimatedSprite mArms;
	
	public tk2dAnimatedSprite mPuro;
	
	public tk2dSprite mBody;
	
	public tk2dAnimatedSprite mMouth;
	
	public KeyableElement mKeyableHead;
	
	public string mAnimationName = "KramerEncenderPuro";
	public float mFrontZPosition = -5.0f;
	/// <summary>
	/// Local z of the arms when playback starts, saved so EndCallback can return them to their
	/// scene depth.
	/// </summary>
	private float mvOriginalZPosition;
	
	public float mBeforeFaceZPosition = -15.0f;
	
	public string mMouthSpriteName = "boca";
	public string mMouthSpriteName2 = "calada 04";
	public string mMouthSpriteName3 = "calada 06";
	
	public string mMouthSpriteName4 = "calada 01";
	
	
	public string mBaseArmsString = "brazo";
	public string mBaseCigarString = "Puro A";

	public void CinematicAnimationClassStartup()
	{
		
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mNPC.SetFullLock(true);
		mNPC.StopRandom();
		mBody.renderer.enabled = false;
		mPuro.renderer.enabled = false;
		mArms.Play(mAnimationName);
		mArms.animationCompleteDelegate = EndCallback;
		mArms.animationEventDelegate = EventDelegate;
		
		// The current z is captured before it is overwritten with mFrontZPosition; without this
		// order EndCallback would restore the wrong depth.
		Vector3 lv3 = mArms.transform.localPosition;
		mvOriginalZPosition = lv3.z;
		lv3.z = mFrontZPosition;
		mArms.transform.localPosition = lv3;
		mMouth.SetSprite(mMouthSpriteName);
		
		mKeyableHead.Play(null);
	}
	
	public void EventDelegate(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		// The event ints come from the clip's frame data. Value 1 is accepted and does nothing,
		// and any other value is ignored.
		if (frame.eventInt == 0)
		{
			mBody.renderer.enabled = true;
			Vector3 lv3 = mArms.transform.localPosition;
			lv3.z = mBeforeFaceZPosition;
			mArms.transform.localPosition = lv3;
			mMouth.SetSprite(mMouthSpriteName2);
		}
		else if (frame.eventInt == 1)
		{
			
		}
		else if (frame.eventInt == 2)
		{
			mMouth.SetSprite(mMouthSpriteName3);
		}
		else if (frame.eventInt == 3)
		{
			mMouth.SetSprite(mMouthSpriteName4);
		}
	}
	
	public void EndCallback(tk2dAnimatedSprite sprite,int id)
	{
		mNPC.StartRandom(false);
		// Clearing the completion delegate keeps later plays of mArms from running EndCallback
		// again.
		mArms.animationCompleteDelegate = null;
		mBody.renderer.enabled = true;
		mPuro.renderer.enabled = true;
		mPuro.SetSprite(mBaseCigarString);
		Vector3 lv3 = mArms.transform.localPosition;
		lv3.z = mvOriginalZPosition;
		mArms.transform.localPosition = lv3;
		mArms.SetSprite(mBaseArmsString);
	}
	
	IEnumerator DelayedUnlock()
	{
		yield return new WaitForSeconds(2.0f);
		mNPC.SetFullLock(false);
	}
}
