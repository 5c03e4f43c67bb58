/*
 * Shows a book overlay through its own camera, created once from a Resources prefab and reused as
 * a static instance. Open loads the prefab if needed, then _Open sets the screen fade, shows the
 * objects already picked up, locks input and fades in. On the first reading a phrase is shown
 * before LateUpdate is enabled. Clicking in the left or right border then starts a fade out,
 * cursor restore and fade back into the scene, after which input is unlocked and the callback runs
 * once.
 */
using UnityEngine;
using System.Collections;

public class ExplosivesBook:MonoBehaviour
{
    /// <summary>
    /// This is a fraction of the viewport width on each side; 0.3 means x &lt; 0.3 or x &gt; 0.7
    /// counts as the exit area.
    /// </summary>
    public float mExitBorder = 0.3f;
    public Transform[] mObjectTransforms;
    public TheaterLabel[] mLabels;

    static public string kPath = "explosives_book";

    /// <summary>
    /// Paired by index with mObjectTransforms; each entry is shown when the GameData variable
    /// formed from the number and "_Picked" is set.
    /// </summary>
    static public int[] kObjectsList = new int[]
    {
        561,
        553,
        543,
        573,
        738,
    };

    static protected ExplosivesBook sInstance = null;

    protected bool mvWasCasualCursor = false;
    protected MultiplexedAnimation.Callback mvCallback = null;

    static public void Open(MultiplexedAnimation.Callback callback)
    {
        if (sInstance == null)
        {
            // If the prefab cannot be instantiated, the method returns and the callback is not
            // called.
            Transform t = (Transform)Instantiate(Resources.Load(kPath, typeof(Transform)));

            if (t == null)
            {
                return;
            }

            sInstance = t.GetComponent<ExplosivesBook>();
        }

        sInstance._Open(callback);
    }

    static public void Close()
    {
        if (sInstance == null)
        {
            return;
        }

        sInstance._Close();
    }

    void Awake()
    {
        // Stays disabled so LateUpdate does not react to clicks until PhraseDelegate enables it.
        enabled = false;
    }
    
    protected void _Open(MultiplexedAnimation.Callback callback)
    {
        SecondaryCamera.sInstance.SetFadeValue(1f);

        // The casual cursor is switched off and on around StartCursors, and the flag records it
        // for EndFadeOut.
        if (Cursor.IsCasualCursorActive())
        {
            mvWasCasualCursor = true;
            Cursor.SetCasualCursorActive(false);
            ActionMenu.SetCasualCursorStatus(false);
            Cursor.StartCursors();
            Cursor.SetCasualCursorActive(true);
        }
        else
        {
            mvWasCasualCursor = false;
        }


        // The loop stops at the shorter of the two arrays.
        for(int i=0; i < mObjectTransforms.Length &&
                        i < kObjectsList.Length; ++i)
        {
            if (GameData.IsSetVariable(kObjectsList[i] + "_Picked"))
            {
                mObjectTransforms[i].renderer.enabled = true;
            }
        }

        Inventory.SetInstanceStatus(false);

        mvCallback = callback;

        camera.enabled = true;

        // Paired with the InputManager.Pop in EndFadeInScene, so each open must be followed by a
        // close.
        InputManager.Push(InputManager.LOCK_OPEN_INVENTORY);
        
        for (int i = 0; i < mLabels.Length; ++i)
        {
            mLabels[i].UpdateText();
        }

        SecondaryCamera.sInstance.FadeIn(1.2f, EndFadeIn);
    }
    
    public void EndFadeIn()
    {
        // The variable is set in PhraseDelegate, so the phrase appears after a 0.5 s delay only on
        // the first reading.
        if (!GameData.IsSetVariable("LibroExplosivosLeido_6"))
        {
            StartCoroutine("PhraseDelay");
        }
        else
        {
            PhraseDelegate();
        }
    }

    private IEnumerator PhraseDelay()
    {
        yield return new WaitForSeconds(0.5f);
        DialogAction.ShowForegroundPhrase(64111146, PhraseDelegate, false);
    }

    private void PhraseDelegate()
    {
        enabled = true;
        GameData.SetVariable("LibroExplosivosLeido_6");
    }

    void LateUpdate()
    {
        Vector3 mousePosition = InputManager.GetMousePosition3();
        Vector3 viewportMousePosition = camera.ScreenToViewportPoint(mousePosition);

        // The door cursor points at 0 degrees in the left border and at 180 in the right one; in
        // the middle the cursor is left as it is.
        if (viewportMousePosition.x < mExitBorder)
        {
            Cursor.SetDoorTexture( 0.0f );
        }
        else if (viewportMousePosition.x > 1f - mExitBorder)
        {
            Cursor.SetDoorTexture( 180.0f );
        }
        
        if (InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY))
        {
            if (viewportMousePosition.x < mExitBorder || viewportMousePosition.x > 1f - mExitBorder)
            {
                _Close();
            }
        }
    }

    protected void _Close()
    {
        // Disabling first stops LateUpdate from calling _Close again during the fade.
        enabled = false;
        SecondaryCamera.sInstance.FadeOut(0.5f, EndFadeOut);
    }

    public void EndFadeOut()
    {
        if (mvWasCasualCursor == true)
        {
            Cursor.SetCasualCursorActive(true);
            ActionMenu.SetCasualCursorStatus(true);
            Cursor.StartCursors();
        }

        // The overlay camera is switched off while the screen is dark, before fading back into the
        // scene.
        camera.enabled = false;
        SecondaryCamera.sInstance.FadeIn(0.5f, EndFadeInScene);
    }

    public void EndFadeInScene()
    {
        InputManager.Pop();

        Inventory.SetInstanceStatus(true);

        if (mvCallback == null)
        {
            return;
        }

        // The callback is cleared after it runs, so it fires only once per opening.
        mvCallback();
        mvCallback = null;
    }
}
