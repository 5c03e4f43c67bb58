/*
 * Shows a viewer for a set of newspaper pages. Which pages are available is read from the
 * Newspapers save string, one '0' or '1' character per page. GetNewspaperController lazily
 * instantiates the Newspaper prefab and keeps one shared instance. ShowNewsPaper reloads the save
 * state through Start, then ShowCoroutine fades to the page, pushes an input state and enables
 * Update. Update turns arrow clicks into NextNewspaper or PreviousNewspaper and turns a click
 * outside the horizontal band into Close, whose coroutine undoes the input, cursor and camera
 * changes and runs the stored callback.
 */
using UnityEngine;
using System.Collections;

public class NewspaperController : MonoBehaviour
{
    protected static NewspaperController sInstance = null;

    public Camera mCamera;

    public Transform[] mNews;

    public float mHalfWidth;
    public tk2dSprite mLeftArrow;
    public tk2dSprite mRightArrow;
    public LayerMask mLayer;

    public int[] mNewspaperObjects;

    public Vector3 mCenterOffset = Vector3.zero;

    public int[] mNewspaperPhrases = { 910031081, 910032111, 910033571, 910034251, 910035031, 910035051, 910035041 };

    public float mFadeOut = 0.4f;
    public float mFadeIn = 0.4f;

    public tk2dTextMesh mSubtitle;

    private int mvCurrentNewspaper;
    private int mvMaxNewspaper;
    private int mvMinNewspaper;
    private int mvTotalActiveNewspapers;

    private bool[] mvActiveNewspapers;
    private NewspaperController.Callback mvCallback;

    private float mvStartVolume = 1.0f;

    // true if the cursor was casual
    private bool mvWasCasualCursor = false;

    //////////////////////
    // Static Construction
    //////////////////////

    public static NewspaperController GetNewspaperController()
    {
        // A new instance is made only when none is cached. The prefab is placed far below the
        // scene at y = -1000, and Start is called at once so its page state is filled before the
        // caller uses it.
        if (NewspaperController.sInstance == null || NewspaperController.sInstance.transform == null)
        {
            Object o = Resources.Load("Newspaper");
            if (o != null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(o, new Vector3(0.0f, -1000.0f, 0.0f), Quaternion.identity);
                NewspaperController.sInstance = go.GetComponentInChildren<NewspaperController>();
                NewspaperController.sInstance.Start();
            }
            else
            {
                Debug.Log("Newspaper not found!");
            }
        }

        return NewspaperController.sInstance;
    }

    //////////////////////
    // Object Construction
    //////////////////////

    public delegate void Callback();

    void Awake()
    {
        // Base volume of the page-turn sound, multiplied by the FX volume setting each time a page
        // is turned.
        this.mvStartVolume = this.audio.volume;
    }

    void Start()
    {
        // On the very first Start the array is still null, because it is created just below, so
        // Update stays off until a newspaper is shown.
        if (this.mvActiveNewspapers == null)
        {
            this.enabled = false;
        }

        // get all the active newspapers
        this.mvActiveNewspapers = new bool[this.mNewspaperObjects.Length];

        // get all the parts of the string this.mNewspaperObjects.Length long
        if (SaveGameManager.ContainsKey("Newspapers") == false)
        {
            // With no save entry only the first page is available. The min, max, current and total
            // fields keep whatever values they had (zero on the first run), and a total of zero
            // hides both arrows.
            this.mvActiveNewspapers[0] = true;
            return;
        }

        string lString = SaveGameManager.GetString("Newspapers");

        int lMax = -1;

        // Starts at the saved string's length, which is above every index that can hold a '1', so
        // any '1' lowers it. If no '1' exists, min stays there and max stays -1.
        int lMin = lString.Length;

        this.mvTotalActiveNewspapers = 0;

        //too few entries in the save file
        if (lString.Length < this.mNewspaperObjects.Length)
        {
            // Pads with '0' so the loop below can index every page; for example, "10" with seven
            // pages becomes "1000000". Characters beyond the page count are ignored.
            for (int lNewLenght = 0; lNewLenght < (this.mNewspaperObjects.Length - lString.Length); lNewLenght++)
            {
                lString += "0";
            }
        }

        for (int i = this.mNewspaperObjects.Length-1; i >= 0; i--)
        {
            if (lString[i] == '1')
            {
                // update the last found affirmative value
                if (i > lMax)
                {
                    lMax = i;
                }

                if (i < lMin)
                {
                    lMin = i;
                }

                // When GameData.GetMondayNumber() is 6, only page 6 is registered as active,
                // though every '1' still moves min and max. On that day the total therefore never
                // exceeds one.
                if (GameData.GetMondayNumber() != 6 || i == 6)
                {
                    // register the true value
                    this.mvActiveNewspapers[i] = true;

                    this.mvTotalActiveNewspapers++;
                }
            }
            else
            {
                this.mvActiveNewspapers[i] = false;
            }
        }

        // Example: "1010000" with seven pages gives pages 0 and 2 active, min 0, max 2 and total
        // 2, and the viewer opens on page 2, the highest one.
        this.mvMinNewspaper = lMin;
        this.mvMaxNewspaper = lMax;
        this.mvCurrentNewspaper = lMax;
    }

