/*
 * Maps integer codes to scene object names and to audio clip resource paths, using paired arrays:
 * the name at index i of a names array belongs to the code at index i of its references array.
 * Lookups scan the references linearly and resolve the name at runtime with GameObject.Find or
 * Resources.Load. The Add methods reuse the code of a name that is already registered; otherwise
 * they append the name with the next free code. A static instance, set in Awake or found on
 * demand, gives global access.
 */
using UnityEngine;
using System;

[Serializable]
public class ReferenceKeeper : MonoBehaviour
{
    #region Singleton
    public static ReferenceKeeper sInstance = null;

    /// <summary>
    /// Returns the cached instance, or searches the scene for one on first use. If none exists, it
    /// logs a message and returns null.
    /// </summary>
    public static ReferenceKeeper GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = FindObjectOfType(typeof(ReferenceKeeper)) as ReferenceKeeper;
        }

        if (sInstance == null)
        {
            Debug.Log("No reference keeper found.");
        }

        return sInstance;
    }

    /// <summary>
    /// Awake overwrites any instance stored earlier, so GetInstance returns the last
    /// ReferenceKeeper to wake.
    /// </summary>
    private void Awake()
    {
        // Set singleton
        sInstance = this;


    }

    #endregion

    /// <summary>
    /// Codes for scene objects; mSceneElements holds the GameObject name at the same index.
    /// </summary>
    public int[] mSceneReferences;
    public string[] mSceneElements;

    /// <summary>
    /// Codes for audio clips; mClips holds the Resources path at the same index.
    /// </summary>
    public int[] mClipReferences;
    public string[] mClips;

    public AudioClip GetAudioClip(int code)
    {
        if ((mClipReferences == null) || (mClips == null))
            return null;

        for (int i = 0; i < mClipReferences.Length; ++i)
        {
            // The first match wins, and its clip is loaded from Resources on every call. The
            // result is null when no code matches or the path doesn't load as an AudioClip.
            if (mClipReferences[i] == code)
            {
                return Resources.Load(mClips[i]) as AudioClip;
            }
        }

        return null;
    }

    public GameObject GetSceneElement(int code)
    {
        // Negative codes never match. The object is found by name on each call, so GameObject.Find
        // gives null when it isn't an active object in the scene.
        if ((mSceneElements == null) || (mSceneReferences == null) || (code < 0))
            return null;

        for (int i = 0; i < mSceneReferences.Length; ++i)
        {
            if (mSceneReferences[i] == code)
            {
                return GameObject.Find(mSceneElements[i]);
            }
        }

        return null;
    }

    /// <summary>
    /// Adds the audio clip.
    /// </summary>
    /// <returns>The reference of the audio clip.</returns>
    /// <param name="clip">Audio Clip.</param>
    public int AddAudioClip(string clip)
    {
        // A null clip name is not stored and yields -1.
        if (clip == null)
            return -1;

        // Empty? Just add
        if (mClips == null || mClips.Length == 0)
        {
            // The first entry always gets code 0.
            mClips = new string[1];
            mClips[0] = clip;

            mClipReferences = new int[1];
            mClipReferences[0] = 0;

            return 0;
        }

        // Check it's not already present
        int ret = IsPresentAudioClip(clip);
        // A name that is already registered returns its existing code, so adding it again creates
        // no duplicate.
        if (ret > -1)
        {
            return ret;
        }

        // Increase
        IncreaseAudioClipArray();
        mClips[mClips.Length - 1] = clip;
        // The new code is one above the highest code in use; e.g. codes {0, 1, 4} give 5.
        mClipReferences[mClips.Length - 1] = GetNextID(mClipReferences);

        return mClipReferences[mClips.Length - 1];
    }

    /// <summary>
    /// Adds the game object.
    /// </summary>
    /// <returns>The reference of the game object.</returns>
    /// <param name="gObject">Game Object.</param>
    public int AddGameObject(string gObject)
    {

        // Empty? Just add
        if (mSceneElements == null || mSceneElements.Length == 0)
        {
            mSceneElements = new string[1];
            mSceneElements[0] = gObject;

            mSceneReferences = new int[1];
            mSceneReferences[0] = 0;

            return 0;
        }

        // Check it's not already present
        int ret = IsPresentSceneElement(gObject);
        if (ret > -1)
        {
            return ret;
        }

        // Increase
        IncreaseSceneElementArray();
        // Fills the last slot, which the grow step left empty, and gives it the next free code.
        mSceneElements[mSceneElements.Length - 1] = gObject;
        mSceneReferences[mSceneElements.Length - 1] = GetNextID(mSceneReferences);

        return mSceneReferences[mSceneElements.Length - 1];
    }

    /// <summary>
    /// Returns the code stored for the name, not its array index, or -1 when the name is absent.
    /// </summary>
    private int IsPresentAudioClip(string clip)
    {
        for (int i = 0; i < mClips.Length; ++i)
        {
            if (mClips[i] == clip)
            {
                return mClipReferences[i];
            }
        }

        return -1;
    }

    /// <summary>
    /// Replaces both arrays with longer copies; the new trailing slots are left empty for the
    /// caller to fill.
    /// </summary>
    private void IncreaseAudioClipArray()
    {
        string[] _oldClip = mClips;
        int[] _oldClipBindings = mClipReferences;

        mClips = new string[mClips.Length + 1];
        mClipReferences = new int[mClips.Length + 1];

        for (int i = 0; i < _oldClip.Length; ++i)
        {
            mClips[i] = _oldClip[i];
            mClipReferences[i] = _oldClipBindings[i];
        }
    }

    private int IsPresentSceneElement(string go)
    {
        for (int i = 0; i < mSceneElements.Length; ++i)
        {
            if (mSceneElements[i] == go)
            {
                return mSceneReferences[i];
            }
        }

        return -1;
    }

    private void IncreaseSceneElementArray()
    {
        string[] _oldGameObject = mSceneElements;
        int[] _oldRefGameObject = mSceneReferences;

        mSceneElements = new string[mSceneElements.Length + 1];
        mSceneReferences = new int[mSceneElements.Length + 1];

        for (int i = 0; i < _oldGameObject.Length; ++i)
        {
            mSceneElements[i] = _oldGameObject[i];
            mSceneReferences[i] = _oldRefGameObject[i];
        }
    }

    /// <summary>
    /// Starting max at -1 makes an empty array yield 0. Otherwise the result is the highest code
    /// plus one, e.g. {2, 0} gives 3.
    /// </summary>
    private static int GetNextID(int[] references)
    {
        int max = -1;

        for (int i = 0; i < references.Length; ++i)
        {
            if (references[i] > max)
            {
                max = references[i];
            }
        }

        return max + 1;
    }
}
