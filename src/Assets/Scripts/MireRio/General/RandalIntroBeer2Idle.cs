/*
 * Plays an idle clip and, on each frame event, applies one step of the keyframe data to eyelids,
 * body rotation and head rotation and position. Play resets the step counter. Events with eventInt
 * 0 advance it, and it wraps to 0 past the end of eyelidsKeyframes. Completion calls the inherited
 * mvCallback.
 */
using UnityEngine;

public class RandalIntroBeer2Idle : CustomCinematicAnimation {
	
	public string mAnimName = "Beer2TableIdle";
	
	public CinematicInterface.KeyframeData mKeyframeData;
	
	private int mvCurrentFrame;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		// Stops every coroutine on this component, not only ones started by name.
		StopAllCoroutines();
		
		base.Play(parameters, endCallback);
		
		mvCurrentFrame = 0;
		
		// A vector1.z of exactly 2 selects the "Beer2TableIdleB" variant.
		if(parameters.vector1.z == 2){
			mBodyParts.mArmsControl.Play(mAnimName+ "B", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		}else{
			mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
		}
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		// Only eventInt 0 advances the step, but every event reapplies the current step. The first
		// event with eventInt 0 after Play moves straight to step 1, so step 0 is applied only by
		// events with other eventInt values.
		if(frame.eventInt == 0){
			mvCurrentFrame++;
		}
		UpdateFrame();
	}
	
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		if(mvCallback != null){
			mvCallback();
		}
	}
	
	void UpdateFrame(){
		
		Vector3 headPosition = mBodyParts.mHeadController.transform.localPosition;
		// With 3 eyelid keyframes, the event that reaches step 3 resets the counter to 0 and
		// applies nothing. The other keyframe arrays share this index, so each needs at least as
		// many entries as eyelidsKeyframes.
		if(mvCurrentFrame >= mKeyframeData.eyelidsKeyframes.Length){
			mvCurrentFrame = 0;
			return;
		}
		mBodyParts.mEyelidControl.SetTopEyelid(mKeyframeData.eyelidsKeyframes[mvCurrentFrame].x);
		mBodyParts.mEyelidControl.SetBottomEyelid(mKeyframeData.eyelidsKeyframes[mvCurrentFrame].y);
		// Only the z angle is replaced; the x and y Euler angles are kept. The body uses world
		// rotation, and the head uses world rotation with a local position whose z is kept.
		Vector3 bodyRotation = mBodyParts.mBody.rotation.eulerAngles;
		bodyRotation.z = mKeyframeData.bodyRotationKeyframes[mvCurrentFrame];
		mBodyParts.mBody.rotation = Quaternion.Euler(bodyRotation);
		bodyRotation = mBodyParts.mHeadController.transform.rotation.eulerAngles;
		bodyRotation.z = mKeyframeData.headRotationKeyframes[mvCurrentFrame];
		mBodyParts.mHeadController.transform.rotation = Quaternion.Euler(bodyRotation);
		headPosition.x = mKeyframeData.headPositionKeyframes[mvCurrentFrame].x;
		headPosition.y = mKeyframeData.headPositionKeyframes[mvCurrentFrame].y;
		mBodyParts.mHeadController.transform.localPosition = headPosition;
	}
	
	public override CinematicInterface.KeyframeData GetKeyframeData (){
		return mKeyframeData;
	}
	public override void SetKeyframeData (CinematicInterface.KeyframeData data){
		mKeyframeData = data;
	}
}
