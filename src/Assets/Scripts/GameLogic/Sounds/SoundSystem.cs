/*
 * Plays music through one AudioSource on a GameObject that survives scene loads, and offers plain
 * play, fades, and temporary music events. GetInstance finds a tagged object or creates one, but
 * Startup must run before playback, because it binds mAudioSource and scales mNormalVolume by the
 * saved music setting. Most playback calls return early while the system is locked, and they
 * cancel running coroutines through CustomStopAllCoroutines before starting their own. MusicEvent
 * locks the system, fades out the current track, plays a clip, and then unlocks and restores the
 * earlier track. LevelChangeStart and LevelChanged are called in that order and share
 * mTrackChanged.
 */
using UnityEngine;
using System.Collections;

public class SoundSystem : MonoBehaviour {

    /// <summary>
    /// Bundles the arguments for the coroutines started by name, which take a single parameter;
    /// fadeOutTime also serves as the fade-in duration for FadeIn and PlayMusicOnceFade.
    /// </summary>
    public class PlayFadeParameters {
        public float fadeOutTime;
        public float fadeInTime;
        public AudioClip clip;
        public Callback c;
        public float targetVolume;
        public bool mLock = true;
        public bool mLoop;
        public bool mRestore = true;
    }

    public delegate void Callback();

    /// <summary>
    /// Level treated as silence: fade-outs stop here, and a source left below it is reset before
    /// Play.
    /// </summary>
    public const float kMinVolume = 0.0001f;
    static public SoundSystem sInstance = null;
    protected AudioSource mAudioSource = null;

    bool mIsLocked;
    bool mTrackChanged = false;

    public float mNormalVolume = 0.6f;
    public float mDefaultFadeOutOST = 0.3f;
    public float mDefaultFadeInOST = 0.1f;
    protected float mpStartVolume = 0;

    /// <summary>
    /// While this is set, IsLocked reports false and CustomStopAllCoroutines does nothing, so
    /// MusicEventCoroutine can call FadeOut and FadeIn without being blocked or cancelled.
    /// </summary>
    protected bool mpTemporalStopCoroutinesLock = false;

    public static SoundSystem GetInstance()
    {
        if (sInstance != null)
        {
            return sInstance;
        }

        // Found by tag or else created; a created instance has not run Startup, so mAudioSource
        // stays null until Startup is called.
        GameObject go = GameObject.FindGameObjectWithTag("SoundSystem");

        if (go != null)
        {
            sInstance = go.GetComponent<SoundSystem>();
        }

        if (sInstance == null)
        {
            go = new GameObject("SoundSystem");
            go.tag = "SoundSystem";
            sInstance = go.AddComponent<SoundSystem>();
        }

        return sInstance;
    }
    
    public static void Stop(bool force = false)
    {
        // Unlike GetInstance, these static helpers never create an instance.
        if (sInstance == null)
        {
            return;
        }

        sInstance.StopMusic(force);
    }

    public static void UpdateMenuVolume(float newVolume)
    {
        if (sInstance == null)
        {
            return;
        }

        sInstance._UpdateMenuVolume( newVolume );
    }

    void Awake()
    {
        // Keeps the existing instance: any further SoundSystem that wakes up later has its whole
        // GameObject destroyed at once.
        if (sInstance != null && sInstance != this)
        {
            DestroyImmediate(base.gameObject);
        }
    }

    /// <summary>
    /// With an instance this is mNormalVolume, which already includes the music setting; without
    /// one it is the raw setting.
    /// </summary>
    public static float GetAdaptedVolume()
    {
        if (sInstance == null)
        {
            return SoundReference.GetVolume(SoundReference.SourceType.MUSIC);
        }

        return sInstance.mNormalVolume;
    }