    /////////////////
    // Object Update
    /////////////////

    private void Update()
    {
        // Screen-space x limits of the reading band, found by shifting the viewport point
        // mCenterOffset by mHalfWidth each way. A mouse outside this band is treated as leaving
        // the newspaper.
        Vector3 lFrontPoint = mCamera.ViewportToScreenPoint(mCenterOffset + new Vector3(mHalfWidth, 0.0f, 0.0f));
        Vector3 lRearPoint = mCamera.ViewportToScreenPoint(mCenterOffset - new Vector3(mHalfWidth, 0.0f, 0.0f));

        bool lIsInBound = true;

        Ray lRay = mCamera.ScreenPointToRay(InputManager.GetMousePosition3());

        RaycastHit lHit;
        // Only colliders on mLayer are hit. A click on an arrow's transform turns the page, and
        // the early return skips the close check on that frame.
        if (Physics.Raycast(lRay, out lHit, 1000.0f, mLayer.value))
        {
            if (InputManager.IsLeftButtonPressed(0) == true)
            {
                // check the previous button
                if (lHit.transform == mLeftArrow.transform)
                {
                    this.PreviousNewspaper();
                    return;
                }
                else if (lHit.transform == mRightArrow.transform)
                {
                    this.NextNewspaper();
                    return;
                }
            }
            else
            {
                Cursor.GetCursor().FixHover();
            }

        }
        else if (InputManager.GetMousePosition3().x > lFrontPoint.x)
        {
            Cursor.GetCursor().FixDoor(180.0f);
            Cursor.GetCursor().CustomUpdate();
            lIsInBound = false;
        }
        else if (InputManager.GetMousePosition3().x < lRearPoint.x)
        {
            Cursor.GetCursor().FixDoor(0.0f);
            Cursor.GetCursor().CustomUpdate();
            lIsInBound = false;
        }
        else
        {
            Cursor.GetCursor().RestoreTexture();
        }


        // A click inside the band that hits no arrow leaves the viewer open.
        if (lIsInBound == false && InputManager.IsLeftButtonPressed(0) == true)
        {
            this.Close();
        }
    }

    //////////////////////////////
    // Object Interaction Methods
    //////////////////////////////

	public void ShowNewsPaper(NewspaperController.Callback callback = null)
    {
        this.mSubtitle.renderer.enabled = false;

        // Start is run again so pages unlocked in the save since the last showing are picked up.
        // The callback is kept until CloseCoroutine runs it.
        this.Start();

        this.mvCallback = callback;

        this.StartCoroutine("ShowCoroutine");
    }

