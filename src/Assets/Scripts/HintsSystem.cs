/*
 * Runs the hints page of the inventory book. Show plays the opening page animation and sets up the
 * text camera, headers and button labels; ShowEnd, the animation-complete callback, then either
 * asks three confirmation questions or shows the current hint. CustomUpdate handles the input that
 * follows (page turns, revealing a hint, closing) and returns false only when the page is not
 * enabled. Every animation follows the same steps: set animationCompleteDelegate, enable the
 * animated sprite and play a clip; the end handler then hides the sprite, clears the delegate and
 * restores button depth. The current hint index is persisted through SaveGameManager, and the
 * unlock flag is kept in GameData.
 */
using UnityEngine;

public class HintsSystem : MonoBehaviour
{
    public static string kHintsActive = "HintsActive";
    public static string kLastHint = "LastActiveHint";
    public static string kPageAnim = "MovePageToHints";
    public static string kPageAnimInv = "MovePageToInventory";
    public static string kPageAnimLeft = "MoveHintsLeft";
    public static string kPageAnimRight = "MoveHintsRight";
    public static string kUnlockLevelPrefix = "HintUnlockLevel";
    public static string kDonePrefix = "HINT";
    public static string kHUDLayer = "HUD";
    public static string kOverTextLayer = "Water";
    /// <summary>
    /// CustomUpdate compares the incremented counter to this value with ==, so the achievement call
    /// happens only on the click that reaches exactly 20.
    /// </summary>
    public static int kNumDeadKittiesAchievement = 20;

    public Camera mTextCamera;
    public Camera mHUDCamera;
    public Camera mCursorCamera;
    public tk2dTextMesh mHeader;
    public tk2dTextMesh mHeaderIntro;
    public tk2dTextMesh mMission;
    public tk2dTextMesh mMissionDesc;
    public tk2dTextMesh mHintsText;
    public Transform mMeshesRoot;
    public tk2dSprite mLeftButton;
    public tk2dSprite mRightButton;
    public tk2dSprite mTick;
    public tk2dSprite mHintsBookBackground;
    public tk2dSprite mOriginalBookBackground;
    public tk2dAnimatedSprite mAnimation;
    public ConfirmationWindow mConfirmationWindow;
    public Collider mButtonCollider;
    public HintScroll mScroll;
    /// <summary>
    /// Phrase ids for XMLTextReader, indexed by GameData.GetMondayNumber() minus one.
    /// </summary>
    public int[] mDayHeaders;
    public Transform mCatsText;
    public float mPreAnimationButtonDepth = 9.8f;
    public float mAnimationButtonDepth = 2.0f;
    /// <summary>
    /// Show indexes mRects and mZooms in pairs by aspect-ratio band, using slots 0 to 4, so both
    /// arrays need at least five entries.
    /// </summary>
    public Rect[] mRects;
    public float[] mZooms;

    /// <summary>
    /// mEnabled is true from the end of the open animation until a hide finishes. mActive is false
    /// while the confirmation questions are showing. mWaitforAnimation makes CustomUpdate consume
    /// input without acting on it.
    /// </summary>
    private bool mEnabled = false;
    private bool mActive = false;
    private LayerMask mLayerMask; 
    private bool mWaitforAnimation = false;
    /// <summary>
    /// Screen-space rectangle of the reveal button, computed in Show and tested against the mouse
    /// position in CustomUpdate.
    /// </summary>
    private Rect mvButtonRect;
    private HintConfig mvCurrentHintConfig = null;
    private int mvCurrentHintIndex = 0;



    void Awake()
    {
        // Bit mask holding only the "HUD" layer; ConfirmationWindowCheck uses it to limit its
        // raycast.
        mLayerMask = 1 << LayerMask.NameToLayer("HUD");
    }

    //adapt to the different resolutions
    public void AdaptOrthographicSize()
    {
        // The scale is inversely proportional to the base ortho size: a base size of 384 gives a
        // scale of 1, and 320 gives 1.2.
        float projectionScale = 384f / Camera2D.sInstance.mBaseOrthoSize;
        transform.localScale = new Vector3(projectionScale, projectionScale, 1f);
    }