    public virtual void Startup()
    {
        // Later calls return early, so the base volume is scaled by the setting only once.
        if (sInstance != null && mAudioSource != null)
        {
            return;
        }

        sInstance = this;

        mAudioSource = GetComponent<AudioSource>();

        if (mAudioSource == null)
        {
            mAudioSource = gameObject.AddComponent<AudioSource>();
            mAudioSource.loop = true;
        }

        // For example, a base of 0.6 with a music setting of 0.5 gives 0.3; mpStartVolume keeps
        // 0.6 so _UpdateMenuVolume can rescale, and a slider of 0.8 then gives 0.48.
        mpStartVolume = mNormalVolume;
        mNormalVolume *= SoundReference.GetVolume(SoundReference.SourceType.MUSIC);
        mAudioSource.volume = mNormalVolume;

        GameObject.DontDestroyOnLoad(base.gameObject);
    }

    public void _UpdateMenuVolume(float newVolume)
    {
        mNormalVolume = mpStartVolume * newVolume;
        mAudioSource.volume = mNormalVolume;
    }

    public void Play()
    {
        if (IsLocked())
        {
            return;
        }

        CustomStopAllCoroutines();
        AudioClip c = AudioSetup.GetNextTrack();

        // For the same track, playback only restarts when stopped, so the track is not cut back to
        // its start.
        if (c == this.mAudioSource.clip)
        {
            if(!this.mAudioSource.isPlaying)
                this.mAudioSource.Play();
            
            return;
        }

        // Raises a source left silent by a full fade out back to the normal level.
        if (mAudioSource.volume < kMinVolume)
        {
            mAudioSource.volume = mNormalVolume;
        }
        mAudioSource.clip = c;
        mAudioSource.loop = true;
        mAudioSource.Play();
    }
    
    public void PlayMusic()
    {
        if (IsLocked())
        {
            return;
        }

        CustomStopAllCoroutines();
        mAudioSource.loop = true;
        mAudioSource.Play();
    }

    public void PlayMusic(AudioClip clip, float time = 0.0f)
    {
        if (IsLocked())
        {
            return;
        }

        CustomStopAllCoroutines();
        mAudioSource.clip = clip;
        mAudioSource.loop = true;
        // Starting position, in seconds, within the clip.
        mAudioSource.time = time;
        mAudioSource.Play();
    }

    public void PlayMusicOnceFade(float fadeTime, AudioClip clip, Callback c)
    {
        if (IsLocked())
        {
            return;
        }

        CustomStopAllCoroutines();

        PlayFadeParameters ppp = new PlayFadeParameters();
        ppp.fadeOutTime = fadeTime;
        ppp.clip = clip;
        ppp.c = c;

        // START the sound after the fade out

        StartCoroutine("FadedMusicPlay", ppp);
    }

    IEnumerator FadedMusicPlay(PlayFadeParameters p)
    {
        // One rate derived from mNormalVolume serves both the fade out and the fade in; for
        // example, 0.6 over 0.3 s gives 2 per second.
        float speed = mNormalVolume / p.fadeOutTime;
        float targetVolume = this.mNormalVolume;

        // FADE OUT CURRENTLY PLAYING MUSIC (saving the volume)
        // --------------------------------------------
        if (this.mAudioSource.isPlaying)
        {
            while (this.mAudioSource.volume > kMinVolume)
            {
                this.mAudioSource.volume -= speed * Time.deltaTime;

                yield return null;
            }
        }

        // STORE THE CURRENT TRACK, LOAD THE TARGET ONE
        // --------------------------------------------
        AudioClip previousclip = this.mAudioSource.clip;

        this.mAudioSource.clip = p.clip;
        this.mAudioSource.Play();
        // The new clip plays once, and the previous clip is restored after it.
        this.mAudioSource.loop = false;

        // FADE IN THE OST
        // --------------------------------------------
        while (this.mAudioSource.volume < targetVolume)
        {
            this.mAudioSource.volume += speed * Time.deltaTime;

            yield return null;
        }

        // WAIT FOR THE OST TO FINISH
        // --------------------------------------------
        yield return new WaitForSeconds(p.clip.length - p.fadeOutTime);

        // Reached after the clip length minus the fade time, counted from the end of the fade in;
        // the earlier track then resumes looping at the normal level before the callback runs.
        this.mAudioSource.Stop();
        this.mAudioSource.clip = previousclip;
        this.mAudioSource.loop = true;
        this.mAudioSource.Play();

        this.mAudioSource.volume = targetVolume;

        if (p.c != null)
        {
            p.c();
        }
    }

