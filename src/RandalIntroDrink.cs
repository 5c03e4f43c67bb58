/*
 * Plays a drinking gesture in two stages. Play first runs the transition picked from
 * mDrinkTransition by vector1.y. When that transition ends, TransitionCallback starts the drink
 * clip on the arms and on the beer sprite; the parameter text picks the forward, reversed or
 * held-beer variant. Frame events from the arms clip play sounds, swap the mouth, step
 * mvCurrentFrame and keep the beer sprite on the same frame, and UpdateFrame then poses eyelids,
 * body and head from the keyframe arrays. The first completion schedules the reversed clip after
 * vector1.x seconds. The second completion hands off to RandalIntroBeer2Idle, whose end reaches
 * the stored end callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandalIntroDrink : CustomCinematicAnimation
{	
	/// <summary>
	/// UpdateFrame indexes every array in this data with mvCurrentFrame, so each array needs an
	/// entry for every index the frame events can reach.
	/// </summary>
	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "Beber";
	public string mNormalMouthSprite = "boca";
	public string mDrinkMouthSprite = "bocas 04";
	/// <summary>
	/// The index is vector1.y cast to int, so 1.0 selects element 1 and 1.9 also selects element 1;
	/// it must fall inside the array.
	/// </summary>
	public CustomCinematicAnimation[] mDrinkTransition;
	public string mCervezaAnim = "Cerveza";
	public tk2dAnimatedSprite mCerveza;
	public tk2dAnimatedSprite mCogeBirra;
	
	/// <summary>
	/// Starts at 0 for forward clips or at the last clip frame for reversed ones, then moves by one
	/// on each frame whose eventFloat is 1 or -1.
	/// </summary>
	private int mvCurrentFrame = 0;
	/// <summary>
	/// False until the first arms clip completes and false again after the second completes, which
	/// is how AnimationCompleteDelegate tells the two apart.
	/// </summary>
	private bool mvCompletedFirst = false;

	public override void Play (CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		// Cancels a DelayedSecondAnimation still pending from an earlier play, so it cannot start
		// the reversed clip in the middle of this one.
		StopAllCoroutines();
		base.Play (parameters, endCallback);
		
		// The transition always gets text "0" and so plays forward. Its end runs
		// TransitionCallback, which reads this component's mParameters as set by base.Play.
		CinematicInterface.PlayParameters newParameters = new CinematicInterface.PlayParameters();
		newParameters.text = "0";
		mDrinkTransition[(int)mParameters.vector1.y].Play(newParameters, new EndCallback(TransitionCallback));
	}
	
	public void TransitionCallback()
	{
		string beerSuffix = string.Empty;
		// Only a vector2.x of exactly 1 selects the "Llena" clip names; any other value keeps the
		// plain names.
		if(mParameters.vector2.x == 1)
		{
			beerSuffix = "Llena";
		}
		
		if(mParameters.text == "0")
		{
			mvCurrentFrame = 0;
			mBodyParts.mArmsControl.Play( mAnimName + beerSuffix, AnimationEventDelegate, AnimationCompleteDelegate );
			mCerveza.Play(mCervezaAnim + beerSuffix);
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), false);
		}
		else if(mParameters.text == "1")
		{
			// A reversed play starts from the forward clip's last frame, so a 12-frame clip gives
			// index 11, which events with eventFloat -1 then count down. This branch ignores
			// beerSuffix.
			mvCurrentFrame = mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>().anim.GetClipByName(mAnimName).frames.Length - 1;
			mBodyParts.mArmsControl.Play( mAnimName + "Inv", AnimationEventDelegate, AnimationCompleteDelegate );
			mCerveza.Play(mCervezaAnim + "Inv");
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>(), true);
		}
		else if(mParameters.text == "2")
		{
			mvCurrentFrame = 0;
			mBodyParts.mArmsControl.Play( mAnimName + beerSuffix, AnimationEventDelegate, AnimationCompleteDelegate );
			mCerveza.Play(mCervezaAnim + beerSuffix);
			// For text "2" the arms clip runs while the beer sprite is held on frame 0, and no
			// keyframes are played.
			mCerveza.Stop();
			mCerveza.SetFrame(0);
		}
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// Each sound's volume comes from its config and is set before PlayOneShot.
		if(frame.eventInfo == "beber")
		{
			SoundReference.SoundConfigs sc = SoundReference.GetConfig("beber");
			audio.volume = sc.Volume;
			audio.PlayOneShot(SoundReference.GetSound("beber"));
		}
		else if(frame.eventInfo == "dejarJarra")
		{
			SoundReference.SoundConfigs sc = SoundReference.GetConfig("dejarJarra");
			audio.volume = sc.Volume;
			audio.PlayOneShot(SoundReference.GetSound("dejarJarra"));
		}
		
		if(frame.eventInt == 1)
		{
			mBodyParts.mMouthControl.SetSprite( mNormalMouthSprite );
		}
		else if(frame.eventInt == 2)
		{
			mBodyParts.mMouthControl.SetSprite( mDrinkMouthSprite );
		}
		
		// The beer sprite is set to frameNum, the arms clip's frame number, so both stay in step.
		// UpdateFrame still runs on events that do not step the index.
		if(frame.eventFloat == 1)
		{
			mvCurrentFrame++;
			mCerveza.SetFrame(frameNum);
		}
		else if(frame.eventFloat == -1)
		{
			mvCurrentFrame--;
			mCerveza.SetFrame(frameNum);
		}
		
		UpdateFrame();
	}
	
	private void UpdateFrame()
	{
		// Only x and y of the local position are replaced later, so z keeps its current value.
		Vector3 headPosition = mBodyParts.mHeadController.transform.localPosition;
		
		//Mover ojos
		mBodyParts.mEyelidControl.SetTopEyelid( mKeyframeData.eyelidsKeyframes[mvCurrentFrame].x );
		mBodyParts.mEyelidControl.SetBottomEyelid( mKeyframeData.eyelidsKeyframes[mvCurrentFrame].y );
		
		//Rotar cuerpo
		Vector3 bodyRotationEuler = mBodyParts.mBody.rotation.eulerAngles;
		// Only the z angle comes from the keyframe. The x and y angles keep their current values.
		bodyRotationEuler.z = mKeyframeData.bodyRotationKeyframes[mvCurrentFrame];
		mBodyParts.mBody.rotation = Quaternion.Euler( bodyRotationEuler );
		
		//Rotar cabeza
		Vector3 headRotationEuler = mBodyParts.mHeadController.transform.rotation.eulerAngles;
		headRotationEuler.z = mKeyframeData.headRotationKeyframes[mvCurrentFrame];
		mBodyParts.mHeadController.transform.rotation = Quaternion.Euler( headRotationEuler );
		
		//Mover cabeza
		headPosition.x = mKeyframeData.headPositionKeyframes[mvCurrentFrame].x;
		headPosition.y = mKeyframeData.headPositionKeyframes[mvCurrentFrame].y;
		mBodyParts.mHeadController.transform.localPosition = headPosition;
	}

	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{	
		// The delegate is shared by the forward clip and by the reversed clip started in
		// DelayedSecondAnimation, so this toggle decides which stage has just ended.
		if(mvCompletedFirst == false)
		{
			StartCoroutine("DelayedSecondAnimation");
			mvCompletedFirst = true;
		}
		else
		{
			// Resetting here lets the next Play begin again with the first-completion branch.
			mvCompletedFirst = false;
			if(mParameters.vector1.z == 1)
			{
				GetComponent<RandalIntroBeer2Idle>().Play(mParameters, new EndCallback(FinishingCallback));
			}
			else
			{
				GetComponent<RandalIntroBeer2Idle>().Play(mParameters, new EndCallback(FinishingCallback));
			}
		}
	}
	
	public void FinishingCallback()
	{
		// Runs the end callback stored by base.Play, if one was given.
		if(mvCallback != null)
			mvCallback();
	}
	
	IEnumerator DelayedSecondAnimation()
	{
		// The wait is vector1.x seconds from the first clip's completion. The reversed clip uses
		// the same delegates so that its completion takes the second branch.
		yield return new WaitForSeconds(mParameters.vector1.x);
		mBodyParts.mArmsControl.Play( mAnimName + "Inv", AnimationEventDelegate, AnimationCompleteDelegate );
		mCerveza.Play(mCervezaAnim + "Inv");
	}

	public override CinematicInterface.KeyframeData GetKeyframeData ()
	{
		return mKeyframeData;
	}
	
	public override void SetKeyframeData (CinematicInterface.KeyframeData data)
	{
		mKeyframeData = data;
	}
}
