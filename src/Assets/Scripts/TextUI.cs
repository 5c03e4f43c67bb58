/*
 * Drives on-screen text from a fixed pool of kMaxNumPhrases tk2dTextMesh objects parented to this
 * camera. The pool serves spoken phrases placed near a world point, centred voice-overs, a hover
 * line in the last slot, and a clickable list of dialog options. Startup must run first: it builds
 * the pool and converts the viewport anchors to world positions by raycasting against the
 * "RaycastPlane" layer. Phrases claim slots through mBusyTextObjects, while dialog options fill
 * slots downward from kMaxNumPhrases - 2. CustomUpdate does nothing until SetStatus(true) sets
 * mvEnabled; it then highlights the option under the mouse and, on a click, pops the input lock
 * and calls the selection callback.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextUI : MonoBehaviour
{
    public const float kSpeedFactor = 15f; // 15 characters per second
    public const int kMaxNumPhrases = 10; // 10 tk2dTextMesh instances
    /// <summary>
    /// Options longer than this are split into several lines by BreakPhrase.
    /// </summary>
    public const int kMaxCharactersPerOption = 115;
    /// <summary>
    /// Configuration key; when it is true, ShowPhrase and ShowVoiceOver show nothing but still
    /// return the display duration.
    /// </summary>
    public static string kSubtitlesConfigDeactivate = "DeactivateSubtitles";
    /// <summary>
    /// World-space line spacing used to stack dialog lines and to lift phrases above their anchor.
    /// </summary>
    public float mTextHeight = 50f;
    /// <summary>
    /// Given in viewport units, but Startup overwrites it with a world position.
    /// </summary>
    public Vector2 mDialogLowerLeftCorner = new Vector2(0.1f, 0.1f);
    public Vector2 mVoiceOverCenter = new Vector2(0.5f, 0.2f);
    public Vector2 mHoverTextCenter = new Vector2(0.5f, 0.85f);
    public Color mHighlightColor = Color.blue;
    public Color mNormalColor = Color.white;
    public float mZDepth = 1f;
    public float minXCorrect = 0.01f;
    /// <summary>
    /// minYCorrect enters the bottom-edge correction in CorrectPosition when the aspect differs
    /// from the base; maxYCorrect is the extra gap kept below the top edge in the same case.
    /// </summary>
    public float minYCorrect = 0.26f;
    public float maxXCorrect = 0.02f;
    public float maxYCorrect = 0.02f;
    /// <summary>
    /// Wrap widths passed to TextWrapper.WordWrap, mWrap for phrases and mVoiceoverWrap for
    /// voice-overs.
    /// </summary>
    public int mWrap = 50;
    public int mVoiceoverWrap = 130;
    /// <summary>
    /// Margin, in viewport units, that CorrectPosition keeps between a phrase and the screen edges.
    /// </summary>
    public Vector2 mViewportBorder = new Vector2(0.02f, 0.02f);
    public Vector2 mDialogUpperLeftCorner = new Vector2(0.1f, 0.9f);
    /// <summary>
    /// First line of an option gets kFirstPrefix. Later lines get two spaces, or one if the line
    /// already starts with a space, so the indentation lines up.
    /// </summary>
    public static string kFirstPrefix = "- ";
    public static string kSubLinePrefix = "  ";
    public static string kSubLineShortPrefix = " ";
    public static TextUI sInstance;
    public GameObject mTextPrefab;
    /// <summary>
    /// CustomUpdate returns at once while this is false; SetStatus and SetStatusSingle set it.
    /// </summary>
    [NonSerialized]
    public bool mvEnabled = false;
    #region Instance members
    private Camera mCamera;
    protected bool mIsShowingDialog = false;
    protected bool mvColorChanged = false;
    /// <summary>
    /// Pool of text meshes; the last slot is always used by the hover text.
    /// </summary>
    private tk2dTextMesh[] textMeshes;
    protected DialogSelectionCallback mvDialogCallback;
    /// <summary>
    /// Slots claimed by ShowPhrase and ShowVoiceOver. DisableRenderer frees one slot and Reset
    /// frees all of them.
    /// </summary>
    protected bool[] mBusyTextObjects;
    /// <summary>
    /// Screen-space hit rectangle for each option, indexed by option.
    /// </summary>
    private Rect[] mDialogRects;
    /// <summary>
    /// For each slot, the index of the option whose line it shows.
    /// </summary>
    private int[] mvDialogOptionCorrespondence;
    /// <summary>
    /// ResetColors and the highlight loop both use slots mvLastDialogEndIndex -
    /// mvLastDialogNumLines through mvLastDialogEndIndex inclusive.
    /// </summary>
    private int mvLastDialogNumLines;
    private int mvLastDialogEndIndex;
    #endregion

    /// <summary>
    /// Display time in seconds at kSpeedFactor characters per second; for example, 45 characters
    /// give 3 seconds.
    /// </summary>
    public static float GetLengthByText(int characters)
    {
        return (float)characters / kSpeedFactor;
    }

    #region Data Members
    public void Startup()
    {
        sInstance = this;
        #region Instantiate TextMeshes
        mCamera = camera;
        textMeshes = new tk2dTextMesh[kMaxNumPhrases];
        mvDialogOptionCorrespondence = new int[kMaxNumPhrases];
        mBusyTextObjects = new bool[kMaxNumPhrases];
        GameObject lTextGameObject = null;
        float scaleFactor = 1f;
        // Scales text by design size over base size; for example, a design size of 10 with a base
        // of 5 doubles each mesh's scale.
        if (Camera2D.sInstance.mBaseOrthoSize != Camera2D.sInstance.mDesignOrtographicSize)
        {
            scaleFactor = Camera2D.sInstance.mDesignOrtographicSize / Camera2D.sInstance.mBaseOrthoSize;
        }
        for (int i = 0; i < kMaxNumPhrases; i++)
        {
            // Each mesh is created at depth mZDepth under the camera, hidden, and marked free.
            lTextGameObject = Instantiate(mTextPrefab) as GameObject;
            lTextGameObject.transform.position = new Vector3(0f, 0f, mZDepth);
            lTextGameObject.transform.parent = camera.transform;
            textMeshes[i] = lTextGameObject.GetComponent<tk2dTextMesh>();
            textMeshes[i].renderer.enabled = false;
            textMeshes[i].scale = new Vector3(textMeshes[i].scale.x * scaleFactor, textMeshes[i].scale.y * scaleFactor, textMeshes[i].scale.z * scaleFactor);
            mBusyTextObjects[i] = false;
        }
        #endregion
        // Anchors go from viewport to screen to world through GetRealWorldPosition. If the raycast
        // misses, the screen point itself is kept.
        mDialogLowerLeftCorner = mCamera.ViewportToScreenPoint(mDialogLowerLeftCorner);
        mDialogLowerLeftCorner = GetRealWorldPosition(mDialogLowerLeftCorner);
        mDialogUpperLeftCorner = mCamera.ViewportToScreenPoint(mDialogUpperLeftCorner);
        mDialogUpperLeftCorner = GetRealWorldPosition(mDialogUpperLeftCorner);
        Vector3 lShift = mCamera.ViewportToScreenPoint(mVoiceOverCenter);
        lShift = GetRealWorldPosition(lShift);
        // Y is scaled by aspect over base aspect; for example, an aspect of 1.6 against a base of
        // 1.333 multiplies y by 1.2.
        if (mCamera.aspect != Camera2D.sInstance.mBaseAspectRatio)
        {
            mDialogLowerLeftCorner.y *= (mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio);
            lShift.y *= (mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio);
            mDialogUpperLeftCorner.y *= (mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio);
        }
        mVoiceOverCenter.x = lShift.x;
        mVoiceOverCenter.y = lShift.y;
        // Hover Text
        lShift = mCamera.ViewportToWorldPoint(mHoverTextCenter);
        lShift.y *= (mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio);
        mHoverTextCenter.x = lShift.x;
        mHoverTextCenter.y = lShift.y;
    }
    #endregion

    #region Functions
    public void CustomUpdate()
    {
        if (!mvEnabled)
        {
            return;
        }
        // Colours from the previous frame's highlight are reset before testing the mouse again.
        if (mIsShowingDialog)
        {
            if (mvColorChanged)
            {
                ResetColors();
                mvColorChanged = false;
            }
            for (int j = 0; j < mDialogRects.Length; j++)
            {
                // Highlights only lines that belong to this option and lie within the slot range
                // of the last dialog.
                if (mDialogRects[j].Contains(InputManager.GetMousePosition3()))
                {
                    // Show writing in blue
                    for (int i = 0; i < mvDialogOptionCorrespondence.Length; i++)
                    {
                        if ((mvDialogOptionCorrespondence[i] == j) &&
                            (i <= mvLastDialogEndIndex) &&
                            (i >= (mvLastDialogEndIndex - mvLastDialogNumLines)))
                        {
                            textMeshes[i].color = mHighlightColor;
                            textMeshes[i].Commit();
                        }
                    }
                    mvColorChanged = true;
                    // A click hides everything and pops the LOCK_DIALOG lock pushed by
                    // ShowDialogOptions, then passes the option index to the callback.
                    if (InputManager.IsLeftButtonPressed(InputManager.LOCK_DIALOG))
                    {
                        mIsShowingDialog = false;
                        SetStatus(false);
                        InputManager.Pop();
                        if (mvDialogCallback != null)
                        {
                            mvDialogCallback(j);
                        }
                    }
                }
            }
        }
    }

    public void ShowDialogOptions(string[] phrases, bool lowerBorder, DialogSelectionCallback dialogCallback)
    {
        ResetColors();
        DisableRenderers();
        mDialogRects = new Rect[phrases.Length];
        Vector2 lDimensionsLowerLeft;
        Vector3 lLowerLeft, lUpperRight;
        int lCount = 0;
        // Lines fill slots downward starting at kMaxNumPhrases - 2, which keeps the hover slot
        // free. Once the counter drops below 0, any remaining lines get no slot.
        string[][] phraseBreeks = BreakPhrases(phrases);
        int lCountTextMeshes = kMaxNumPhrases - 2;
        Vector3 lLastWord = new Vector3(mDialogLowerLeftCorner.x, mDialogLowerLeftCorner.y, 0f);
        // With lowerBorder, lines stack upward from the lower-left anchor. Otherwise the start is
        // lowered by (total lines - 1) × mTextHeight, so the top line lands on the upper-left
        // anchor; for example, 3 lines start 2 × mTextHeight below it.
        if (!lowerBorder)
        {
            int lNumberOfPhrases = 0;
            for (int i = 0; i < phraseBreeks.Length; i++)
            {
                for (int j = 0; j < phraseBreeks[i].Length; j++)
                {
                    lNumberOfPhrases++;
                }
            }
            lLastWord = new Vector3(mDialogUpperLeftCorner.x, mDialogUpperLeftCorner.y - (mTextHeight * (lNumberOfPhrases - 1)), 0f);
        }
        lLastWord.z = mZDepth;
        mvLastDialogEndIndex = lCountTextMeshes;
        mvLastDialogNumLines = 0;
        // Phrases and their lines are placed last to first while moving up, so the first option
        // ends on top.
        for (int i = phrases.Length - 1; i >= 0; i--)
        {
            lDimensionsLowerLeft = Vector2.zero;
            lLowerLeft = lLastWord;
            for (lCount = phraseBreeks[i].Length - 1;
                 lCount >= 0 && lCountTextMeshes >= 0;
                 lCount--, lCountTextMeshes--)
            {
                textMeshes[lCountTextMeshes].text = phraseBreeks[i][lCount];
                textMeshes[lCountTextMeshes].renderer.enabled = true;
                textMeshes[lCountTextMeshes].transform.position = lLastWord;
                textMeshes[lCountTextMeshes].anchor = TextAnchor.MiddleLeft;
                textMeshes[lCountTextMeshes].Commit();
                // Records which option owns this slot so CustomUpdate can highlight all of an
                // option's lines.
                mvDialogOptionCorrespondence[lCountTextMeshes] = i;
                if (lCount > 0)
                {
                    lDimensionsLowerLeft.y += mTextHeight;
                } else {
                    lDimensionsLowerLeft.y += Mathf.Abs(textMeshes[lCountTextMeshes].GetMeshDimensionsForString(phraseBreeks[i][lCount]).y);
                }
                lLastWord.y += mTextHeight;
                mvLastDialogNumLines++;
            }
            // The hit rect runs from 0.4 of the first line's height below the phrase's lowest line
            // to 0.4 above its top line, and takes its width from the first line. It is converted
            // to screen coordinates so it can be compared with the mouse position.
            lDimensionsLowerLeft = textMeshes[i].GetMeshDimensionsForString(phraseBreeks[i][0]);
            lLowerLeft.y -= Mathf.Abs(lDimensionsLowerLeft.y) * 0.4f;
            lUpperRight = lLastWord + new Vector3(lDimensionsLowerLeft.x, Mathf.Abs(lDimensionsLowerLeft.y) * 0.4f - mTextHeight, 0f);
            lLowerLeft = mCamera.WorldToScreenPoint(lLowerLeft);
            lUpperRight = mCamera.WorldToScreenPoint(lUpperRight);
            mDialogRects[i] = new Rect(lLowerLeft.x, lLowerLeft.y,
            lUpperRight.x - lLowerLeft.x, lUpperRight.y - lLowerLeft.y);
        }
        SetStatus(true);
        // Locks input to dialog mode until CustomUpdate sees a selection.
        InputManager.Push(InputManager.LOCK_DIALOG);
        mIsShowingDialog = true;
        mvDialogCallback = dialogCallback;
    }

    public static String[][] BreakPhrases(String[] phrases) 
    {
        String[][] lAnswer = new String[phrases.Length][];
        for (int i = 0; i < phrases.Length; i++) 
        {
            lAnswer[i] = BreakPhrase(phrases[i]);
        }
        return lAnswer;
    }

    /// <summary>
    /// Newlines become spaces. A phrase within the limit returns one line with kFirstPrefix. Longer
    /// phrases get a break every kMaxCharactersPerOption characters, backing up to the previous
    /// separator when the break would fall inside a word. For example, a 200-character phrase whose
    /// characters 114 and 115 are letters, with a space at 110, breaks into characters 0–110 and
    /// 111–199. If backing up reaches index 0, the loop stops and the rest stays on one final line.
    /// </summary>
    public static String[] BreakPhrase(String phrase) 
    {
        phrase = phrase.Replace('\n', ' ');
        if (phrase.Length <= kMaxCharactersPerOption)
        {
            String[] lAnswerS = new String[1];
            lAnswerS[0] = kFirstPrefix + phrase;
            return lAnswerS;
        }
        int lMaximumSize = kMaxCharactersPerOption - 1;
        String[] lAnswer = null;
        List<int> lReferences = new List<int>();
        while (lMaximumSize + 1 < phrase.Length) 
        {
            if (lMaximumSize + 1 < phrase.Length && !IsSeparator(phrase[lMaximumSize]) && !IsSeparator(phrase[lMaximumSize + 1]))
            {
                lMaximumSize--;
                while (lMaximumSize > 0 && !IsSeparator(phrase[lMaximumSize]))
                {
                    lMaximumSize--;
                }
                // Degenerated case, phrase has no spaces to break at
                if (lMaximumSize == 0)
                {
                    break;
                }
            }
            lReferences.Add(lMaximumSize);
            lMaximumSize += kMaxCharactersPerOption;
        }
        // The last character always ends the final line.
        lReferences.Add(phrase.Length - 1);
        lAnswer = new String[lReferences.Count];
        int lStartIndex = lReferences[0] + 1;
        lAnswer[0] = kFirstPrefix + phrase.Substring(0, lReferences[0] + 1);
        for (int i = 1; i < lReferences.Count; i++)
        {
            lAnswer[i] = phrase.Substring(lStartIndex, lReferences[i] - lReferences[i - 1]);
            if (lAnswer[i][0] != ' ')
            {
                lAnswer[i] = kSubLinePrefix + lAnswer[i];
            }
            else
            {
                lAnswer[i] = kSubLineShortPrefix + lAnswer[i];
            }
            lStartIndex = lReferences[i] + 1;
        }
        return lAnswer;
    }

    public static bool IsSeparator(char c)
    {
        return (c == ' ' || c == '\n');
    }

    /// <summary>
    /// Does nothing before Startup. Otherwise it cancels coroutines such as a pending DelayedStop,
    /// hides every mesh, frees all slots and drops dialog state; mvEnabled is left as it is.
    /// </summary>
    public static void Reset()
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.StopAllCoroutines();
        sInstance.DisableRenderers();
        sInstance.mBusyTextObjects = new bool[kMaxNumPhrases];
        sInstance.mvDialogCallback = null;
        sInstance.mIsShowingDialog = false;
        sInstance.mvColorChanged = false;
    }

    public float ShowPhrase(string phrase, Vector3 worldPosition, ref int id, Color color = new Color())
    {
        // Returns id -1 so a later SetStatusSingle on it is ignored by DisableRenderer.
        if (GameConfiguration.GetBool(kSubtitlesConfigDeactivate))
        {
            id = -1;
            return GetLengthByText(phrase.Length);
        }
        // Get an unused tk2dTextObject
        id = 0;
        for (int i  = 0; i < kMaxNumPhrases; i++)
        {
            if (!mBusyTextObjects[i])
            {
                id = i;
                mBusyTextObjects[i] = true;
                break;
            }
        }
        phrase = Regex.Replace(phrase, @"\r\n?|\n", " ");
        // Projects through BaseCamera to the screen, then through SecondaryCamera back into this
        // camera's world. A point off screen falls back to the voice-over anchor.
        Vector3 lViewerPos = BaseCamera.GetScreenPosition(worldPosition);
        worldPosition = SecondaryCamera.ScreenToWorld(lViewerPos);
        if (IsOutOfScreenBounds(worldPosition))
        {
            worldPosition = new Vector3(mVoiceOverCenter.x, mVoiceOverCenter.y, 0f);
        }
        // Correct the Z Depth
        worldPosition.z = textMeshes[id].transform.position.z;
        textMeshes[id].text = TextWrapper.WordWrap(phrase, mWrap);
        textMeshes[id].renderer.enabled = true;
        textMeshes[id].formatting = true;
        textMeshes[id].anchor = TextAnchor.MiddleCenter;
        // The default argument, a default Color, means white.
        if (color == new Color())
        {
            color = Color.white;
        }
        textMeshes[id].color = color;
        textMeshes[id].Commit();
        // Get the number of breaklines
        int lCount = 1;
        for (int i = 0; i < phrase.Length; i++)
        {
            if (phrase[i] == '\n')
            {
                lCount++;
            }
        }
        // An x of float.MinValue also falls back to the voice-over anchor, and skips the upward
        // offset.
        if (worldPosition.x == float.MinValue)
        {
            worldPosition = new Vector3(mVoiceOverCenter.x, mVoiceOverCenter.y, 0f);
        }
        else
        {
            // With lCount at 1 this lifts the phrase by 1.5 × mTextHeight above its anchor.
            worldPosition.y += (mTextHeight * lCount * 0.5f + mTextHeight);
        }
        textMeshes[id].transform.position = worldPosition;
        // Position correction
        CorrectPosition(id, textMeshes[id], textMeshes[id].text);
        // SetStatus(true) also stops coroutines, which cancels a pending voice-over DelayedStop.
        SetStatus(true, false);
        return GetLengthByText(phrase.Length);
    }

    /// <summary>
    /// When subtitles are off, this returns the duration and leaves id unchanged.
    /// </summary>
    public float ShowVoiceOver(string phrase, ref int id, float time = 0f, Color color = new Color())
    {
        if (GameConfiguration.GetBool(kSubtitlesConfigDeactivate))
        {
            return GetLengthByText(phrase.Length);
        }
        // Hides every mesh, but slots claimed by earlier phrases stay marked busy.
        DisableRenderers();
        Vector3 worldPosition = new Vector3(mVoiceOverCenter.x, mVoiceOverCenter.y, 0f);
        // Get an unused tk2dTextObject
        id = 0;
        for (int i  = 0; i < kMaxNumPhrases; i++)
        {
            if (!mBusyTextObjects[i])
            {
                id = i;
                mBusyTextObjects[i] = true;
                break;
            }
        }
        // Correct the Z Depth
        worldPosition.z = textMeshes[id].transform.position.z;
        phrase = Regex.Replace( phrase, @"\r\n?|\n", " " );
        textMeshes[id].text = TextWrapper.WordWrap(phrase, mVoiceoverWrap);
        textMeshes[id].renderer.enabled = true;
        textMeshes[id].formatting = true;
        textMeshes[id].anchor = TextAnchor.MiddleCenter;
        if (color == new Color())
        {
            color = Color.white;
        }
        textMeshes[id].color = color;
        textMeshes[id].Commit();
        // Get the number of breaklines
        int lCount = 1;
        for (int i = 0; i < phrase.Length; i++)
        {
            if (phrase[i] == '\n')
            {
                lCount++;
            }
        }
        // Centred on the anchor and lifted by half a line per counted line.
        worldPosition.y += mTextHeight * lCount * 0.5f;
        textMeshes[id].transform.position = worldPosition;
        SetStatus(true, false);
        // DelayedStop is started after SetStatus(true), because that call would otherwise cancel
        // it. When it fires it hides all text.
        if (time > 0f)
        {
            StartCoroutine("DelayedStop", time);
        }
        return GetLengthByText(phrase.Length);
    }

    /// <summary>
    /// Uses the last slot directly, without checking or setting its busy flag, so a phrase given
    /// that slot is overwritten.
    /// </summary>
    public void ShowHoverText(string phrase)
    {
        Vector3 worldPosition = new Vector3(mHoverTextCenter.x, mHoverTextCenter.y, 0f);
        tk2dTextMesh textMesh = textMeshes[textMeshes.Length - 1];
        // Correct the Z Depth
        worldPosition.z = textMesh.transform.position.z;
        textMesh.color = Color.white;
        textMesh.text = phrase;
        textMesh.renderer.enabled = true;
        textMesh.formatting = true;
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.Commit();
        // Get the number of breaklines
        int lCount = 1;
        // Correct the number of lines
        worldPosition.y += (mTextHeight * lCount * 0.5f);
        textMesh.transform.position = worldPosition;
    }

    public void HideHoverText()
    {
        // Guards calls made before Startup has built the pool.
        if ( textMeshes == null || textMeshes.Length == 0 || textMeshes[textMeshes.Length - 1] == null )
            return;
        textMeshes[textMeshes.Length - 1].renderer.enabled = false;
    }

    /// <summary>
    /// true cancels running coroutines and enables CustomUpdate. false hides all meshes and removes
    /// LOCK_DIALOG mouse events, but leaves slots marked busy.
    /// </summary>
    public void SetStatus(bool status, bool affectInventory = true)
    {
        if (status)
        {
            StopAllCoroutines();
        }
        else
        {
            DisableRenderers();
            InputManager.RemoveMouseButtonEvents(InputManager.LOCK_DIALOG);
        }
        mvEnabled = status;
    }

    private IEnumerator DelayedStop(float time)
    {
        yield return new WaitForSeconds(time);
        SetStatus(false);
    }

    private void DisableRenderers()
    {
        for (int i = 0; i < kMaxNumPhrases; i++)
        {
            textMeshes[i].renderer.enabled = false;
        }
    }

    /// <summary>
    /// Hides and frees one slot. mvEnabled is updated only when no mesh is still visible, including
    /// the hover mesh; otherwise the method returns early and mvEnabled keeps its value.
    /// </summary>
    public void SetStatusSingle(bool status, int id, bool affectInventory = true, bool affectCursor = true)
    {
        if (status)
        {
            StopAllCoroutines();
        }
        else
        {
            DisableRenderer(id);
            InputManager.RemoveMouseButtonEvents(InputManager.LOCK_DIALOG);
        }
        // Set the whole status for enabling TextUI
        for (int i = 0; i < textMeshes.Length; i++)
        {
            if (textMeshes[i].renderer.enabled)
            {
                return;
            }
        }
        mvEnabled = status;
    }
    
    private void DisableRenderer(int id)
    {
        // Ids out of range, such as the -1 from ShowPhrase with subtitles off, are ignored.
        if (textMeshes.Length <= id || id < 0)
        {
            return;
        }
        textMeshes[id].renderer.enabled = false;
        mBusyTextObjects[id] = false;
    }

    private void ResetColors()
    {
        // Restores mNormalColor on the slots of the last dialog, the same range that CustomUpdate
        // highlights.
        for (int i = mvLastDialogEndIndex - mvLastDialogNumLines;
             i <= mvLastDialogEndIndex; i++)
        {
            textMeshes[i].color = mNormalColor;
            textMeshes[i].Commit();
        }
    }

    private bool IsOutOfScreenBounds(Vector3 position)
    {
        // Test lateral bounds
        Vector3 lPosition = mCamera.WorldToViewportPoint(position);
        if (lPosition.x > 1f)
        {
            return true;
        }
        // When the aspect differs from the base, the visible band in viewport y narrows to run
        // from 1 - a up to a + 0.5 × (1 - a), where a is aspect over base aspect. For example, a =
        // 0.8 gives a band from 0.2 to 0.9.
        bool lIsDifferentAspect = Mathf.Abs(mCamera.aspect - Camera2D.sInstance.mBaseAspectRatio) > 0.00001f;
        if (lIsDifferentAspect)
        {
            float lAspectProperty = mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio;
            float lValue = lAspectProperty + (0.5f * (1f - lAspectProperty));
            if (lPosition.y > lValue)
            {
                return true;
            }
        }
        else if (lPosition.y > 1f)
        {
            return true;
        }
        // Test vertical bounds
        if (lPosition.x < 0f)
        {
            return true;
        }
        if (lIsDifferentAspect)
        {
            float lValue = mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio;
            if (lPosition.y < (1f - lValue))
            {
                return true;
            }
        }
        else if (lPosition.y < 0f)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Estimates the top-right corner from half the mesh dimensions plus a margin of 12 units, or
    /// 16 scaled by base over design size, and pulls the phrase back inside mViewportBorder. An
    /// overshoot in x is converted to world units with the viewport width, orthographicSize ×
    /// aspect × 2. For example, a corner at viewport x 1.05 with a 0.02 border moves the phrase
    /// left by 0.07 of that width.
    /// </summary>
    private void CorrectPosition(int id, tk2dTextMesh text, string phrase)
    {
        Vector2 lDimensions = text.GetMeshDimensionsForString(phrase);
        lDimensions.x = Mathf.Abs(lDimensions.x);
        lDimensions.y = Mathf.Abs(lDimensions.y);
        Vector3 lSafePosition = text.transform.position;
        // Top Right vertex detection
        Vector3 lTopRightPoint = text.transform.position;
        lTopRightPoint.x += lDimensions.x * 0.5f;
        lTopRightPoint.y += Mathf.Abs(lDimensions.y) * 0.5f;

        if (Camera2D.sInstance.mBaseOrthoSize != Camera2D.sInstance.mDesignOrtographicSize)
        {
            lTopRightPoint.y += 16f * (Camera2D.sInstance.mBaseOrthoSize / Camera2D.sInstance.mDesignOrtographicSize);
        }
        else
        {
            lTopRightPoint.y += 12f;
        }

        // Correction of the position
        // Top Right
        Vector3 lPoint = mCamera.WorldToViewportPoint(lTopRightPoint);
        if (lPoint.x + mViewportBorder.x > 1f)
        {
            float lLocalWidth = mCamera.orthographicSize * mCamera.aspect * 2f;
            lSafePosition.x -= lLocalWidth * (lPoint.x - (1 - mViewportBorder.x));
        }
        // With a differing aspect, the top limit is the narrowed band edge from
        // IsOutOfScreenBounds. The phrase is placed half its height plus maxYCorrect below that
        // edge, minus the border.
        if (Mathf.Abs(mCamera.aspect - Camera2D.sInstance.mBaseAspectRatio) > 0.01f) 
        {
            float lAspectProperty = mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio;
            float lValue = lAspectProperty + (0.5f * (1f - lAspectProperty));
            if (lPoint.y + mViewportBorder.y > lValue)
            {
                Vector3 lNew = mCamera.ViewportToScreenPoint(new Vector3(0f, lValue - mViewportBorder.y, 0f));
                lSafePosition.y = GetRealWorldPosition(lNew).y - (Mathf.Abs(lDimensions.y * 0.5f) + maxYCorrect);
            }
        }
        else if (lPoint.y + mViewportBorder.y > 1f)
        {
            lSafePosition.y -= mCamera.orthographicSize * 2f * (lPoint.y - (1f - mViewportBorder.y));
        }

        // Bottom Left vertex detection
        Vector3 lBottomLeftPoint = text.transform.position;
        lBottomLeftPoint.x -= lDimensions.x * 0.5f;
        lBottomLeftPoint.y = Mathf.Abs(lDimensions.y) * 0.5f;
        // Correction of the position
        // Bottom Left
        lPoint = mCamera.WorldToViewportPoint(lBottomLeftPoint);
        if (lPoint.x - mViewportBorder.x < 0f)
        {
            float lLocalWidth = mCamera.orthographicSize * mCamera.aspect * 2f;
            lSafePosition.x += lLocalWidth * (- lPoint.x + mViewportBorder.x);
        }
        // The bottom test uses the lower band edge 1 - a, and shifts by the distance to
        // minYCorrect plus the border.
        if (Mathf.Abs(mCamera.aspect - Camera2D.sInstance.mBaseAspectRatio) > 0.01f) 
        {
            float lAspectProperty = mCamera.aspect / Camera2D.sInstance.mBaseAspectRatio;
            if (lPoint.y - mViewportBorder.y < (1f - lAspectProperty))
            {
                lSafePosition.y += mCamera.orthographicSize * 2f * lAspectProperty *
                    (lPoint.y - (minYCorrect + mViewportBorder.y));
            }
        }
        else if (lPoint.y - mViewportBorder.y < 0f)
        {
            lSafePosition.y += mCamera.orthographicSize * 2f * (-lPoint.y + mViewportBorder.y);
        }
        text.transform.position = lSafePosition;
        // Overlap with another phrase is resolved only after the edge clamping.
        CheckOtherTextMeshes(id, text, lDimensions);
    }

    /// <summary>
    /// Boxes extend half the width on each side, half the height up and 0.45 of the height down
    /// from the centre. The check stops after the first busy slot other than id. If this mesh's top
    /// falls inside that slot's vertical range, this mesh moves below it. If its bottom falls
    /// inside instead, the other mesh moves below this one. Both cases also require an overlap on
    /// x.
    /// </summary>
    private void CheckOtherTextMeshes(int id, tk2dTextMesh text, Vector2 dimensions)
    {
        dimensions = new Vector2(Mathf.Abs(dimensions.x), Mathf.Abs(dimensions.y));
        // Top Right
        Vector3 lTopRightPoint = text.transform.position;
        lTopRightPoint.x += dimensions.x * 0.5f;
        lTopRightPoint.y += Mathf.Abs(dimensions.y) * 0.5f;
        // Bottom Left
        Vector3 lBottomLeftPoint = text.transform.position;
        lBottomLeftPoint.x -= dimensions.x * 0.5f;
        lBottomLeftPoint.y -= Mathf.Abs(dimensions.y) * 0.45f;
        for (int i = 0; i < kMaxNumPhrases; i++)
        {
            if (i != id && mBusyTextObjects[i])
            {
                Vector2 lOtherDimensions = textMeshes[i].GetMeshDimensionsForString(textMeshes[i].text);
                lOtherDimensions.x = Mathf.Abs(lOtherDimensions.x);
                lOtherDimensions.y = Mathf.Abs(lOtherDimensions.y);
                // Top Right Point
                Vector3 lOtherTopRightPoint = textMeshes[i].transform.position;
                lOtherTopRightPoint.x += lOtherDimensions.x * 0.5f;
                lOtherTopRightPoint.y += Mathf.Abs(lOtherDimensions.y) * 0.5f;
                // Bottom Left Point
                Vector3 lOtherBottomLeftPoint = textMeshes[i].transform.position;
                lOtherBottomLeftPoint.x -= lOtherDimensions.x * 0.5f;
                lOtherBottomLeftPoint.y -= Mathf.Abs(lOtherDimensions.y) * 0.45f;
                if (lTopRightPoint.y > lOtherBottomLeftPoint.y &&
                    lTopRightPoint.y < lOtherTopRightPoint.y)
                {
                    // Check overlap on the X axis
                    if ((lTopRightPoint.x > lOtherBottomLeftPoint.x &&
                         lTopRightPoint.x < lOtherTopRightPoint.x) ||
                        (lBottomLeftPoint.x > lOtherBottomLeftPoint.x &&
                         lBottomLeftPoint.x < lOtherTopRightPoint.x))
                    {
                        text.transform.position = new Vector3(text.transform.position.x,
                                                              lOtherBottomLeftPoint.y - dimensions.y * 0.5f,
                                                              text.transform.position.z);
                    }
                }
                else if (lBottomLeftPoint.y > lOtherBottomLeftPoint.y &&
                         lBottomLeftPoint.y < lOtherTopRightPoint.y)
                {
                    // Check overlap on the X axis
                    if ((lTopRightPoint.x > lOtherBottomLeftPoint.x &&
                         lTopRightPoint.x < lOtherTopRightPoint.x) ||
                        (lBottomLeftPoint.x > lOtherBottomLeftPoint.x &&
                         lBottomLeftPoint.x < lOtherTopRightPoint.x))
                    {
                        textMeshes[i].transform.position = new Vector3(textMeshes[i].transform.position.x,
                                                                       lBottomLeftPoint.y - lOtherDimensions.y * 0.5f,
                                                                       textMeshes[i].transform.position.z);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Casts a ray through the screen point against the "RaycastPlane" layer, up to 100000 units.
    /// On a miss it returns the input unchanged, still in screen coordinates.
    /// </summary>
    private Vector3 GetRealWorldPosition(Vector3 vector) {
        Ray ray = mCamera.ScreenPointToRay(vector);
        RaycastHit hit;
        LayerMask mask = 1 << LayerMask.NameToLayer("RaycastPlane");
        if (Physics.Raycast(ray, out hit, 100000, mask)) {
            return hit.point;
        }
        return vector;
    }
    #endregion

    #region Delegates
    /// <summary>
    /// Receives the index, into the phrases array given to ShowDialogOptions, of the option the
    /// player clicked.
    /// </summary>
    public delegate void DialogSelectionCallback(int selectedOption);
    #endregion
}
