/*
 * Displays one note's text with its voice clip when the scene starts, then waits for a click to
 * return to the previous level. Start picks the phrase id from a pending save entry or from the
 * first mConfigs entry whose condition holds. It then formats the text into mTextPrefab and sets
 * up input, cameras and UI. StartupCoroutine enables Update only after the fade-in. Update shows
 * door cursors outside IZone colliders, and on a click there it unsets the variable that chose the
 * note and changes back to GameData's last level.
 */
using System;
using UnityEngine;
using System.Collections;

public class NoteController : MonoBehaviour
{
    /// <summary>
    /// mCondition holds text of the form "&lt;keyword&gt; &lt;argument&gt;" that CheckCondition
    /// tests, and mId is the phrase id shown when it matches.
    /// </summary>
    [Serializable]
    public class NoteConfig
    {
        public string mCondition;
        public int mId;
    }

    public tk2dTextMesh mTextPrefab;

    public NoteConfig[] mConfigs;

    public string mMondayConditionString = "level";
    public string mVariableConditionString = "variable";
    public string mPreviousLevelConditionString = "previous";

    public float mFadeInTime = 0.3f;

    public Texture2D mCursorTexture;
    public Texture2D mCursorTextureHover;
    public Texture2D mCursorTextureDoorUp;
    public Texture2D mCursorTextureDoorDown;
    public Texture2D mCursorTextureDoorLeft;
    public Texture2D mCursorTextureDoorRight;

    public Transform mNoteTransform;

    public Transform mCursorTextPrefab;

    public Camera mTextCamera;

    public float mCursorRelativeSize = 0.1f;

    public tk2dFontData mNormalRont;
    public tk2dFontData mRussianRont;

    public int mWrap = 62;

    private string mvLastVariable = string.Empty;

    ////////////////////
    // Object Properties
    ////////////////////

    private InputManager mvInputManager;

    private LayerMask mLayerMask;

    private Camera mvMainCamera;

    /////////////////////
    // Object Construction
    /////////////////////

    private void Start()
    {
        int lSelectedId = 0;

        // Update stays off until StartupCoroutine finishes.
        this.enabled = false;

        this.mLayerMask = (LayerMask)(1 << LayerMask.NameToLayer("IZone"));

        // A pending note id in the save takes priority over the config conditions. It is cleared
        // at once so it applies only to this visit, and int.Parse throws if the stored text is not
        // a number.
        if (SaveGameManager.ContainsKey(LevelAction.kPendingNoteVariable) == true &&
            SaveGameManager.GetString(LevelAction.kPendingNoteVariable).Length > 0)
        {
            string lValue = SaveGameManager.GetString(LevelAction.kPendingNoteVariable);

            // make sure this doesn't hang around anymore
            SaveGameManager.SetString(LevelAction.kPendingNoteVariable, string.Empty);

            lSelectedId = int.Parse(lValue);
        }
        else
        {
            int lCondition = this.GetCurrentCondition();
            // With no matching condition the method returns while the component is still disabled,
            // so no text, sound or input handling is set up.
            if (lCondition < 0 || lCondition >= this.mConfigs.Length)
            {
                return;
            }

            lSelectedId = this.mConfigs[lCondition].mId;
        }

        // Russian text uses its own font with no line spacing adjustment; other languages use the
        // normal font with lines pulled 0.1 closer.
        if (LanguageManager.SGetTextLanguageString() == "ru")
        {
            this.mTextPrefab.font = mRussianRont;
            this.mTextPrefab.lineSpacing = 0.0f;
        }
        else
        {
            this.mTextPrefab.font = mNormalRont;
            this.mTextPrefab.lineSpacing = -0.1f;
        }

        // Text is wrapped at mWrap characters before it is committed, and the phrase's mCode
        // selects the matching voice clip.
        XMLTextReader.Phrase lText = XMLTextReader.GetPhrase(lSelectedId);

        //wrap the text

        this.mTextPrefab.text = TextWrapper.CharacterWrap(lText.mText, this.mWrap);

        this.mTextPrefab.formatting = true;
        this.mTextPrefab.anchor = TextAnchor.UpperLeft;
        this.mTextPrefab.Commit();

        AudioClip lAudio = ClipRetriever.GetAudioClip(lText.mCode);
        this.audio.volume = SoundReference.GetVolume(SoundReference.SourceType.VOICE);
        this.audio.clip = lAudio;
        this.audio.Play();

        // basic debug initialisation
        SaveGameManager lSave = SaveGameManager.GetInstance();
        // Debug reader instances get an InputMgrPlayer, other debug instances get an
        // InputMgrLogger, and normal runs use the shared InputManager.
        if (InputManager.IsDebugInstance() == true)
        {
            if (InputManager.IsDebugReaderInstance())
            {
                this.mvInputManager = new InputMgrPlayer(null);
            }
            else
            {
                this.mvInputManager = new InputMgrLogger(true);
            }
        }
        else
        {
            this.mvInputManager = InputManager.GetInstance();
        }

        Camera2D lCamera = (Camera2D)GameObject.FindObjectOfType(typeof(Camera2D));
        lCamera.Startup(null, true);
        this.mvMainCamera = lCamera.camera;

        TextUI lUI = SecondaryCamera.sInstance.GetComponent<TextUI>();
        lUI.Startup();

        // The text camera copies the main 2D camera's orthographic size so both cameras frame the
        // same area.
        this.mTextCamera.orthographicSize = lCamera.camera.orthographicSize;

        this.StartCoroutine("StartupCoroutine");
    }

