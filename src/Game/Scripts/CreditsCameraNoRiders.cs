/*
 * Plays the credits: Show pauses any music the sound system is playing, hands control from the
 * menu to the credits camera and starts two coroutines, one switching from the intro track to a
 * looping track and one scrolling the text upward. Scrolling ends at mTargetY or on escape or left
 * click, and JumpToMenu then restores the music and menu and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class CreditsCameraNoRiders : MonoBehaviour 
{
    public Camera mCreditsCamera; // Reference to the credits camera   
    public float mSpeed = 30f; // Speed of the movement of text
    public float mTargetY = 100f; // Target y of the text
    public Transform mTextTransform; // Reference to the text transform
    public AudioClip mAudioTrack1; // Reference to the intro sound track
    public AudioClip mAudioTrack2; // Reference to the loop sound track
    public AudioClip mMenuSoundTrack; // Reference to the menu sound track
    private bool mvWasPlayingMusic; // True if the sound system was playing music, false if not

    public void Show()
	{
        if (SoundSystem.GetInstance() == null)
        {
            mvWasPlayingMusic = false;
        }
        else
        {
            if (SoundSystem.sInstance != null)
            {

                if (SoundSystem.GetInstance().audio == null)
                {
                    // Gives the sound system an AudioSource if it has none so its isPlaying state
                    // can be read; a pan level of 0 makes it non-positional.
                    AudioSource tmpSource = SoundSystem.GetInstance().gameObject.AddComponent<AudioSource>();
                    tmpSource.panLevel = 0.0f;
                    tmpSource.maxDistance = 100000.0f;
                    tmpSource.volume = 0.29f;
                    tmpSource.dopplerLevel = 0.0f;
                    tmpSource.rolloffMode = AudioRolloffMode.Linear;
                    tmpSource.playOnAwake = false;
                }
                mvWasPlayingMusic = SoundSystem.GetInstance().audio.isPlaying;
            }
            else
            {
                mvWasPlayingMusic = false;
            }

            if (mvWasPlayingMusic)
            {
                SoundSystem.GetInstance().Pause();
            }
        }
        
        MenuController.GetInstance().enabled = false;
        mCreditsCamera.enabled = true;

        audio.clip = mAudioTrack1;
        audio.loop = false;
        audio.Play();
        StartCoroutine("WaitForMusic");
		StartCoroutine("DoIt");
	}

    IEnumerator WaitForMusic()
    {
        // Waits out the intro plus 0.7 seconds before starting the loop track; destroying the
        // object in JumpToMenu ends this wait.
        yield return new WaitForSeconds(mAudioTrack1.length + 0.7f);
        audio.clip = mAudioTrack2;
        audio.loop = true;
        audio.Play();
    }

    IEnumerator DoIt()
    {
        // Elapsed time comes from the system clock, not Time.time, so Time.timeScale does not slow
        // the scroll. At mSpeed 30 the text rises 30 units per second, so from y = -200 it reaches
        // a target of 100 after 10 seconds.
        System.DateTime startDate = System.DateTime.Now;
        float elapsedTime = 0f;

        Vector3 tmpPosition = mTextTransform.position;
        Vector3 direction = new Vector3(0f, 1f, 0f);
        Vector3 startPosition = mTextTransform.position;

        yield return null;
        while (tmpPosition.y < mTargetY)
        {
            yield return null;
            InputManager.UpdateInput();

            elapsedTime = (float)System.DateTime.Now.Subtract(startDate).TotalSeconds;
            
            tmpPosition = startPosition + (elapsedTime * mSpeed * direction);
            mTextTransform.position = tmpPosition;

           if (InputManager.IsEscapePressed() || InputManager.IsLeftButtonPressed(0))
           {
                break;
           }
        }
        JumpToMenu();
	}

    public void JumpToMenu()
    {
        if (mvWasPlayingMusic)
        {
            SoundSystem.GetInstance().Resume();
        }

        audio.Stop();
        mCreditsCamera.enabled = false;
        // Coroutines on this object stop with it; the menu is re-enabled after the destroy call
        // returns.
        DestroyImmediate(this.gameObject);

        MenuController.GetInstance().enabled = true;
    }
}
