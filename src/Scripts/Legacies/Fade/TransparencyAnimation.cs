/*
 * Fades a material's alpha linearly from mStartAlpha to mEndAlpha over mTime seconds in a
 * coroutine, then sets the end value exactly.
 */
using System.Collections;
using UnityEngine;

public class TransparencyAnimation : MonoBehaviour
{
	public float mStartAlpha;
	public float mEndAlpha = 1.0f;
	public float mTime = 1.0f;
	public Material mMaterial;

	public void AnimateTransparency()
	{
		StartCoroutine( "AnimateTransparencyCoroutine" );
	}

	IEnumerator AnimateTransparencyCoroutine()
	{
	    Color   tmpColor    = mMaterial.color;
	    tmpColor.a      = mStartAlpha;

	    float   startTime   = Time.time;
	    float   speed       = ( mEndAlpha - mStartAlpha ) / mTime;
	    bool    startSign   = mEndAlpha > mStartAlpha;

	    // Runs while the alpha is still on the start side of the end value, which works for fading
	    // in or out; start 0, end 1 and time 2 give speed 0.5, so after 1 second the alpha is 0.5.
	    while( ( mEndAlpha > tmpColor.a ) == startSign )
	    {
	        tmpColor.a  = mStartAlpha + speed * ( Time.time - startTime );
	        mMaterial.color = tmpColor;
	        yield return null;
		}

		tmpColor.a  = mEndAlpha;
		mMaterial.color = tmpColor;
	}
}