    private IEnumerator ShowCoroutine()
    {
        SecondaryCamera.sInstance.FadeOut(this.mFadeOut, null);
        yield return new WaitForSeconds(this.mFadeOut);

        // Paired with the InputManager.Pop in CloseCoroutine, so each showing must end with Close
        // to keep pushes and pops matched.
        InputManager.Push(6);
        Inventory.SetInstanceLockedStatus(false, true);

        for (int i = 0; i < this.mNews.Length; i++)
        {
            this.mNews[i].gameObject.SetActive(false);
        }

        // An out-of-range index, such as -1 when the save string has no '1', falls back to the
        // first page.
        if (this.mvCurrentNewspaper < 0 || this.mvCurrentNewspaper >= this.mNews.Length)
        {
            this.mvCurrentNewspaper = 0;
        }

        this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(true);
        this.mCamera.enabled = true;
        this.UpdateArrows();
        SetSubtitle(this.mvCurrentNewspaper);

        // If casual cursor mode was on, the cursors are restarted with it switched off and the
        // action menu is told so, then the flag is set back. mvWasCasualCursor lets CloseCoroutine
        // restore the action menu state afterwards.
        if (Cursor.IsCasualCursorActive() == true)
        {
            this.mvWasCasualCursor = true;

            Cursor.SetCasualCursorActive(false);
            ActionMenu.SetCasualCursorStatus(false);

            Cursor.StartCursors();

            Cursor.SetCasualCursorActive(true);
        }
        else
        {
            this.mvWasCasualCursor = false;
        }

        // Kept disabled through the fade-in so clicks during the transition are ignored.
        this.enabled = false;

        SecondaryCamera.sInstance.FadeIn(this.mFadeIn, null);
        yield return new WaitForSeconds(this.mFadeIn);

        // Each page shows its phrase only the first time it is read, tracked by a
        // NewspaperRead_<index> game variable. Input then waits until DialogAction calls
        // FinishPhraseCallback. mNewspaperPhrases needs an entry for every page index that can be
        // shown.
        if (GameData.IsSetVariable("NewspaperRead_" + mvCurrentNewspaper) == false)
        {
            GameData.SetVariable("NewspaperRead_" + mvCurrentNewspaper);
            DialogAction.ShowForegroundPhrase(mNewspaperPhrases[this.mvCurrentNewspaper], FinishPhraseCallback);
        }
        else
        {
            this.enabled = true;
        }
    }

    public void FinishPhraseCallback()
    {
        this.enabled = true;
    }

    public void NextNewspaper()
    {
        // Nothing to do on or past the highest unlocked page.
        if (this.mvCurrentNewspaper >= this.mvMaxNewspaper)
        {
            return;
        }

        this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(false);

        // Scans forward to the next registered page; for example, active [T, F, T] starting from
        // page 0 skips page 1 and stops on page 2.
        int lIndex = this.mvCurrentNewspaper + 1;
        while (lIndex < this.mvActiveNewspapers.Length && this.mvActiveNewspapers[lIndex] == false)
        {
            lIndex++;
        }

        // The page-turn sound plays even when the scan finds no page and the current page is
        // restored below.
        this.audio.volume = this.mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
        this.audio.Play();

        // When the scan ends on the last slot without finding an active page, the current page is
        // shown again and the index stays unchanged.
        if (lIndex >= this.mvActiveNewspapers.Length-1 && this.mvActiveNewspapers[lIndex] == false)
        {
            SetSubtitle(this.mvCurrentNewspaper);
            this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(true);
            return;
        }

        this.mvCurrentNewspaper = lIndex;

        SetSubtitle(this.mvCurrentNewspaper);
        this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(true);
        
        this.UpdateArrows();
    }

    /// <summary>
    /// Languages other than English show a translated caption with phrase id index + 1101, so page
    /// 2 uses 1103. English hides the caption.
    /// </summary>
    public void SetSubtitle(int index)
    {
        if (LanguageManager.SGetTextLanguageString() != "en")
        {
            this.mSubtitle.text = MenuInternationalization.GetPhrase(index + 1101);
            this.mSubtitle.Commit();
            this.mSubtitle.renderer.enabled = true;
        }
        else
        {
            this.mSubtitle.renderer.enabled = false;
        }
    }

    public void PreviousNewspaper()
    {
        // Page 0 has no predecessor.
        if (this.mvCurrentNewspaper <= 0)
        {
            return;
        }

        this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(false);

        // Scans back but never tests page 0 inside the loop; the check below decides that case.
        // For example, active [F, T, F, T] from page 3 lands on page 1, while from page 1 with
        // page 0 inactive the viewer stays on page 1.
        int lIndex = this.mvCurrentNewspaper - 1;
        while (lIndex > 0 && this.mvActiveNewspapers[lIndex] == false)
        {
            lIndex--;
        }

        this.audio.volume = this.mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
        this.audio.Play();

        if (lIndex <= 0 && this.mvActiveNewspapers[lIndex] == false)
        {
            SetSubtitle(this.mvCurrentNewspaper);
            this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(true);
            return;
        }

        this.mvCurrentNewspaper = lIndex;
        SetSubtitle(this.mvCurrentNewspaper);
        this.mNews[this.mvCurrentNewspaper].gameObject.SetActive(true);
        
        this.UpdateArrows();
    }

