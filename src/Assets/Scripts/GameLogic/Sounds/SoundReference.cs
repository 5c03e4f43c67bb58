/*
 * Plays named sounds configured in an inspector array, with their volume scaled by the player's
 * saved slider settings. Static wrappers resolve the scene instance and look up a SoundConfigs
 * entry by code, first in this component's array and then in the inventory's array. _Play copies
 * the entry's clip and settings onto its AudioSource, or onto a shared fallback source, and then
 * chains coroutines. The chain runs through an optional start delay, a fade in, a timed wait and a
 * fade out, and ends by invoking the callback stored on the entry. UpdateVolumes pushes a new
 * slider level to every source of one category.
 */
using UnityEngine;
using System.Collections;

public class SoundReference : MonoBehaviour
{
    public delegate void AudioCallback();

	public enum SourceType
	{
	    AMBIENT,
	    FX,
	    MUSIC,
        VOICE
	};

	/// <summary>
	/// Serializable so the per-sound settings can be edited in the mSoundConfigs inspector array;
	/// at runtime each instance also holds the AudioSource actually used and the pending callback.
	/// </summary>
	[System.Serializable]
	public class SoundConfigs
	{
	    public string 				mCode = string.Empty;
	    public AudioClip 			mClip = null;
        public AudioSource 			mAudioSource = null;
	    public SourceType			mType = SourceType.FX;
	    public float 				mVolume = 1.0f;
	    public float 				mPan = 1.0f;
	    public bool 				mLoop = false;
        public float 				mFadeIn = 0.0f;
        public float 				mFadeOut = 0.0f;
        /// <summary>
        /// A positive mLength replaces the clip's own length as the playing time, while 0 means the
        /// clip length is used.
        /// </summary>
        public float 				mLength = 0.0f;
        public float 				mStartDelay = 0.0f;

	    public AudioCallback		mCallback = null;

        /// <summary>
        /// Scales the base volume by the category's saved setting, with an extra FX gain; for
        /// example, mVolume 0.8 with an FX setting of 0.5 gives 0.8 * 0.5 * 1.3 = 0.52.
        /// </summary>
        public float Volume { 
            get { 
                if(mType == SourceType.FX)
                {
                    return mVolume * GetVolume(mType) * kFX_COMPENSATION;
                }
                return mVolume * GetVolume(mType); 
            } 
        }
	}

    /// <summary>
    /// Extra gain applied only to FX in Volume; an AudioSource volume cannot go above 1, so large
    /// products are capped, which FadeIn takes into account.
    /// </summary>
    public const float 				kFX_COMPENSATION = 1.3f;

	public SoundConfigs[] 			mSoundConfigs = null;
    /// <summary>
    /// Shared fallback handed to every config that has no source of its own, so such sounds share
    /// one AudioSource and a later one replaces the clip of an earlier one.
    /// </summary>
    protected AudioSource 			mpAuxSource = null;

    protected static SoundReference sInstance = null;

	public static SoundReference GetInstance()
	{
	    // Awake normally fills the cache; this search covers lookups made before that Awake has
	    // run.
	    if (sInstance == null)
	    {
	        sInstance = FindObjectOfType(typeof(SoundReference)) as SoundReference;

	        if (sInstance == null)
            {
                return null;
            }
	    }

	    return sInstance;
	}

	public static AudioClip GetSound(string code)
	{
        if (GetInstance() == null)
        {
            return null;
        }

            return sInstance._GetSound(code);
	}

    public static SoundConfigs GetConfig(string code)
    {
        if (GetInstance() == null)
        {
            return null;
        }

        return sInstance._GetConfig(code);
    }

	public static void Play(string code, AudioCallback callback = null)
	{
        if (GetInstance() == null)
        {
            // With no instance the callback still fires at once, so callers that continue their
            // work inside it are not left waiting.
            if (callback != null)
            {
                callback();
            }
            return;
        }

		sInstance._Play(code, callback);
	}

    public static void Stop(string code)
    {
        if (GetInstance() == null)
        {
            return;
        }

        sInstance._Stop(code);
    }

 	protected void Awake()
	{
	    sInstance = this;
	}

