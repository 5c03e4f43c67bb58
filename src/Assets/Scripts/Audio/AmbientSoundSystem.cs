/*
 * Plays a rotating list of ambient clips on one AudioSource, with timed fade-ins and fade-outs.
 * Startup must run first: it registers the static instance, finds or adds the source and works out
 * the base volume. NextSound waits one clip length and then calls LoadNextSound, which reschedules
 * it, so the list cycles. FadeIn and FadeOut each stop every running coroutine, the rotation timer
 * included, before starting their own.
 */
using UnityEngine;
using System.Collections;

public class AmbientSoundSystem : MonoBehaviour 
{	
	public delegate void Callback();
	/// <summary>
	/// Arguments are bundled into one object because the string-named StartCoroutine overload takes
	/// a single parameter.
	/// </summary>
	public class PlayFadeParameters
	{
		public float fadeTime;
		public AudioClip clip;
		public Callback c;
		public float targetVolume = 0.0f;
		public float acceleration;
	}
	
	public AudioClip[] mAmbientSounds; 
	public float kDefaultFadeTime = 2.0f;
	private int mvCurrentAmbientIndex;
	public bool mPlayOnAwake = true;
	public float mNormalVolume = 0.6f;
	protected float mpStartVolume;
	protected AudioSource mAudioSource = null;

	public static AmbientSoundSystem sInstance = null;
	
	/// <summary>
	/// Scales from the startup volume, not the current one, so repeated calls do not compound; a
	/// start of 0.8 and a volume of 0.5 give 0.4.
	/// </summary>
	public void UpdateMenuVolume(float volume)
	{
		mNormalVolume = mpStartVolume * volume;
		mAudioSource.volume = mNormalVolume;
	}

	public void Startup()
	{
		sInstance = this;
		mAudioSource = GetComponent<AudioSource>();
		
		if(mAudioSource == null) 
		{
			mAudioSource = gameObject.AddComponent<AudioSource>();
			mAudioSource.loop = true;
			Debug.Log("[WARNING] Using default audio source in sound system");
		}
		
		mpStartVolume = mAudioSource.volume;
		mNormalVolume = mAudioSource.volume * SoundReference.GetVolume(SoundReference.SourceType.AMBIENT);
			
		if(mAmbientSounds == null || mAmbientSounds.Length == 0) {
			return;
		}
		mAudioSource.volume = 0.0f;
		if(!mPlayOnAwake) {
			return;
		}
		// Starts at a random point in the first 65% of the clip; a 60 s clip starts somewhere
		// between 0 and 39 s.
		audio.clip = mAmbientSounds[mvCurrentAmbientIndex];
		audio.volume = 0.0f;
		float time = Random.Range(0.0f, mAmbientSounds[mvCurrentAmbientIndex].length * 0.65f);
		audio.time = time;
		audio.Play();
			
		// With several clips the rotation timer is scheduled; a single clip simply loops.
		if(mAmbientSounds.Length > 1) {
			StartCoroutine("NextSound", mAmbientSounds[mvCurrentAmbientIndex].length);
		}
		else {
			mAudioSource.loop = true;
		}
			
		FadeIn(kDefaultFadeTime, mNormalVolume, null);
	}

	private IEnumerator NextSound(float length) 
	{
		yield return new WaitForSeconds(length);

		LoadNextSound();
	}
 
	public void FadeOut(float fadeTime, float targetVolume, Callback c = null)
    {
		StopAllCoroutines();
		PlayFadeParameters p = new PlayFadeParameters();
		p.fadeTime = fadeTime;
		p.c = c;
		p.targetVolume = targetVolume;
        StartCoroutine("FadeOutCoroutine", p);
    }
 
	private IEnumerator FadeOutCoroutine(PlayFadeParameters p)
    {
        // The speed is negative, so the volume falls linearly from its current level toward zero
        // across fadeTime, and a higher target ends the loop sooner. For example, 0.6 over 2 s
        // drops 0.3 per second.
        float speed = -mAudioSource.volume / p.fadeTime;
		float targetVolume = p.targetVolume;
		float startTime = 0.0f;
		float startVolume = 0.0f;
		
		// A negative target is raised to 0.0001, which then stops the source after the fade.
		if(targetVolume < 0.0f) {
			targetVolume = 0.0001f;
		}
		
		if(mAudioSource.isPlaying) {
			startTime = Time.time;
			startVolume = mAudioSource.volume;
	        while(mAudioSource.volume > targetVolume)
	        {
	            mAudioSource.volume = startVolume + speed * (Time.time - startTime);
	            yield return null;
	        }
		}
        mAudioSource.volume = targetVolume;
		if(targetVolume <= 0.0001f) {
        	mAudioSource.Stop();
		}
		
		if(p.c != null) {
			p.c();
		}
    }
	
	public void FadeIn(float fadeTime, float targetVolume, AudioClip clip, float acceleration = 0.0f, Callback c = null)
    {
		StopAllCoroutines();
		PlayFadeParameters p = new PlayFadeParameters();
		p.fadeTime = fadeTime;
		p.clip = clip;
		p.c = c;
		p.acceleration = acceleration;
		p.targetVolume = targetVolume;
        StartCoroutine("FadeInCoroutine", p);
    }
 
	private IEnumerator FadeInCoroutine(PlayFadeParameters p)
    {
		float speed = 0.0f;
		float targetVolume = p.targetVolume;
		targetVolume *= SoundReference.GetVolume(SoundReference.SourceType.FX);
		float startTime = 0.0f;
		float startVolume = 0.0f;
		float elapsedTime = 0.0f;
		
		if(targetVolume < 0.0f) {
			targetVolume = mNormalVolume;
		}
		
		if(p.acceleration > 0.0f) {
			// With acceleration, the initial speed is chosen so that v0*t + a*t²/2 would reach the
			// target at fadeTime. Without it, the rate reaches the normal volume over fadeTime.
			speed = (targetVolume - 0.5f * p.acceleration * p.fadeTime * p.fadeTime) / p.fadeTime;
		}
		else {
        	speed = mNormalVolume / p.fadeTime;
		}
		
		// A given clip replaces the current one and starts the rotation timer; without one, the
		// next clip in the list is loaded.
		if(p.clip != null) {
			mAudioSource.clip = p.clip;
			mAudioSource.volume = 0.0f;
			mAudioSource.Play();
			StartCoroutine("NextSound", p.clip.length);
		}
		else {
			mAudioSource.volume = 0.0f;
			LoadNextSound();
		}
		
		startTime = Time.time;
		startVolume = mAudioSource.volume;
		elapsedTime = 0.0f;
		while(mAudioSource.volume < targetVolume)
		{
			speed += p.acceleration * elapsedTime * elapsedTime * 0.5f;
	        mAudioSource.volume = startVolume + speed * elapsedTime;
			speed += p.acceleration * elapsedTime * elapsedTime * 0.5f;
	        yield return null;
			elapsedTime = Time.time - startTime;
		}
		mAudioSource.volume = targetVolume;
		
		if(p.c != null) {
			p.c(); 
		} 
	}
	
	protected void LoadNextSound()
	{
		// The index wraps before use and advances after, so with three clips it plays 0, 1, 2, 0
		// and so on.
		mvCurrentAmbientIndex = mvCurrentAmbientIndex % mAmbientSounds.Length;
		StartCoroutine("NextSound", mAmbientSounds[mvCurrentAmbientIndex].length);
		mAudioSource.Stop();
		mAudioSource.clip = mAmbientSounds[mvCurrentAmbientIndex++];
		mAudioSource.volume = mNormalVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
		mAudioSource.Play();
	}
		
}
