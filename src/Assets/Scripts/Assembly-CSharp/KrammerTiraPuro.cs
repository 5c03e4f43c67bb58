/*
 * Swaps a character's body object for a separate cinematic sprite while a named clip plays, then
 * swaps them back when that clip completes. PlayAnimationClass hides the body and shows the
 * sprite, and ThrowEndCallback undoes both through the completion delegate. The callback passed in
 * is neither stored nor invoked.
 */
using UnityEngine;

public class KrammerTiraPuro : AnimationClass
{
	//----------------------------------------------
	// PUBLIC MEMBERS
	//----------------------------------------------
	public tk2dAnimatedSprite mCinematicSprite = null;
	public string mAnimationName;
	public GameObject mBodyObject = null;
	//----------------------------------------------
	// INITIALIZATION
	//----------------------------------------------
	public void CinematicAnimationClassStartup()
	{

	}
	//----------------------------------------------
	// EXECUTION
	//----------------------------------------------
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null) 
	{
		this.mBodyObject.SetActive (false);
		this.mCinematicSprite.gameObject.SetActive (true);
		// Set before Play so that completion of this clip reaches ThrowEndCallback.
		this.mCinematicSprite.animationCompleteDelegate = ThrowEndCallback;
		this.mCinematicSprite.Play (this.mAnimationName);
	}

	//----------------------------------------------
	// ANIMATION CALLBACK
	//----------------------------------------------
	public void ThrowEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared first so a later clip on the same sprite does not repeat this restore.
		this.mCinematicSprite.animationCompleteDelegate = null;
		this.mBodyObject.SetActive (true);
		this.mCinematicSprite.gameObject.SetActive (false);
	}
}
