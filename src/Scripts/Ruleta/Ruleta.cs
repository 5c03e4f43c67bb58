/*
 * Runs a number-code puzzle screen. LoadData shows a random character and bubble, builds the
 * question text and gets the expected code from RuletaLogic. Update turns digit keys into entries
 * in the mInput text fields while the Blink coroutine flashes the slot being typed, and checks the
 * entry once every slot is filled. A right code starts NextLevel. A wrong one disables Update,
 * opens a confirmation window and runs ButtonCheck so the special cursor can click the window's
 * buttons; the answer either reloads the puzzle or quits.
 */
using UnityEngine;
using System.Collections;
using RuletaData;

public class Ruleta : MonoBehaviour {

    public const string kTexture = "black";
    
    /// <summary>
    /// Code tables; RuletaLogic picks one table by the offsets and one entry by the slot's
    /// position.
    /// </summary>
    public RuletaCode[] mCodes;
    public CharacterRuleta[] mCharacters;
    public SlotRuleta[] mSlots;
    public BubbleRuleta[] mBubbles;

    public tk2dTextMesh mQuestion;
    /// <summary>
    /// One text field per digit; their count is the length of the code the player types.
    /// </summary>
    public tk2dTextMesh[] mInput;

    public tk2dSpriteCollection collection;

    public ConfirmationWindow mConfirmationWindow;

    public SpecialCursor mSpecialCursor;

    [System.NonSerialized]
    public tk2dSprite mUpperStripe;

    [System.NonSerialized]
    public tk2dSprite mLowerStripe;

    private RuletaLogic mLogic;
    private RuletaConfig mConfig;

    /// <summary>
    /// Index of the next mInput slot to fill; it reaches mInput.Length once all digits are typed.
    /// </summary>
    private int mvCurrentInput;

    public float mTextureSize_2 = 30f;

	private void Awake () {
        float aspect = (float)Screen.width / (float)Screen.height;

        // Only if the screen aspect differs from the reference aspect
        if (Mathf.Abs(aspect - 2.383838f) > 0.01f)
        {
            // Keeps orthographicSize * aspect at 682.6667, so the visible half-width stays fixed;
            // e.g. a 16:9 screen (aspect 1.778) gets a size of about 384.
            float proportion = 682.6667f;
            camera.orthographicSize = proportion / aspect;
        }

        LoadData();

        StartCoroutine("Blink");

        // Hide cursor
        Screen.showCursor = false;

        InputManager.GetInstance();

        // Disable special cursor
        mSpecialCursor.SetVisible(false);
	}

    public void LoadData()
    {
        // Reset all configuration
        for (int i = 0; i < mCharacters.Length; ++i)
        {
            // All characters and bubbles are hidden first, so only the ones chosen below end up
            // visible.
            SetRenderers(mCharacters[i].mTransform, false);
        }

        for (int i = 0; i < mBubbles.Length; ++i)
        {
            SetRenderers(mBubbles[i].mTransform, false);
        }

        // Get Random Numbers
        int character = Random.Range(0, mCharacters.Length - 1);
        int bubble = Random.Range(0, mBubbles.Length - 1);
        int slot = Random.Range(0, mSlots.Length - 1);

        // Config system
        mConfig = RuletaLogic.GetConfiguration(mCodes, mCharacters, mSlots, mBubbles, character, bubble, slot);

        // Enable character
        SetRenderers(mCharacters[character].mTransform, true);

        // Enable bubble
        SetRenderers(mBubbles[bubble].mTransform, true);

        // Enable question
        mQuestion.text = MenuInternationalization.GetPhrase((int)PhrasesEnum.kRuletaQuestion);

        // $0 takes the character name, $1 the slot name and $2 the bubble name.
        mQuestion.text = mQuestion.text.Replace("$0", mConfig.mCharacter).Replace("$2", mConfig.mBubble).Replace("$1", mConfig.mSlot);
        mQuestion.Commit();

        // Reset rest of output
        for (int i = 0; i < mInput.Length; ++i)
        {
            // Each digit slot shows "_" until it is typed.
            mInput[i].text = "_";
            mInput[i].Commit();
        }

        // Reset current input
        mvCurrentInput = 0;

    }