    public void Show() 
    {
        if (Camera2D.sInstance != null)
        {
            float aspectRatio = mHUDCamera.aspect;
            // An aspect ratio of exactly 1.775 uses slot 3. Any other ratio in [1.7, 1.8), and any
            // ratio outside the listed bands, leaves the text camera's rect and zoom as they were.
            if (aspectRatio == 1.775f)
            {
                mTextCamera.rect = mRects[3];
                mTextCamera.orthographicSize = mZooms[3];
            }
            else
            {
                if (aspectRatio >= 1.7f && aspectRatio < 1.8f)
                {
                }
                else if (aspectRatio >= 1.6f && aspectRatio < 1.7f)
                {
                    mTextCamera.rect = mRects[0];
                    mTextCamera.orthographicSize = mZooms[0];
                }

                else if (aspectRatio >= 1.5f && aspectRatio < 1.6f)
                {
                    mTextCamera.rect = mRects[1];
                    mTextCamera.orthographicSize = mZooms[1];
                }

                else if (aspectRatio >= 1.3f && aspectRatio < 1.4f)
                {
                    mTextCamera.rect = mRects[2];
                    mTextCamera.orthographicSize = mZooms[2];
                }
                else if (aspectRatio < 1.3f && aspectRatio > 1.2f)
                {
                    mTextCamera.rect = mRects[4];
                    mTextCamera.orthographicSize = mZooms[4];
                }
            }
		}

        // Projects the collider's top-left and bottom-right world corners to screen space, where y
        // grows upward. For example, pos=(100,300) and pos2=(200,250) give Rect(100,250,100,50).
        Vector3 pos = new Vector3(mButtonCollider.bounds.min.x, mButtonCollider.bounds.max.y, 0);
        pos = mHUDCamera.WorldToScreenPoint(pos);
        Vector3 pos2 = new Vector3(mButtonCollider.bounds.max.x, mButtonCollider.bounds.min.y, 0);
        pos2 = mHUDCamera.WorldToScreenPoint(pos2);
        mvButtonRect = new Rect(pos.x, pos2.y, pos2.x - pos.x, pos.y - pos2.y);

        mAnimation.renderer.enabled = true;
        // ShowEnd runs when the page clip finishes, so the hint content is filled in only after
        // the animation.
        mAnimation.animationCompleteDelegate = ShowEnd;
        // animate the page
        mAnimation.Play(kPageAnim);

        string header = string.Empty;
        string subhead = string.Empty;
        // The Monday number is 1-based. With 5 headers, number 3 reads mDayHeaders[2], while 0 or
        // any value above 5 leaves both headers empty.
        if (GameData.GetMondayNumber() > 0 && (GameData.GetMondayNumber() - 1) < mDayHeaders.Length)
        {
            XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(mDayHeaders[GameData.GetMondayNumber() - 1]);
            if (phrase != null)
            {
                // A phrase with exactly two lines fills the header and the subhead; any other line
                // count uses only the first line and leaves the subhead empty.
                string[] headers = phrase.mText.Split('\n');
                if (headers.Length == 2)
                {
                    header = headers[0];
                    subhead = headers[1];
                }
                else
                {
                    header = headers[0];
                }
            }
        }
        mHeader.text = header; mHeader.Commit();
        mHeaderIntro.text = subhead; mHeaderIntro.Commit();

        tk2dTextMesh button = mButtonCollider.GetComponentInChildren<tk2dTextMesh>();
        if (button != null)
        {
            button.text = MenuInternationalization.GetPhrase(1100); button.Commit();
        }

        mCatsText.GetComponent<tk2dTextMesh>().text = MenuInternationalization.GetPhrase(1109); mCatsText.GetComponent<tk2dTextMesh>().Commit();
        AdjustButtonsDepth(true);
    }


    /// <summary>
    /// Pass true to put the hints and menu buttons at mAnimationButtonDepth while a page clip
    /// plays, and false to put them back at mPreAnimationButtonDepth.
    /// </summary>
    public void AdjustButtonsDepth(bool animationDepth)
    {
        Vector3 pos = Inventory.GetInstance().mHintsButton.transform.localPosition;
        pos.z = animationDepth ? mAnimationButtonDepth : mPreAnimationButtonDepth;
        Inventory.GetInstance().mHintsButton.transform.localPosition = pos;

        pos = Inventory.GetInstance().mMenuButton.transform.localPosition;
        pos.z = animationDepth ? mAnimationButtonDepth : mPreAnimationButtonDepth;
        Inventory.GetInstance().mMenuButton.transform.localPosition = pos;
    }


