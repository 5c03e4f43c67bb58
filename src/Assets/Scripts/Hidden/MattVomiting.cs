/*
 * Plays a sprite clip together with a sound. When the clip completes, it stops the sound, fades
 * the secondary camera out over 0.75 seconds, waits that long, and then calls the stored callback.
 */
using UnityEngine;
using System.Collections;

public class MattVomiting : AnimationClass 
{
	public tk2dAnimatedSprite				mMattSprite;
	protected AudioSource					mvAudioSource;
	public CharacterCinematicControl.Callback mpCallback; 
	public string							mVomitAnimation = "Potada";
	
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		mpCallback		= callback;
		
		mMattSprite.Play(mVomitAnimation);
		mMattSprite.animationCompleteDelegate = MattCallback;
		
		SoundReference.Play("vomitar");
		
		// The audio source is taken only when the sound has a config, so MattCallback stops it
		// only in that case.
		if(SoundReference.GetConfig("vomitar") != null)
		{
			mvAudioSource = SoundReference.GetConfig("vomitar").mAudioSource;
		}
	}
	
	public void MattCallback(tk2dAnimatedSprite sprite, int clipId)
	{
		if(mvAudioSource != null)
		{
			mvAudioSource.Stop();
		}
		
		StartCoroutine("End");
	}
	
	private IEnumerator End()
	{
		// Fade out
		SecondaryCamera.sInstance.FadeOut(0.75f);
		yield return new WaitForSeconds(0.75f);
		
		if(mpCallback != null)
		{
			mpCallback();
		}
	}
}
