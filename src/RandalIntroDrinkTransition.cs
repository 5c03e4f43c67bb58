/*
 * Plays a transition gesture on the arms, forward for text "0" or reversed for text "1", and poses
 * eyelids, body and head from keyframe arrays as frame events step an index. Completion of either
 * clip runs the end callback stored by base.Play. Text "2" starts no clip, so nothing in this
 * class calls the end callback for it.
 */
using UnityEngine;

public class RandalIntroDrinkTransition : CustomCinematicAnimation
{	
	public CinematicInterface.KeyframeData mKeyframeData;
	public string mAnimName = "GestoB2";
	/// <summary>
	/// The index into every keyframe array. It is set by Play and moved by one per eventFloat
	/// event.
	/// </summary>
	private int mvCurrentFrame = 0;

	public override void Play (CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		base.Play (parameters, endCallback);
		
		if(mParameters.text == "0")
		{
			mvCurrentFrame = 0;
			mBodyParts.mArmsControl.Play( mAnimName, AnimationEventDelegate, AnimationCompleteDelegate );
		}
		else if(mParameters.text == "1")
		{
			// Reversed play starts at the last frame of the forward clip, so for 8 frames the
			// index starts at 7 and counts down.
			mvCurrentFrame = mBodyParts.mArmsControl.gameObject.GetComponent<tk2dAnimatedSprite>().anim.GetClipByName(mAnimName).frames.Length - 1;
			mBodyParts.mArmsControl.Play( mAnimName + "Inv", AnimationEventDelegate, AnimationCompleteDelegate );
		}
		else if(mParameters.text == "2")
		{
		}
	}
	
	/// <summary>
	/// The last argument is not read here; only the frame's eventFloat matters.
	/// </summary>
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{		
		// An eventFloat of 1 moves forward and -1 moves back. Any other value leaves the index,
		// but the pose is still reapplied.
		if(frame.eventFloat == 1)
		{
			mvCurrentFrame++;
		}
		else if(frame.eventFloat == -1)
		{
			mvCurrentFrame--;
		}
		
		UpdateFrame();
	}
	
	private void UpdateFrame()
	{
		// Eyelids and head x/y position are replaced, and body and head are rotated about z only,
		// all from the entry at mvCurrentFrame.
		Vector3 headPosition = mBodyParts.mHeadController.transform.localPosition;
		
		//Mover ojos
		mBodyParts.mEyelidControl.SetTopEyelid( mKeyframeData.eyelidsKeyframes[mvCurrentFrame].x );
		mBodyParts.mEyelidControl.SetBottomEyelid( mKeyframeData.eyelidsKeyframes[mvCurrentFrame].y );
		
		//Rotar cuerpo
		Vector3 bodyRotationEuler = mBodyParts.mBody.rotation.eulerAngles;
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
		// Runs when either the forward or the reversed clip completes.
		if(mvCallback != null)
			mvCallback();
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