    public void ShowEnd(tk2dAnimatedSprite sprite, int id)
    {
        // Swaps the plain book background for the hints background now that the opening animation
        // is over.
        mOriginalBookBackground.renderer.enabled = false;
        mHintsBookBackground.renderer.enabled = true;
        mAnimation.renderer.enabled = false;
        mAnimation.animationCompleteDelegate = null;
        mWaitforAnimation = false;
        AdjustButtonsDepth(false);
        mEnabled = true;
        // While hints are still locked, mActive stays false, so CustomUpdate sends clicks to the
        // confirmation window instead of the hint controls.
        if (!GameData.IsSetVariable(kHintsActive))
        {
            mActive = false;
            ShowFirstQuestion();
            return;
        }
        ShowElements();
    }


    public void ShowElements()
    {
        mWaitforAnimation = false;
        mActive = true;
        // Reopens at the last hint viewed; a saved index outside the hints array falls back to the
        // first hint.
        int lastHint = SaveGameManager.GetInt(kLastHint, 0);
        mvCurrentHintConfig = null;
        if (lastHint < 0 || lastHint >= HintReader.GetHints().Length)
        {
            lastHint = 0;
        }
        mvCurrentHintConfig = HintReader.GetHints()[lastHint];
        mvCurrentHintIndex = lastHint;

        SetCursors(true);
        // Gives the cursor camera the HUD camera's zoom, so the cursor keeps its size while it is
        // drawn on the over-text layer.
        mCursorCamera.orthographicSize = mHUDCamera.orthographicSize;
        UpdateHintElements();
    }


    protected void UpdateHintElements()
    {
        mMission.text = mvCurrentHintConfig.mHeader;
        mMission.Commit();
        mMissionDesc.text = mvCurrentHintConfig.mShortDescription;
        mMissionDesc.Commit();
        UpdateHintsText();
        // The tick is shown when HintConfig reports the hint's day and mission as done.
        mTick.renderer.enabled = HintConfig.GetStatus(mvCurrentHintConfig.mDay, mvCurrentHintConfig.mMission);
        // The arrows follow the index: no left arrow on the first hint and no right arrow on the
        // last.
        mRightButton.renderer.enabled = HintReader.GetHints().Length > 1 && mvCurrentHintIndex < HintReader.GetHints().Length - 1;
        mLeftButton.renderer.enabled = mvCurrentHintIndex > 0;
        SetRenderers(true);
        mScroll.SetStatus(true);
        UpdateCatsButton();
    }


    protected void MovePageRight()
    {
        // The index changes only in PageRightEnd, after the clip has played; content renderers
        // stay hidden until then.
        if (mvCurrentHintIndex >= HintReader.GetHints().Length - 1)
        {
            return;
        }
        AdjustButtonsDepth(true);
        SetRenderers(false);
        mAnimation.renderer.enabled = true;
        mAnimation.animationCompleteDelegate = PageRightEnd;
        mAnimation.Play(kPageAnimRight);
        SoundReference.Play("PasarPagina", null);
    }


    public void PageRightEnd(tk2dAnimatedSprite sprite, int id)
    {
        AdjustButtonsDepth(false);
        SetRenderers(true);
        mAnimation.renderer.enabled = false;
        mAnimation.animationCompleteDelegate = null;
        mvCurrentHintIndex++;
        mvCurrentHintConfig = HintReader.GetHints()[mvCurrentHintIndex];
        UpdateHintElements();
        mScroll.ResetPositions();
        // Saving the index here is what lets ShowElements reopen on this page later.
        SaveGameManager.SetInt(kLastHint, mvCurrentHintIndex);
    }


    protected void MovePageLeft()
    {
        if (mvCurrentHintIndex <= 0)
        {
            return;
        }
        AdjustButtonsDepth(true);
        SetRenderers(false);
        mAnimation.renderer.enabled = true;
        mAnimation.animationCompleteDelegate = PageLeftEnd;
        mAnimation.Play(kPageAnimLeft);
        SoundReference.Play("PasarPagina", null);
    }


    public void PageLeftEnd(tk2dAnimatedSprite sprite, int id)
    {
        AdjustButtonsDepth(false);
        SetRenderers(true);
        mAnimation.renderer.enabled = false;
        mAnimation.animationCompleteDelegate = null;
        mvCurrentHintIndex--;
        mvCurrentHintConfig = HintReader.GetHints()[mvCurrentHintIndex];
        UpdateHintElements();
        mScroll.ResetPositions();
        SaveGameManager.SetInt(kLastHint, mvCurrentHintIndex);
    }


