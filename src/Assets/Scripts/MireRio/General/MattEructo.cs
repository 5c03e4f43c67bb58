/*
 * Plays a burp cinematic made of a mouth animation, the eructo sound and a keyframed head move,
 * then runs the inherited mvCallback once the head keyframes finish. Play with text "2" only turns
 * the head. Any other text runs base.Play and then HeadCallback, which starts the keyframes; their
 * callback, KeyframesCallback, stops the mouth and the sound.
 */
using UnityEngine;
using System.Collections;

public class MattEructo : CustomCinematicAnimation {
	public string mAnimName = "Eructo";
	
	public float mHeadTargetRotation;
	public float mHeadTargetSpeed = 5;
	public Vector3 mHeadMovement;
	public float mMaxDistanceToTarget = 10;
	public float mSpeed = 10;
	
	public KeyableElement mKeyableHead;
	
	[SerializeField]
	[HideInInspector]
	private AudioSource audioSource;
	
	public override void Play (CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		// Returns without base.Play or HeadCallback, so only the head rotation runs and
		// endCallback is not used here.
		if(parameters.text == "2"){
			mBodyParts.mHeadController.MatchRotation(mHeadTargetRotation, mHeadTargetSpeed, null);
			return;
		}
		
		base.Play(parameters, endCallback);
		HeadCallback();
	}
	
	public void HeadCallback(){
		mBodyParts.mMouthControl.PlayAnimation(mAnimName);
		SoundReference.Play("eructo");
		
		// Keeps the configured AudioSource so KeyframesCallback can stop it and clear its clip.
		// With no config, the field keeps its previous value.
		if(SoundReference.GetConfig("eructo") != null){
			audioSource = SoundReference.GetConfig("eructo").mAudioSource;
		}
		
		mKeyableHead.Play(KeyframesCallback);
	}

	public void KeyframesCallback(){
		mBodyParts.mMouthControl.StopAnimation();
		if(audioSource != null)
		{
			audioSource.Stop();
			audioSource.clip = null;
		}
		
		if(mvCallback != null){
			mvCallback();
		}
	}
	
	IEnumerator HeadMovement (){
		Transform headTransform = mBodyParts.mHeadController.transform;
		Vector3 headTranslation = mHeadMovement + headTransform.position;
		Vector3 direction = (headTranslation - headTransform.position).normalized;
		Vector3 originalPosition = headTransform.position;
		// Vector2.SqrMagnitude drops z and compares a squared distance, so the default
		// mMaxDistanceToTarget of 10 stops within about 3.16 units. The second loop then walks
		// back along the reversed direction to the start point.
		while(Vector2.SqrMagnitude(headTransform.position - headTranslation) > mMaxDistanceToTarget){
			headTransform.position += direction * mSpeed * Time.deltaTime;
			yield return null;
		}
		direction = -direction;
		while(Vector2.SqrMagnitude(headTransform.position - originalPosition) > mMaxDistanceToTarget){
			headTransform.position += direction * mSpeed * Time.deltaTime;
			yield return null;
		}
		
		mBodyParts.mMouthControl.StopAnimation();
		if(mvCallback != null){
			mvCallback();
		}
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
				
			}
	
		public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
					if(mvCallback != null){
						mvCallback();
					}
			}
}
