/*
 * Drives a drinking gesture on the arms together with a beer sprite, and switches mouth sprite and
 * audio on the clip's frame events. Text "0" plays the forward clip, "1" the reversed "Inv" clip,
 * and "2" plays forward, waits, then reverses. Only clips hooked to AnimationCompleteDelegate
 * finish the cinematic; that delegate hides the beer and calls the inherited mvCallback. Keyframes
 * follow each arms clip, reversed for the Inv ones.
 */
using UnityEngine;
using System.Collections;

public class MattIntroDrink : CustomCinematicAnimation {
	
	public string mAnimName = "GC";
	public string mBeerAnimation = "Beer";
	public string mNormalMouthSprite = "boca";
	public string mDrinkMouthSprite = "boca 05";
	
	public tk2dAnimatedSprite mBeer;
	
	public string mFullBeerSuffix = "Llena";
	public string mEmptyBeerSuffix = "Vacia";
	
	public CinematicInterface.KeyframeData mKeyframeData;
	
	public override void Play(CinematicInterface.PlayParameters parameters, EndCallback endCallback){
		// StopCoroutine with a string stops only coroutines started by name, which is how
		// FullPlayCoroutine is started. This keeps an earlier run from firing its delayed reverse
		// after a new Play.
		StopCoroutine("FullPlayCoroutine");
	
		base.Play(parameters, endCallback);
		mBeer.renderer.enabled = true;
		
		if(mParameters.text == "0"){
			mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			// A y of exactly 1 selects "BeerLlena"; any other value plays plain "Beer".
			string mvFullBeerSuffixToUse = mParameters.vector2.y == 1.0f ? mFullBeerSuffix : string.Empty;
			mBeer.Play(mBeerAnimation + mvFullBeerSuffixToUse);
			
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
		}else if(mParameters.text == "1"){
			mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			mBeer.Play(mBeerAnimation + "Inv");
			
			PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
		}else if(mParameters.text == "2"){
			// Packs the delay (vector1.x) and the glass mode (vector2.x) into one Vector2, because
			// a coroutine started by name takes a single argument.
			StartCoroutine("FullPlayCoroutine", new Vector2(mParameters.vector1.x, mParameters.vector2.x));
		}
		
	}
	
	IEnumerator FullPlayCoroutine(Vector2 p){
		float delay = p.x;
		bool fullGlass = p.y == 1.0f;
		if(fullGlass){
			mBeer.Play(mBeerAnimation + mFullBeerSuffix);
		}else{
			mBeer.Play(mBeerAnimation);
		}
		
		// No complete delegate is passed here, so only the reversed clip after the wait can finish
		// the cinematic.
		mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), null);
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false);
		
		yield return new WaitForSeconds(delay);
		
		// Mode 2 uses the empty variants. For example, p = (1.5, 2) plays "Beer" and "GC", waits
		// 1.5 s, then plays "GCInvVacia" and "BeerInvVacia".
		if(p.y == 2.0f){
			mBodyParts.mArmsControl.Play(mAnimName + "Inv" + mEmptyBeerSuffix, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			mBeer.Play(mBeerAnimation + "Inv" + mEmptyBeerSuffix);
		}else{
			mBodyParts.mArmsControl.Play(mAnimName + "Inv", new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
			mBeer.Play(mBeerAnimation + "Inv");
		}
		
		PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), true);
	}
	
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId){
		if(frame.eventInfo == "beber"){
			SoundReference.SoundConfigs config;
			// eventInt 0 starts the beber sound at its configured volume with the drinking mouth.
			// Any other eventInt on a beber frame restores the normal mouth and stops the sound.
			if(frame.eventInt == 0){
				mBodyParts.mMouthControl.SetSprite(mDrinkMouthSprite);
				config = SoundReference.GetConfig("beber");
				audio.clip = SoundReference.GetSound("beber");
				audio.loop = false;
				audio.volume = config.mVolume;
				audio.Play();
			}else{
				mBodyParts.mMouthControl.SetSprite(mNormalMouthSprite);
				audio.Stop();
				audio.clip = null;
			}
		}else if(frame.eventInfo == "dejarJarra" && frame.eventInt == 0){
			SoundReference.SoundConfigs config = SoundReference.GetConfig("dejarJarra");
			audio.volume = config.mVolume;
			// PlayOneShot lets this sound overlap whatever clip the source is already playing.
			audio.PlayOneShot(SoundReference.GetSound("dejarJarra"));
		}
	}
	
	
	public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		mBeer.renderer.enabled = false;
		if(mvCallback != null){
			mvCallback();
		}
	}

	public override CinematicInterface.KeyframeData GetKeyframeData (){
		return mKeyframeData;
	}
	public override void SetKeyframeData (CinematicInterface.KeyframeData data){
		mKeyframeData = data;
	}
}