    private void Update()
    {
        // Input state is refreshed every frame, before any keys are read.
        InputManager.UpdateInput();

        if (Input.anyKeyDown)
        {
            int number = -1;
            // Top-row and keypad digits both count; if several digits are pressed in one frame,
            // the lowest one wins.
            if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
            {
                number = 0;
            }
            else
            if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
            {
                number = 1;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
            {
                number = 2;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
            {
                number = 3;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
            {
                number = 4;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
            {
                number = 5;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
            {
                number = 6;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
            {
                number = 7;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
            {
                number = 8;
            } 
            else 
            if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
            {
                number = 9;
            }

            if (number > -1)
            {
                // The digit goes into the current slot, and the slot's renderer is forced on
                // because Blink may have left it hidden.
                int tmpInput = mvCurrentInput;
                mvCurrentInput ++;

                mInput[tmpInput].text = number.ToString();
                mInput[tmpInput].Commit();
                mInput[tmpInput].renderer.enabled = true;


                // All slots are filled, so the typed digits are compared with the expected code.
                if (mvCurrentInput >= mInput.Length)
                {
                    if (RuletaLogic.Check(GetInputString(), mConfig.mCode))
                    {
                        // Stopping coroutines ends Blink, which would otherwise index mInput at
                        // mvCurrentInput == mInput.Length.
                        StopAllCoroutines();
                        StartCoroutine("NextLevel");
                    }
                    else
                    {

                        // Disabling the component stops Update, so no digits are taken while the
                        // window is open; WrongAnswerModal receives the player's choice.
                        enabled = false;
                        mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase((int)PhrasesEnum.kRuletaError), WrongAnswerModal);

                        StopAllCoroutines();
                        // ButtonCheck lets the cursor click the window's buttons.
                        StartCoroutine("ButtonCheck");
                    }
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Backspace))
                {
                    // Backspace clears the previous slot and makes it current again; at the first
                    // slot it just re-blanks slot 0.
                    if (mvCurrentInput > 0)
                    {
                        mvCurrentInput--;
                        int tmpInput = mvCurrentInput;

                        mInput[tmpInput].text = "_";
                        mInput[tmpInput].Commit();
                        mInput[tmpInput].renderer.enabled = true;
                    }
                    else
                    {
                        mInput[0].text = "_";
                        mInput[0].Commit();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concatenates the slot texts in order, e.g. "0", "4", "2" give "042".
    /// </summary>
    private string GetInputString()
    {
        string ret = string.Empty;
        for (int i = 0; i < mInput.Length; ++i)
        {
            ret += mInput[i].text;
        }
        return ret;
    }


    private IEnumerator NextLevel()
    {
        // Stops Update so no input is taken during the one-second wait.
        enabled = false;

        yield return new WaitForSeconds(1f);

        GameConfiguration.GetInstance();

        // Loads the next scene by build index unless the configuration contains
        // Cursor.kCasualCursorString, in which case it loads the scene named "MenuTest".
        if (!GameConfiguration.Contains(Cursor.kCasualCursorString))
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
        else
        {
            Application.LoadLevel("MenuTest");
        }
    }

    /// <summary>
    /// Each frame until a MenuButton is clicked, moves the special cursor and raycasts from the
    /// mouse position. The hover sprite shows only while the ray hits a MenuButton, and a
    /// left-button press on one executes it and ends the coroutine.
    /// </summary>
    IEnumerator ButtonCheck()
    {

        mSpecialCursor.SetVisible(true);
        // Wait until mouse is pulsed
        while (true)
        {
            InputManager.UpdateInput();
           
            // Custom cursor update
            mSpecialCursor.CustomUpdate();

            Ray ray = this.camera.ScreenPointToRay(InputManager.GetMousePosition3());

            // Hover is reset each frame and set again only on a hit, so it turns off once the
            // mouse leaves a button.
            mSpecialCursor.SetHover(false);
            
            RaycastHit rHit;

            if (Physics.Raycast(ray, out rHit, 100000f))
            {

                MenuButton mb = rHit.transform.GetComponent<MenuButton>();

                if (mb != null)
                {

                    mSpecialCursor.SetHover(true);

                    if (InputManager.IsLeftButtonPressed(0))
                    {
                        mb.Execute();
                        yield break;
                    }
                }
            }

            // Continue
            yield return null;
        }
        
    }

    /// <summary>
    /// Callback for the confirmation window: true reloads the puzzle and false quits the
    /// application.
    /// </summary>
    public void WrongAnswerModal(bool answer)
    {
        if (answer)
        {
            StartCoroutine("Reload");
        }
		else
        {
            Application.Quit();
        }
    }


    /// <summary>
    /// After 0.3 seconds, loads a new random puzzle and re-enables Update. It then restarts Blink
    /// and hides the cursor that ButtonCheck showed.
    /// </summary>
    private IEnumerator Reload()
    {
        yield return new WaitForSeconds(0.3f);
        
        // Load Ruleta data again
        LoadData();

        // Enable!
        enabled = true;

        // Reset current input
        mvCurrentInput = 0;

        // Start blink
        StartCoroutine("Blink");

        // Disable cursor
        mSpecialCursor.SetVisible(false);
    }

    private IEnumerator Blink()
    {
        // A local flag, separate from the component's enabled. It starts true and is flipped
        // before use, so the first step hides the current slot.
        bool enabled = true;

        while (true)
        {
            enabled = !enabled;
            // Follows mvCurrentInput, so whichever slot is current flashes every 0.3 seconds.
            mInput[mvCurrentInput].renderer.enabled = enabled;
            
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Sets every Renderer returned by GetComponentsInChildren, which includes t's own and, by
    /// default, only those on active objects.
    /// </summary>
    public static void SetRenderers(Transform t, bool status)
    {
        Renderer[] renderers = t.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = status;
        }
    }
}