    /// <summary>
    /// Fills the hint text from the active hints and shows the text camera only when that text is
    /// non-empty; the matching disable happens in SetRenderers(false).
    /// </summary>
    protected void UpdateHintsText()
    {
        if (mvCurrentHintConfig == null)
        {
            return;
        }

        mHintsText.text = mvCurrentHintConfig.GetActiveHints();

        mHintsText.Commit();
        if (!string.IsNullOrEmpty(mHintsText.text))
        {
            mHintsText.renderer.enabled = true;
            mTextCamera.enabled = true;
        }
    }


    public void Hide()
    {
        SetRenderers(false);
        // mEnabled stays true until HideEnd, so CustomUpdate keeps consuming input during the
        // closing animation instead of passing it on.
        mWaitforAnimation = true;
        mAnimation.renderer.enabled = true;
        mAnimation.animationCompleteDelegate = HideEnd;
        mAnimation.Play(kPageAnimInv);
        mScroll.SetStatus(false);
        AdjustButtonsDepth(true);
        SetCursors(false);
    }


    /// <summary>
    /// Restores the closed state at once with no animation, for paths where the whole inventory is
    /// closing anyway.
    /// </summary>
    public void FastHide()
    {
        SetRenderers(false);
        mScroll.SetStatus(false);
        mHintsBookBackground.renderer.enabled = false;
        mAnimation.renderer.enabled = false;
        mAnimation.animationCompleteDelegate = null;
        mOriginalBookBackground.renderer.enabled = true;
        mWaitforAnimation = false;
        mEnabled = false;
        AdjustButtonsDepth(false);
        SetCursors(false);
    }


    public void HideEnd(tk2dAnimatedSprite sprite, int id)
    {
        // Hands control back through the inventory's page-animation end handler, passing no sprite
        // and id 0.
        Inventory.GetInstance().ChangePageAnimationEndCallback(null, 0);
        mOriginalBookBackground.renderer.enabled = true;
        mHintsBookBackground.renderer.enabled = false;
        mAnimation.renderer.enabled = false;
        mAnimation.animationCompleteDelegate = null;
        mWaitforAnimation = false;
        mEnabled = false;
        AdjustButtonsDepth(false);
    }


    public void SetCursors(bool overText)
    {
        mCursorCamera.enabled = overText;
        Cursor.GetCursor().gameObject.layer = LayerMask.NameToLayer(overText ? kOverTextLayer : kHUDLayer);
        // Iterating a Transform visits only its direct children, so deeper descendants of the
        // cursor keep their layer.
        foreach (Transform primitive in Cursor.GetCursor().transform)
        {
			primitive.gameObject.layer = LayerMask.NameToLayer(overText ? kOverTextLayer : kHUDLayer);
        }
    }


