/*
 * Shows a level title card with music, then moves on to the next level. Awake scales the camera to
 * the base aspect ratio, prepares the secondary camera, picks the sound system and starts
 * TimedExecution. That coroutine shows the phrase, plays and fades the music, records the Monday
 * number and changes level.
 */
using System.Collections;
using UnityEngine;

public class StartupCallejon : MonoBehaviour
{
    public SecondaryCamera mSecondCamera;

    public tk2dTextMesh mTextPrefab;

    public int mLevelText;

    public AudioClip mMusic;

    public SoundSystem mSoundSystem;

    public string mLevelName = string.Empty;

    public float mBaseOrthoSize = 82.4f;

    public float mBaseAspectRatio = 2.383838f;

    public delegate void Callback();

    private void Awake()
    {
        // Keeps the view width fixed: e.g. size 82.4 at a 16:9 aspect becomes 82.4 / 1.778 *
        // 2.384, about 110.5.
        base.camera.orthographicSize = base.camera.orthographicSize / base.camera.aspect * this.mBaseAspectRatio;
        this.mSecondCamera.Startup(this.mBaseOrthoSize, base.camera.orthographicSize, base.camera);
        this.mSecondCamera.SetFadeValue(1f);
        // Reuses an existing sound system; otherwise starts the one assigned here.
        if (SoundSystem.sInstance)
        {
            this.mSoundSystem = SoundSystem.sInstance;
        }
        else
        {
            this.mSoundSystem.Startup();
        }
        base.StartCoroutine("TimedExecution");
    }

    private IEnumerator TimedExecution()
    {
        // Waits one frame before reading game data.
        yield return null;
        int currentMonday = 1;
        // A Monday number of 0 or less is stored as 1.
        if (GameData.GetMondayNumber() > 0)
        {
            currentMonday = GameData.GetMondayNumber();
        }
        XMLTextReader.Phrase text = XMLTextReader.GetPhrase(this.mLevelText);
        if (text == null)
        {
            UnityEngine.Debug.Log("Error finding phrase");
        }
        this.mTextPrefab.text = text.mText;
        this.mTextPrefab.Commit();
        this.mSoundSystem.Unlock();
        this.mSoundSystem.PlayMusicOnceFade(0.2f, this.mMusic, null);
        // The text shows for 6 seconds, then the music plays alone for 2 seconds, then a 0.9
        // second fade and 1 more second pass before it stops.
        yield return new WaitForSeconds(6f);
        this.mTextPrefab.renderer.enabled = false;
        yield return new WaitForSeconds(2f);
        this.mSoundSystem.FadeOut(0.9f, 0f, null);
        yield return new WaitForSeconds(1f);
        this.mSoundSystem.StopMusic(false);
        if (GameData.GetInstance() != null)
        {
            SaveGameManager.SetInt("Monday", currentMonday);
            GameData.ChangeLevel(this.mLevelName, false, null, 0f);
        }
        else
        {
            // Without GameData, Monday is saved as 1 and the scene after this one in build order
            // loads.
            SaveGameManager.SetInt("Monday", 1);
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
