/*
 * Startup component that fills any missing configuration defaults, starts the sound system and
 * plays the intro videos before handing over to the logo screen. Awake adds only the settings
 * absent from GameConfiguration, choosing the text and audio languages from the system language or
 * an inspector override, and writes the configuration only when something was added. The VideoPlay
 * coroutine then waits for the video player, plays an optional first video and the "Logo" video,
 * polling input so Escape can stop them. FinishedVideo is the completion callback that releases
 * each wait loop.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class IntroScript : MonoBehaviour {

	public AudioClip mMusic;
	public bool mFinishedVideo;
	/// <summary>
	/// Language code used for any system language without its own case in the two setters.
	/// </summary>
	public string kDefaultLanguage = "es";

	public float mMusicDelay = 1.5f;
	public string mFirstLogo = "Cyderix";
    public bool mUseSystemLanguage = true;
    public SystemLanguage mOverridedLanguage = SystemLanguage.Spanish;
	
	private void Awake()
	{
		Screen.showCursor = false;

		GameConfiguration.GetInstance();

        bool vWriteConfig = false;
        SystemLanguage vSelectedSystemLanguage = Application.systemLanguage;
        // With mUseSystemLanguage off, mOverridedLanguage replaces the detected language for both
        // text and audio.
        if (!mUseSystemLanguage) { vSelectedSystemLanguage = mOverridedLanguage; }

        // Each default is set only when the key is missing, so values the player already saved are
        // never overwritten.
        if (!GameConfiguration.Contains(TextUI.kSubtitlesConfigDeactivate)) {
            GameConfiguration.SetBool(TextUI.kSubtitlesConfigDeactivate, false);
            vWriteConfig = true;
        }
        
        if (!GameConfiguration.Contains("ScrollInventory")) {
            GameConfiguration.SetBool("ScrollInventory", true);
            vWriteConfig = true;
        }

		if (!GameConfiguration.Contains(IZonesManager.kAIDString)) 
		{
			GameConfiguration.SetBool(IZonesManager.kAIDString, true);
			vWriteConfig = true;
		}
        
		if (!GameConfiguration.Contains("textLanguage"))
        {
            SetSystemTextLanguage(vSelectedSystemLanguage);
            vWriteConfig = true;
        }
        if (!GameConfiguration.Contains("audioLanguage"))
        {
            SetSystemAudioLanguage(vSelectedSystemLanguage);
            vWriteConfig = true;
        }

        if (vWriteConfig)
        {
            GameConfiguration.WriteConfig();
        } 

        SoundSystem.GetInstance().Startup();

		// Started by name, so it must match the coroutine method's name.
		StartCoroutine("VideoPlay");
	}


    private IEnumerator VideoPlay()
    {
        bool vCancelled = false;
        // Videos cannot be requested before the player reports it is initialized.
        while (!VideoPlayer.IsInitialized())
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(mFirstLogo))
        {
            VideoPlayer.PlayVideo(mFirstLogo, FinishedVideo, 0f, true);
            mFinishedVideo = false;
            while (!mFinishedVideo)
            {
                // Input is updated here because these loops poll Escape themselves while the video
                // plays.
                InputManager.UpdateInput();
                if (InputManager.IsEscapePressed())
                {
                    vCancelled = true;
                    VideoPlayer.StopVideo();
                }
                yield return null;
            }
        }

        // Escape during the first video also skips the "Logo" video; with no first video, "Logo"
        // always plays.
        if (!vCancelled || string.IsNullOrEmpty(mFirstLogo))
        {
            VideoPlayer.PlayVideo("Logo", FinishedVideo, 0f, true);
            mFinishedVideo = false;
            while (!mFinishedVideo)
            {
                InputManager.UpdateInput();
                if (InputManager.IsEscapePressed())
                {
                    VideoPlayer.StopVideo();
                }
                yield return null;
            }
        }

        SoundSystem.GetInstance().MusicEvent(mMusic, 0f, 1f);
        // Message sent to components on this GameObject to show the logo screen once music has
        // started.
        SendMessage("ShowLogo");

    }

	private IEnumerator MusicDelay()
	{
		yield return new WaitForSeconds(mMusicDelay);
		SoundSystem.GetInstance().MusicEvent(mMusic);
	}

	public void FinishedVideo()
	{
		// Passed to VideoPlayer.PlayVideo; setting the flag ends the current wait loop in
		// VideoPlay.
		mFinishedVideo = true;
    }

    public void SetSystemTextLanguage(SystemLanguage sysLanguage)
    {
        switch (sysLanguage)
        {
            case SystemLanguage.Spanish:
                GameConfiguration.SetString("textLanguage", "es");
                break;
            case SystemLanguage.German:
                GameConfiguration.SetString("textLanguage", "de");
                break;
            case SystemLanguage.English:
                GameConfiguration.SetString("textLanguage", "en");
                break;
            case SystemLanguage.French:
                GameConfiguration.SetString("textLanguage", "fr");
                break;
            case SystemLanguage.Russian:
                GameConfiguration.SetString("textLanguage", "ru");
                break;
            default:
                GameConfiguration.SetString("textLanguage", kDefaultLanguage);
                break;
        }
    }

    /// <summary>
    /// Audio has fewer languages than text: French and Russian players get English audio while
    /// their text stays in their own language.
    /// </summary>
    public void SetSystemAudioLanguage(SystemLanguage sysLanguage)
    {
        switch (sysLanguage)
        {
            case SystemLanguage.Spanish:
                GameConfiguration.SetString("audioLanguage", "es");
                break;
            case SystemLanguage.German:
                GameConfiguration.SetString("audioLanguage", "de");
                break;
            case SystemLanguage.English:
                GameConfiguration.SetString("audioLanguage", "en");
                break;
            case SystemLanguage.French:
                GameConfiguration.SetString("audioLanguage", "en");
                break;
            case SystemLanguage.Russian:
                GameConfiguration.SetString("audioLanguage", "en");
                break;
            default:
                // For example, a system language of Italian gets "es" with the default
                // kDefaultLanguage.
                GameConfiguration.SetString("audioLanguage", kDefaultLanguage);
                break;
        }
    }


}
