/*
 * Shows a localized phrase, looked up by id through XMLTextReader, on a tk2dTextMesh, and hides it
 * again. Static Show and Hide forward to the single registered instance, or log and do nothing
 * when there is none. Each change either happens at once or is animated by a coroutine that steps
 * the text alpha every frame.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BlackScreenText : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last component to wake is the one the static calls reach.
    /// </summary>
    protected static BlackScreenText sInstance = null;

    public static void Show(int id, float fadeTime)
    {
        if (sInstance == null)
        {
            Debug.Log("Error. No instance.");
            return;
        }
        sInstance._Show(id, fadeTime);
    }

    public static void Hide(float fadeTime)
    {
        if (sInstance == null)
        {
            Debug.Log("Error. No instance.");
            return;
        }
        sInstance._Hide(fadeTime);
    }

    private void Awake()
    {
        // The text stays invisible until _Show turns the renderer on.
        renderer.enabled = false;
        mvTextMesh = GetComponent<tk2dTextMesh>();

        sInstance = this;
    }

    protected void _Show(int id, float fadeTime)
    {
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(id);

        renderer.enabled = true;
        mvTextMesh.text = phrase.mText;

        // A zero or negative time shows the text at full opacity at once, so FadeIn never divides
        // by a non-positive time.
        if (fadeTime <= 0)
        {
            mvTextMesh.color = Color.white;
            mvTextMesh.Commit();
        }
        else
        {
            StartCoroutine("FadeIn", fadeTime);
        }
    }


    System.Collections.IEnumerator FadeIn(float fadeTime)
    {
        Color c = mvTextMesh.color;
        c.a = 0;
        mvTextMesh.color = c;
        mvTextMesh.Commit();
        
        // Alpha was just set to 0, so speed is 1/fadeTime. For example, fadeTime 2 adds 0.5 alpha
        // per second, about 0.0083 per frame at 60 fps.
        float speed = (1-c.a) / fadeTime;

        while (c.a < 1)
        {
            c.a+=Time.deltaTime*speed;

            mvTextMesh.color = c;
            mvTextMesh.Commit();

            yield return null;
        }

        // The last step can overshoot past 1, so alpha is pinned to exactly 1.
        c.a = 1;
        mvTextMesh.color = c;
        mvTextMesh.Commit();
    }

    protected void _Hide(float fadeTime)
    {
        if (fadeTime <= 0)
        {
            Color c = mvTextMesh.color;
            c.a = 0;
            mvTextMesh.color = c;
            mvTextMesh.Commit();

            renderer.enabled = false;
        }
        else
        {
            StartCoroutine("FadeOut", fadeTime);
        }
    }

    System.Collections.IEnumerator FadeOut(float fadeTime)
    {
        Color c = mvTextMesh.color;
        c.a = 1;
        mvTextMesh.color = c;
        mvTextMesh.Commit();
        
        // Alpha starts at 1, so speed is -1/fadeTime and alpha reaches 0 after fadeTime seconds.
        float speed = (0-c.a) / fadeTime;

        while (c.a > 0)
        {
            c.a+=Time.deltaTime*speed;
            
            mvTextMesh.color = c;
            mvTextMesh.Commit();
            
            yield return null;
        }

        // The last step can go below 0, so alpha is pinned to exactly 0.
        c.a = 0;
        mvTextMesh.color = c;
        mvTextMesh.Commit();
    }

    tk2dTextMesh mvTextMesh;
}