    /// <summary>
    /// Returns false only when the page is not enabled; otherwise it returns true. Checks run in
    /// priority order: waiting for an animation, the confirmation questions, the scroll control,
    /// then clicks and the scroll wheel.
    /// </summary>
    public bool CustomUpdate()
    {
        if (!mEnabled)
        {
            return false;
        }

        if (mWaitforAnimation)
        {
            return true;
        }

        if (!mActive)
        {
            ConfirmationWindowCheck();
            return true;
        }

        if (mScroll.CustomUpdate())
        {
            return true;
        }

        if (InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY))
        {
            // The inventory reports 1 for the right page button, -1 for the left one, and any
            // other value for neither.
            int changePageButton = Inventory.GetInstance().IsPositionOverPageChangeButton(InputManager.GetMousePosition3());
            if (changePageButton == 1)
            {
                MovePageRight();
            }
            else if (changePageButton == -1)
            {
                MovePageLeft();
            }
            else if (mvButtonRect.Contains(InputManager.GetMousePosition3()) && mButtonCollider.renderer.enabled)
            {
                if (mvCurrentHintConfig != null)
                {
                    mvCurrentHintConfig.IncrementHintLevel();
                    UpdateHintsText();
                    // Moves the scroll to position 1 after the text grows with the newly revealed
                    // hint.
                    mScroll.SetPosition(1);
                    UpdateCatsButton();
                    SoundReference.Play("MatarGato", null);

                    int deadKittiesNumber = SaveGameManager.GetInt("GatosMuertos", 0);
                    deadKittiesNumber++;
                    if (deadKittiesNumber == kNumDeadKittiesAchievement)
                    {
                        SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_09_KILLED_X_CATS);
                    }

                    SaveGameManager.SetInt("GatosMuertos", deadKittiesNumber);
                }
            }
            else if (Inventory.GetInstance().IsPositionOverHintsButton(InputManager.GetMousePosition3()))
            {
                Hide();
            }
            else if (Inventory.GetInstance().IsPositionOverMenuButton(InputManager.GetMousePosition3()))
            {
                // EndCloseInventory is passed as the close callback, so the level menu opens after
                // the inventory finishes closing.
                FastHide();
                Inventory.CloseInventory(EndCloseInventory);
            }
            else if (Inventory.GetInstance().IsPositionOutOfBookBounds(InputManager.GetMousePosition3()))
            {
                FastHide();
                Inventory.CloseInventory(null);
            }
        }
        else if (Inventory.GetInstance().UseScrollWheel && InputManager.GetScrollAxis(InputManager.LOCK_OPEN_INVENTORY) < 0.0f)
        {
            FastHide();
            Inventory.CloseInventory(null);
        }

        return true;
    }


    private void EndCloseInventory()
    {
        MenuDaemon.ShowMenuAt((int)MenuDaemon.Menu.LEVEL);
    }


    protected void ConfirmationWindowCheck()
    {
        if (!InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY))
        {
            return;
        }

        // Casts from the HUD camera through the mouse position, up to 100000 units and against the
        // HUD layer only; when the hit object has a RegularButton, that button is executed.
        RaycastHit hitResult;
        Ray ray = mHUDCamera.ScreenPointToRay(InputManager.GetMousePosition3());
        if (Physics.Raycast(ray, out hitResult, 100000.0f, mLayerMask))
        {
            RegularButton button = hitResult.transform.GetComponent<RegularButton>();
            if (button != null)
            {
                button.Execute();
            }
        }
    }


    /// <summary>
    /// Starts a chain of three confirmation prompts; each handler opens the next one, and any
    /// negative answer closes the book with the animated Hide.
    /// </summary>
    protected void ShowFirstQuestion()
    {
        mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1097), ShowSecondQuestion);
    }


    protected void ShowSecondQuestion(bool modalResult)
    {
        if (!modalResult)
        {
            Hide();
            return;
        }

        mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1098), ShowThirdQuestion);
    }


    protected void ShowThirdQuestion(bool modalResult)
    {
        if (!modalResult)
        {
            Hide();
            return;
        }

        mConfirmationWindow.SetActive(MenuInternationalization.GetPhrase(1099), LastQuestionResult);
    }


    protected void LastQuestionResult(bool modalResult)
    {
        if (!modalResult)
        {
            Hide();
            return;
        }

        // The flag is checked before it is set, so the unlock achievement is requested only the
        // first time the questions are accepted.
        if (!GameData.IsSetVariable(kHintsActive))
        {
            SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_08_HINT_BOOK_UNLOCKED);
        }

        GameData.SetVariable(kHintsActive);
        ShowElements();
    }


    protected void UpdateCatsButton()
    {
        bool status = true;
        // The reveal button and its caption are hidden once every hint is active or the hint's
        // mission is already marked done.
        if (mvCurrentHintConfig.AllHintsActive() || HintConfig.GetStatus(mvCurrentHintConfig.mDay, mvCurrentHintConfig.mMission))
        {
            status = false;
        }

        // Sets the caption and the button on their own renderers and on every child renderer, so
        // no label is left visible.
        Renderer[] renderers = mCatsText.GetComponentsInChildren<Renderer>();
        mCatsText.renderer.enabled = status;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = status;
        }

        mButtonCollider.renderer.enabled = status;
        renderers = mButtonCollider.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = status;
        }
    }


    protected void SetRenderers(bool status)
    {
        Renderer[] renderers = mMeshesRoot.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = status;
        }

        // Passing true does not turn the text camera, hint text or tick back on; UpdateHintsText
        // and UpdateHintElements enable those according to the current hint.
        if (!status)
        {
            mTextCamera.enabled = false;
            mHintsText.renderer.enabled = false;
            mTick.renderer.enabled = false;
        }
    }
}
