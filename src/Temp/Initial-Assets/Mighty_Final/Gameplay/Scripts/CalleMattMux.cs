/*
 * Hosts two cutscene hooks driven by message parameters. AbrirInventario releases its caller at
 * once, then waits at least one frame and until the action lock clears before opening the
 * inventory. MuestraAlbaran hides the player and plays the Randal sprite. A frame event reveals
 * and plays Murray and hides the Murray zone, and when the animation completes everything is
 * restored and the stored callback fires.
 */
using UnityEngine;
using System.Collections;

public class CalleMattMux : MonoBehaviour
{
	public	tk2dAnimatedSprite	mRandalSprite;
	public	tk2dAnimatedSprite	mMurraySprite;
	
	private MultiplexedAnimation.Callback	mvCallback; 
	
	public void AbrirInventario(MessageInfo.MessageParameters parameters)
	{
		// The caller's callback runs immediately, before the delayed inventory opening in
		// DelayedStart.
		parameters.mCallback();
		StartCoroutine("DelayedStart");
	}
	
	private IEnumerator DelayedStart()
	{
		yield return null;
		while(InputManager.IsLocked(InputManager.LOCK_ACTION))
		{
			yield return null;
		}
		
		Inventory.OpenInventory(AbrirInventarioCallback);
	}
	
	public void AbrirInventarioCallback()
	{
	}
	
	public void MuestraAlbaran(MessageInfo.MessageParameters parameters)
	{
		// Kept until RandalComplete, which invokes it once the Randal animation ends.
		mvCallback = parameters.mCallback;
		mRandalSprite.renderer.enabled = true;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalSprite.Play();
		mRandalSprite.animationEventDelegate = RandalEvents;
		mRandalSprite.animationCompleteDelegate = RandalComplete;
	}
	
	public void RandalEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "Murray")
		{
			mMurraySprite.renderer.enabled = true;
			mMurraySprite.Play();
			IZonesManager.SetZoneVisibility("Murray_Convencion_3", false);
		}
	}
	
	public void RandalComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		
		mMurraySprite.renderer.enabled = false;
		
		IZonesManager.SetZoneVisibility("Murray_Convencion_3", true);
		
		mvCallback();
	}
}
