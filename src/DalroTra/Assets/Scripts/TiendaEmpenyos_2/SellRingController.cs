/*
 * Starts the main camera, then clears the fade, plays the keyed animation with a slide sound, and
 * changes level to casaEmpenyos when the animation calls back.
 */
using UnityEngine;
using System.Collections;

public class SellRingController : MonoBehaviour
{	
	public KeyableController mKeyableControl;
	public AudioClip mDeslizarClip;
	public float mStartWaitTime = 0.6f;
	public int mGetInventoryObject = 166;

	// Use this for initialization
	void Start ()
	{
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		camera.GetComponent<Camera2D>().Startup(null, false);
		StartCoroutine("DelayedStart");
	}
	
	IEnumerator DelayedStart()
	{
		yield return null;
		SecondaryCamera.sInstance.SetFadeValue(0);
		// The fade is cleared one frame in, and the animation waits mStartWaitTime seconds after
		// that.
		yield return new WaitForSeconds(mStartWaitTime);
		mKeyableControl.Play(Callback);
		// The slide sound starts 0.3 seconds after the animation, and its volume is scaled by the
		// FX setting first.
		yield return new WaitForSeconds(0.3f);
		mKeyableControl.audio.volume *= SoundReference.GetVolume(SoundReference.SourceType.FX);
		mKeyableControl.audio.PlayOneShot(mDeslizarClip);
	}
	
	public void Callback()
	{
		GameData.ChangeLevel("casaEmpenyos", false, null, 0, Vector2.zero);
	}
}