    public void FadeOut(float fadeTime = -1.0f, float targetVolume = -1.0f, Callback c = null)
    {
        if (IsLocked())
        {
            return;
        }

        // A value of -1 selects the defaults: mDefaultFadeOutOST for the time and full silence for
        // the target.
        if (fadeTime == -1)
        {
            fadeTime = this.mDefaultFadeOutOST;
        }

        if (targetVolume == -1)
        {
            targetVolume = 0.0f;
        }

        CustomStopAllCoroutines();

        PlayFadeParameters ppp = new PlayFadeParameters();
        ppp.fadeOutTime = fadeTime;
        ppp.c = c;
        ppp.targetVolume = targetVolume;
        StartCoroutine("FadeOutCoroutine", ppp);
    }

    IEnumerator FadeOutCoroutine(PlayFadeParameters p)
    {
        // The rate comes from the current volume, so the fade lasts fadeOutTime whatever the
        // starting level; if the source is not playing, the volume jumps straight to the target.
        float speed = mAudioSource.volume / p.fadeOutTime;
        float targetVolume = p.targetVolume;
        if(targetVolume < 0)
        {
            targetVolume = kMinVolume;
        }

        if (mAudioSource.isPlaying)
        {
            while (mAudioSource.volume > targetVolume)
            {
                mAudioSource.volume -= speed * Time.deltaTime;

                yield return null;
            }
        }

        mAudioSource.volume = targetVolume;

        // STOP THE MUSIC IF WE FULLY FADEOUT. THIS DOESN'T HAPPEN OTHERWISE.
        // ------------------------------------------------------------------
        if (targetVolume <= kMinVolume)
        {
            mAudioSource.Stop();
        }

        if (p.c != null)
        {
            p.c();
        }
    }

    public void FadeIn(float fadeTime, float targetVolume, AudioClip clip, Callback c = null)
    {
        if (IsLocked())
        {
            return;
        }

        CustomStopAllCoroutines();

        PlayFadeParameters ppp = new PlayFadeParameters();
        ppp.fadeOutTime = fadeTime;
        ppp.c = c;
        ppp.targetVolume = targetVolume;
        ppp.clip = clip;

        // Use the set one
        if (clip == null)
        {
            // If null and the audio source has no clip:
            if (audio.clip == null)
            {
                // With no clip to fade in, the source stops and the callback is never called.
                audio.Stop();
                return;
            }

            ppp.clip = audio.clip;
        }

        StartCoroutine("FadeInCoroutine", ppp);
    }

    IEnumerator FadeInCoroutine(PlayFadeParameters p)
    {
        // The rate is based on mNormalVolume whatever the target; a target below the current
        // volume skips the loop and the volume snaps to it.
        float speed = this.mNormalVolume / p.fadeOutTime;
        float targetVolume = p.targetVolume;
        if (targetVolume < 0)
        {
            targetVolume = this.mNormalVolume;
        }

        if (p.clip != null)
        {
            this.mAudioSource.clip = p.clip;
        }

        // START THE PLAYBACK OF THE MUSIC
        // -------------------------------
        if (!this.mAudioSource.isPlaying || p.clip != null)
        {
            // FadeIn always fills p.clip, so when the coroutine is started through it the source
            // always restarts from near silence.
            this.mAudioSource.volume = kMinVolume;
            this.mAudioSource.Play();
        }

        // FADE IN
        // -------
        while (this.mAudioSource.volume < targetVolume)
        {
            this.mAudioSource.volume += speed * Time.deltaTime;
            yield return null;
        }

        this.mAudioSource.volume = targetVolume;

        if (p.c != null)
        {
            p.c();
        }
    }

    public void StopMusic(bool force = false)
    {
        // The force flag bypasses the lock, as with the static Stop(true).
        if (IsLocked() && !force)
        {
            return;
        }

        CustomStopAllCoroutines();
        mAudioSource.Stop();
    }

