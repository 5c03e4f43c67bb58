/*
 * Fills two tk2d text meshes from XMLTextReader phrases, picking font and colour by text language,
 * and shows them as a note until the left button is pressed. Awake defers the first fill until
 * GameData exists. ShowNote refills the text, shows all child renderers and starts a coroutine
 * that locks input, waits for the press, hides the note, unlocks and runs the stored callback.
 */
using System.Collections;
using UnityEngine;

public class TextMeshUpdater : MonoBehaviour
{
    public tk2dTextMesh mTextMeshA;
    public tk2dTextMesh mTextMeshB;

    public int mTextID_A;
    public int mTextID_B;

    public tk2dFontData mNormalFont;
    public tk2dFontData mRussianFont;

    private MultiplexedAnimation.Callback mvCallback;

    void Awake()
    {
        StartCoroutine("WaitForInit");
    }
	
    IEnumerator WaitForInit()
    {
        while(GameData.GetInstance() == null)
            yield return null;

        yield return new WaitForSeconds(0.1f);

        UpdateText();
    }

	public void UpdateText() 
    {
        // Only the "ru" code selects the Russian font; mesh B turns white with it and black
        // otherwise.
        if(LanguageManager.SGetTextLanguageString() == "ru")
        {
            mTextMeshA.font = mRussianFont;
            mTextMeshB.font = mRussianFont;
            mTextMeshB.color = Color.white;
        }
        else
        {
            mTextMeshA.font = mNormalFont;
            mTextMeshB.font = mNormalFont;
            mTextMeshB.color = Color.black;
        }

        XMLTextReader.Phrase phraseA = XMLTextReader.GetPhrase(mTextID_A);
        XMLTextReader.Phrase phraseB = XMLTextReader.GetPhrase(mTextID_B);

        // An empty phrase leaves the mesh's current text in place.
        if (phraseA != null && !string.IsNullOrEmpty(phraseA.mText))
        {
            mTextMeshA.text = phraseA.mText;
            mTextMeshA.Commit();
        }

        if(phraseB != null && ! string.IsNullOrEmpty(phraseB.mText))
        {
            mTextMeshB.text = phraseB.mText;
            mTextMeshB.Commit();
        }
	}

    public void ShowNote(MessageInfo.MessageParameters parameters)
    {
        UpdateText();

        mvCallback = parameters.mCallback;

        SetVisibility(true);
        SoundReference.Play("NotaPalomas");

        StartCoroutine("WaitForClick");
    }

    IEnumerator WaitForClick()
    {
        InputManager.Push(InputManager.LOCK_ACTION);
        // The button is not polled during this second, so a press in that time is not counted.
        yield return new WaitForSeconds(1);

        while(!InputManager.IsLeftButtonPressed(InputManager.LOCK_ACTION))
            yield return null;

        SetVisibility(false);
        InputManager.Pop();
        // mvCallback must be non-null; input is already unlocked when it runs.
        mvCallback();
    }

    protected void SetVisibility(bool enable)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for(int i = 0; i < renderers.Length; i++)
            renderers[i].enabled = enable;
    }
}