    /// <summary>
    /// Reads the saved slider level for the category, starting from 1.0, which is passed along with
    /// the key; AMBIENT and MUSIC both read the Music slider, and any other value returns 1.0.
    /// </summary>
    public static float GetVolume(SourceType type)
    {
        float result = 1.0f;

        switch(type)
        {
            case SourceType.AMBIENT: { result = GameConfiguration.GetFloat( SliderButton.GetConfigString(SliderButton.ButtonMode.Music), result ); } break;
            case SourceType.FX:      { result = GameConfiguration.GetFloat( SliderButton.GetConfigString(SliderButton.ButtonMode.FX), result ); } break;
            case SourceType.MUSIC:   { result = GameConfiguration.GetFloat( SliderButton.GetConfigString(SliderButton.ButtonMode.Music), result ); } break;
            case SourceType.VOICE:   { result = GameConfiguration.GetFloat( SliderButton.GetConfigString(SliderButton.ButtonMode.Voice), result ); } break;
        }

        return result;
    }

    /// <summary>
    /// Applies a new slider level live. Ambient and music are delegated to their own systems, while
    /// FX and VOICE rescale each matching config's assigned AudioSource from its base mVolume; for
    /// example, mVolume 0.8 at level 0.5 gives 0.4.
    /// </summary>
    public void UpdateVolumes(float newMenuVolume, SourceType type)
    {
        switch(type)
        {
            case SourceType.AMBIENT:
            {
                AmbientSoundSystem[] all = (AmbientSoundSystem[])FindObjectsOfType(typeof(AmbientSoundSystem));
                for(int i = 0; i < all.Length; i++)
                {
                    all[i].UpdateMenuVolume( newMenuVolume ); 
                }
            }
            break;

            case SourceType.FX:
            {
                for(int i = 0; i < mSoundConfigs.Length; i++)
                {
                    if(mSoundConfigs[i].mAudioSource != null && mSoundConfigs[i].mType == SourceType.FX)
                    {
                        mSoundConfigs[i].mAudioSource.volume = mSoundConfigs[i].mVolume * newMenuVolume;
                    }
                }
            }
            break;

            case SourceType.MUSIC:
            {
                // Does nothing when no SoundSystem instance exists.
                SoundSystem.UpdateMenuVolume( newMenuVolume );
            }
            break;

            case SourceType.VOICE:
            {
                for(int i = 0; i < mSoundConfigs.Length; i++)
                {
                    if(mSoundConfigs[i].mAudioSource != null && mSoundConfigs[i].mType == SourceType.VOICE)
                    {
                        mSoundConfigs[i].mAudioSource.volume = mSoundConfigs[i].mVolume * newMenuVolume;
                    }
                }
            }
            break;
        }
    }

    protected SoundConfigs _GetConfig(string code)
    {
        // An empty or missing local array returns null here, before the inventory array below is
        // searched.
        if (mSoundConfigs == null || mSoundConfigs.Length == 0)
        {
            return null;
        }

        // The scan runs from the end, so when two entries share a code the later one wins.
        for(int i = mSoundConfigs.Length - 1; i >= 0; i--)
        {
            if (mSoundConfigs[i].mCode == code)
            {
                return mSoundConfigs[i];
            }
        }

        // If not, try in the inventory configs:
        if (Inventory.GetInstance() != null)
        {
            SoundConfigs[] invConfs = Inventory.GetInstance().mSoundConfigs;
            for (int i = invConfs.Length - 1; i >= 0; i--)
            {
                if (invConfs[i].mCode == code)
                {
                    return invConfs[i];
                }
            }
        }

        return null;
    }

	protected AudioClip _GetSound(string code)
	{
        SoundConfigs conf = _GetConfig(code);

        if (conf == null)
        {
            return null;
        }

        return conf.mClip;
	}

    protected void _Play(string code, AudioCallback callback = null)
	{
        SoundConfigs conf = _GetConfig(code);

        if (conf == null)
        {
            if(callback != null)
                callback();
            return;
        }

        if (conf.mAudioSource == null)
        {
            // The fallback is stored on the config, so from now on this sound keeps using it.
            if (mpAuxSource != null)
            {
                conf.mAudioSource = mpAuxSource;
            }
            else
            {
                // Loaded from Resources as a last resort; its AudioSource also becomes the shared
                // fallback for later sounds.
                GameObject go = (GameObject)Object.Instantiate(Resources.Load("AudioSourcePrefab"));

                Debug.LogError("[AUDIO] NO AUDIO SOURCE ASSIGNED!!");

                if (go == null)
                {
                    Debug.LogError("[AUDIO] IMPOSSIBLE TO PLAY.");
                    return;
                }
                mpAuxSource = conf.mAudioSource = go.audio;
                Debug.LogWarning("[AUDIO] Using prefab instance: " + go.name);
            }
        }

        conf.mAudioSource.clip = conf.mClip;
        conf.mAudioSource.volume = conf.Volume;
        conf.mAudioSource.pan = conf.mPan;
        conf.mAudioSource.loop = conf.mLoop;
        
        // Stored on the config rather than passed along, so replaying the same code before it ends
        // replaces the earlier callback.
        conf.mCallback = callback;

        // The coroutines are started by name so each stage can hand the config to the next:
        // StartDelay, FadeIn, BasePlay, FadeOut, then PlayCallback.
        if (conf.mStartDelay > 0)
        {
            StartCoroutine("StartDelay", conf);
        }
        else
        {
            StartCoroutine("FadeIn", conf);
        }
	}