    public void UpdateArrows()
    {
        // Min and max come from every '1' in the save, while the total counts only registered
        // pages. So when the Monday number is 6, both arrows stay hidden.
        if (this.mvTotalActiveNewspapers <= 1)
        {
            SetArrowState(false, false);
        }
        else if (this.mvCurrentNewspaper <= this.mvMinNewspaper)
        {
            SetArrowState(false, true);
        }
        else if (this.mvCurrentNewspaper >= this.mvMaxNewspaper)
        {
            SetArrowState(true, false);
        }
        else
        {
            SetArrowState(true, true);
        }
    }

    public void SetArrowState(bool leftState, bool rightState)
    {
        // The collider is toggled along with the renderer so a hidden arrow cannot be hit by the
        // raycast in Update.
        this.mLeftArrow.renderer.enabled = leftState;
        this.mLeftArrow.collider.enabled = leftState;

        this.mRightArrow.renderer.enabled = rightState;
        this.mRightArrow.collider.enabled = rightState;
    }

    public void Close()
    {
        this.StartCoroutine("CloseCoroutine");
    }

    private IEnumerator CloseCoroutine()
    {
        SecondaryCamera.sInstance.FadeOut(this.mFadeOut, null);
        yield return new WaitForSeconds(this.mFadeOut);

        // Restores casual mode in the cursor and action menu only if ShowCoroutine found it on.
        if (this.mvWasCasualCursor == true)
        {
            Cursor.SetCasualCursorActive(true);
            ActionMenu.SetCasualCursorStatus(true);
            Cursor.StartCursors();
        }

        Inventory.SetInstanceLockedStatus(true, false);
        
        Cursor.GetCursor().RestoreTexture();
        // Pops the input state pushed in ShowCoroutine. The camera and component are switched off
        // before fading back in, so no clicks reach this viewer afterwards.
        InputManager.Pop();
        this.mCamera.enabled = false;
        this.enabled = false;

        SecondaryCamera.sInstance.FadeIn(this.mFadeIn, null);
        yield return new WaitForSeconds(this.mFadeIn);

        if (this.mvCallback != null)
        {
            // The field is cleared before the call, so a callback that opens the newspaper again
            // keeps its new callback, and each callback runs once.
            Callback lCallback = this.mvCallback;
            this.mvCallback = null;
            lCallback();
        }
    }

    /////////////////////
    // Object Gizmo Rend
    /////////////////////

    private void OnDrawGizmosSelected()
    {
        // Scene-view guide drawn while the object is selected; without a camera there is nothing
        // to project.
        if (this.mCamera == null)
        {
            return;
        }

        Vector3 p1;
        Vector3 p2;

        // Draws the two vertical edges of the reading band that Update uses, at the viewport x of
        // mCenterOffset plus or minus mHalfWidth relative to the camera. The y and z values are
        // fixed at 10, and each line spans 2000 units.
        Vector3 lPoint = this.mCamera.ViewportToWorldPoint(mCenterOffset + new Vector3(mHalfWidth, 0.0f, 0.0f)) - this.mCamera.transform.position;
        lPoint.z = lPoint.y = 10.0f;
        p1 = this.mCamera.transform.position + lPoint + new Vector3(0.0f, 1000.0f, 0.0f);
        p2 = this.mCamera.transform.position + lPoint + new Vector3(0.0f, -1000.0f, 0.0f);

        Gizmos.DrawLine(p1, p2);

        lPoint = this.mCamera.ViewportToWorldPoint(mCenterOffset - new Vector3(mHalfWidth, 0.0f, 0.0f)) - this.mCamera.transform.position;
        lPoint.z = lPoint.y = 10.0f;
        p1 = this.mCamera.transform.position + lPoint + new Vector3(0.0f, 1000.0f, 0.0f);
        p2 = this.mCamera.transform.position + lPoint + new Vector3(0.0f, -1000.0f, 0.0f);

        Gizmos.DrawLine(p1, p2);
    }
}