    /// <summary>
    /// Ignores the lock and cancels running coroutines, so a new event replaces one still in
    /// progress.
    /// </summary>
    public void MusicEvent(AudioClip audioClip, float fadeOutTime = 0.0f, float fadeInTime = 0.0f, bool lockIt = true, bool loop = false, bool restorePrevious = true)
    {
        PlayFadeParameters ppp = new PlayFadeParameters();
        ppp.clip = audioClip;
        ppp.fadeOutTime = fadeOutTime;
        ppp.fadeInTime = fadeInTime;
        ppp.mLock = lockIt;
        ppp.mLoop = loop;
        ppp.mRestore = restorePrevious;

        CustomStopAllCoroutines();
        StartCoroutine("MusicEventCoroutine", ppp);
    }

    IEnumerator MusicEventCoroutine(PlayFadeParameters p)
    {
        AudioClip previousClip = mAudioSource.clip;

        if (p.mLock)
        {
            Lock();
        }

        if (mAudioSource.isPlaying && p.fadeOutTime != 0.0f)
        {
            // Set so the nested FadeOut passes the lock check and does not cancel this coroutine;
            // it stays set for the fade time plus one frame so the fade finishes first.
            mpTemporalStopCoroutinesLock = true;
            FadeOut(p.fadeOutTime, 0.0f);
            yield return new WaitForSeconds(p.fadeOutTime);

            yield return null;
            mpTemporalStopCoroutinesLock = false;
        }

        mAudioSource.Stop();

        if (p.fadeInTime != 0.0f)
        {
            mpTemporalStopCoroutinesLock = true;
            // FadeIn starts its coroutine at once, so the temporary flag can be cleared right
            // after.
            FadeIn(p.fadeInTime, this.mNormalVolume, p.clip);
            mpTemporalStopCoroutinesLock = false;
        }
        else
        {
            mAudioSource.volume = mNormalVolume;
            mAudioSource.clip = p.clip;
            mAudioSource.loop = p.mLoop;
            mAudioSource.Play();
        }

        // A looping event never unlocks or restores the earlier track; the lock stays until Unlock
        // is called.
        if (p.mLoop)
        {
            yield break;
        }
        // The wait counts from the start of the new clip, including any fade in.
        yield return new WaitForSeconds(p.clip.length);

        if (p.mLock)
        {
            Unlock();
        }

        if (p.clip != null && p.mRestore)
        {
            mAudioSource.clip = previousClip;
            mAudioSource.loop = true;
            mAudioSource.Play();
        }
    }

    /// <summary>
    /// Must be followed by LevelChanged; the flag records whether AudioSetup chose a different
    /// track, in which case the current one fades out with the defaults.
    /// </summary>
    public void LevelChangeStart(string levelName)
    {
        if(!AudioSetup.ChangeTrack(levelName))
        {
            mTrackChanged = false;
            return;
        }

        mTrackChanged = true;
        FadeOut();
    }

    public void LevelChanged()
    {
        // When the track is unchanged it only fades in again if it stopped playing; otherwise it
        // keeps going across the level change.
        if(!mTrackChanged)
        {
            mTrackChanged = false;

            if(!mAudioSource.isPlaying)
                FadeIn(mDefaultFadeInOST, mNormalVolume, AudioSetup.GetNextTrack() );
            
            return;
        }

        mTrackChanged = false;
        FadeIn(mDefaultFadeInOST, mNormalVolume, AudioSetup.GetNextTrack());
    }

 	public void Lock()
    {
        mIsLocked = true;
    }

    public void Unlock()
    {
        mIsLocked = false;
    }

    public bool IsLocked()
    {
        // The temporary flag overrides the lock while MusicEventCoroutine drives the fades itself.
        return mIsLocked && !mpTemporalStopCoroutinesLock;
    }

	public void Next()
	{
        AudioClip c = AudioSetup.GetNextTrack();
        FadeIn(mDefaultFadeInOST, mNormalVolume, c);
	}

    public void Pause()
    {
        mAudioSource.Pause();
    }

    public void Resume()
    {
        mAudioSource.Play();
    }

    public void CustomStopAllCoroutines()
    {
        if (mpTemporalStopCoroutinesLock)
        {
            return;
        }

        StopAllCoroutines();

        // Every cancel resets looping, so one-shot playback must set loop to false afterwards, as
        // FadedMusicPlay and the event coroutine do.
        this.audio.loop = true; // Always set it loop
    }
}
