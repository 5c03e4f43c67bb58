/*
 * Swaps the player character for a looking-up animation, then lingers 2 s after it ends before
 * restoring the character and calling back.
 */
using UnityEngine;
using System.Collections;

public class RandalLooksUp : MonoBehaviour
{	
	#region data members
	public tk2dAnimatedSprite mRandalLooksUpAnimatedSprite = null;
	public GameObject mRandalLooksUpGameObject = null;
	private MultiplexedAnimation.Callback mvCallback = null;
	#endregion
	
	#region methods
	public void RunRandalLooksUp(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalLooksUpGameObject.SetActive(true);
		mRandalLooksUpAnimatedSprite.animationCompleteDelegate = RandalLooksUpAnimationEndCallback;
		// On completion the delegate starts WaitToSwitch, which keeps the final frame on screen
		// for the pause.
		mRandalLooksUpAnimatedSprite.Play();
	}

	private void RandalLooksUpAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("WaitToSwitch");
	}
	
	private IEnumerator WaitToSwitch()
	{
		yield return new WaitForSeconds(2.0f);	
		mRandalLooksUpAnimatedSprite.animationCompleteDelegate = null;
		mRandalLooksUpGameObject.SetActive(false);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		// The callback is taken from the parameters passed to RunRandalLooksUp.
		mvCallback();
	}
	#endregion methods
}
