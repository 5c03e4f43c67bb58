/*
 * Fades the secondary camera out, fades a localized text in, holds it, fades it out, fades the
 * camera back in, then calls the stored callback.
 */
using System.Collections;
using UnityEngine;

public class ComicsCinematics2 : MonoBehaviour
{
	public tk2dTextMesh mTextMesh;
	
	public Material mTextMaterial;
	
	public int mTextID = 2269841;
	
	public float mTextDuration = 3F;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	public void Cortinilla40(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		SecondaryCamera.sInstance.FadeOut(0.5F, null);
		StartCoroutine("Cortinilla40Coroutine");
	}
	
	private IEnumerator Cortinilla40Coroutine()
	{
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(mTextID);
		mTextMesh.text = phrase.mText;
		mTextMesh.Commit();
		yield return new WaitForSeconds(0.5F);
		Color c = mTextMaterial.color;
		c.a = 0F;
		float startTime = Time.time;
		// Alpha changes by 2/3 per second, so each fade lasts 1.5 s; for example, 0.75 s into the
		// fade-in the alpha is 0.5.
		float speed = 0.6666667F;
		mTextMesh.renderer.enabled = true;
		while (c.a < 1F)
		{
			c.a = speed * (Time.time - startTime);
			// This writes to the material itself, so every renderer using mTextMaterial fades with
			// it.
			mTextMaterial.color = c;
			yield return null;
		}
		// Clamped because the last frame can overshoot 1.
		c.a = 1F;
		mTextMaterial.color = c;
		yield return new WaitForSeconds(mTextDuration);
		startTime = Time.time;
		while (c.a > 0F)
		{
			c.a = 1F - speed * (Time.time - startTime);
			mTextMaterial.color = c;
			yield return null;
		}
		c.a = 0F;
		mTextMaterial.color = c;
		mTextMesh.renderer.enabled = false;
		yield return new WaitForSeconds(0.2F);
		SecondaryCamera.sInstance.FadeIn(0.49F, null);
		// Waits for the 0.49 s fade-in to finish before calling back.
		yield return new WaitForSeconds(0.5F);
		mvCallback();
		mvCallback = null;
	}
}