    IEnumerator StartDelay(SoundConfigs soundConfig)
    {
        yield return new WaitForSeconds(soundConfig.mStartDelay);

        StartCoroutine("FadeIn", soundConfig);
    }

    IEnumerator FadeIn(SoundConfigs soundConfig)
    {
        // Playback starts before the ramp, so the fade is heard from the first frame.
        soundConfig.mAudioSource.Play();
       
        if(soundConfig.mFadeIn <= 0.0f)
        {
            StartCoroutine("BasePlay", soundConfig);
            yield break;
        }
        
        // For example, a Volume of 0.52 with mFadeIn 2 gives 0.26 per second, reaching full level
        // after about 2 seconds.
        float speed = soundConfig.Volume / soundConfig.mFadeIn;
        soundConfig.mAudioSource.volume = 0.0f;
        
        // The target is capped at 1 because the source cannot go above it; an FX Volume boosted
        // past 1 would otherwise keep this loop running for ever.
        while (soundConfig.mAudioSource.volume < Mathf.Min(soundConfig.Volume, 1.0f))
        {
            soundConfig.mAudioSource.volume += speed * Time.deltaTime;
            yield return null;
        }
        soundConfig.mAudioSource.volume = soundConfig.Volume;

        // Looping sounds have no end, so the callback fires once the fade in completes and no fade
        // out is scheduled.
        if (soundConfig.mLoop)
        {
            PlayCallback(soundConfig);
            yield break;
        }

        StartCoroutine("BasePlay", soundConfig);
    }

    IEnumerator BasePlay(SoundConfigs soundConfig)
    {
        if (soundConfig.mLoop)
        {
            PlayCallback(soundConfig);
            yield break;
        }

        // The wait excludes both fades so the total matches the length; a 5 s clip with a 1 s fade
        // in and a 1 s fade out waits 3 s here, after the fade in.
        if (soundConfig.mLength > 0.0f)
        {
            yield return new WaitForSeconds(soundConfig.mLength - (soundConfig.mFadeIn + soundConfig.mFadeOut));
            StartCoroutine("FadeOut", soundConfig);
        }
        else
        {
            yield return new WaitForSeconds(soundConfig.mClip.length - (soundConfig.mFadeIn + soundConfig.mFadeOut));
            StartCoroutine("FadeOut", soundConfig);
        }
    }

    IEnumerator FadeOut(SoundConfigs soundConfig)
    {
        
        if (soundConfig.mFadeOut <= 0.0f)
        {
            soundConfig.mAudioSource.Stop();
            PlayCallback(soundConfig); 
            yield break;
        }

        // The speed comes from the current volume so the ramp lasts mFadeOut seconds; for example,
        // 0.5 over 1 s drops 0.5 per second.
        float speed = soundConfig.mAudioSource.volume / soundConfig.mFadeOut;
        while (soundConfig.mAudioSource.volume > 0.0f)
        {
            soundConfig.mAudioSource.volume -= speed * Time.deltaTime;
            yield return null;
        }
        soundConfig.mAudioSource.volume = 0.0f;
        soundConfig.mAudioSource.Stop();
        PlayCallback(soundConfig); 
    }

    protected void PlayCallback(SoundConfigs soundConfig)
    {
        if (soundConfig.mCallback == null)
        {
            return;
        }

        soundConfig.mCallback();
    }

    /// <summary>
    /// Only stops the source; any running stage coroutines and the stored callback are left as they
    /// are.
    /// </summary>
    protected void _Stop(string code)
    {
        SoundConfigs conf = _GetConfig(code);

        if (conf == null || conf.mAudioSource == null)
        {
            return;
        }

        conf.mAudioSource.Stop();
    }
		
	public struct CallbackCoroutineParams
    {
        public SoundConfigs mSoundConfig;
        public float mSeconds;
    }
}