    private IEnumerator StartupCoroutine()
    {
        SecondaryCamera.sInstance.FadeIn(this.mFadeInTime, null);
        Cursor.StartCursors();
        yield return new WaitForSeconds(this.mFadeInTime);

        this.enabled = true;
    }

    /// <summary>
    /// Returns the first mConfigs index whose condition holds, so earlier entries win when several
    /// match. Returns -1 when none matches or the array is null.
    /// </summary>
    private int GetCurrentCondition()
    {
        if (this.mConfigs == null) 
        { 
            return -1; 
        }

        for (int i = 0; i < this.mConfigs.Length; i++)
        {
            if (CheckCondition(i) == true)
            {
                return i;
            }
        }

        return -1;
    }

    private bool CheckCondition(int index)
    {
        if (this.mConfigs == null || this.mConfigs.Length <= index || index < 0)
        {
            return false;
        }

        // A condition needs exactly two parts split on a space. For example, "level 3" matches
        // when the Monday number is 3, "variable X" matches when X is set and remembers X for
        // Update to unset, and "previous Y" matches when the last level is Y. Unknown keywords
        // fail.
        if (this.mConfigs[index].mCondition.Length < 3)
        {
            return false;
        }

        string[] lParts = this.mConfigs[index].mCondition.Split(' ');
        if (lParts.Length != 2)
        {
            return false;
        }

        if (lParts[0] == this.mMondayConditionString)
        {
            int lMonday = -1;
            // A non-numeric argument fails TryParse, so the condition is false.
            bool lHasSucceeded = int.TryParse(lParts[1], out lMonday);
            return lHasSucceeded && GameData.GetMondayNumber() == lMonday;
        }
        else if (lParts[0] == this.mVariableConditionString)
        {
            if (GameData.IsSetVariable(lParts[1]) == true)
            {
                this.mvLastVariable = lParts[1];
                return true;
            }
        }
        else if (lParts[0] == this.mPreviousLevelConditionString)
        {
            if (GameData.sInstance.mLastLevel == lParts[1])
            {
                return true;
            }
        }

        return false;
    }

    ////////////////////
    // Object Interation
    ////////////////////

    private void Update()
    {
        InputManager.UpdateInput();

        Cursor.GetCursor().CustomUpdate();

        // Mouse position in world space with z set to 0, so the ray below starts on that plane and
        // runs along +z for up to 1000 units looking for IZone colliders.
        Vector3 lMousePosition = InputManager.GetRealWorldMousePosition(Camera.main, new Vector3());
        lMousePosition.z = 0.0f;

        RaycastHit lHit;

        bool lClickedIZone = Physics.Raycast(lMousePosition, new Vector3(0.0f, 0.0f, 1.0f), out lHit, 1000.0f, (int)mLayerMask);
        // A click on anything other than an IZone leaves the note. The variable that selected it
        // is cleared so that condition no longer picks this note, and the previous level is
        // loaded.
        if (InputManager.IsLeftButtonPressed(InputManager.LOCK_TOTAL) == true && lClickedIZone == false)
        {
            this.enabled = false;

            if (string.IsNullOrEmpty(this.mvLastVariable) == false)
            {
                GameData.UnsetVariable(this.mvLastVariable);
                this.mvLastVariable = string.Empty;
            }

            GameData.ChangeLevel(GameData.sInstance.mLastLevel, false, null);
        }
        else if (lClickedIZone == true)
        {
            // nothing, you're casually moving around
        }
        else if (lMousePosition.x < this.mNoteTransform.position.x)
        {
            // Door cursor 0 left of the note's x position, 180 at or right of it.
            Cursor.SetDoorTexture(0);
        }
        else
        {
            Cursor.SetDoorTexture(180);
        }
    }
}
