/*
 * Handles scene sequences triggered with MessageInfo.MessageParameters; each one reports
 * completion through the parameters' callback. The ring and urn handlers hide and disable a zone,
 * then call back at once. The coffee sequence is a timed coroutine. The claws and money sequences
 * chain tk2d animation event and completion delegates. Because the callback is kept in one shared
 * field until the sequence ends, starting a second sequence before the first finishes replaces the
 * first one's callback.
 */
using UnityEngine;
using System.Collections;
using CinematicInterface;
using System.Collections.Generic;
public class ConvencionRinconAnimations : MonoBehaviour 
{
	public tk2dAnimatedSprite mCharlieGarrasAnimatedSprite;
	public tk2dAnimatedSprite mVendasAnimatedSprite;

	public InteractiveZone mCharlieNPC;
	public InteractiveZone mCharlieGarrasNPC;

	/// <summary>
	/// Set when a sequence starts and invoked when it ends.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public string mCronoletrinaSound = "AbrirCronoletrina";
	public string mDarCafeSound = "Coger";
	public string mPuertaCierra = string.Empty;
	public string mSorbos = string.Empty;
	public string mCisterna = string.Empty;

	public string mCharlieSacaGarrasAnimationName = string.Empty;
	public string mCharlieGuardaGarrasAnimationName = string.Empty;
	public string mVendasAnimationName = string.Empty;

	public tk2dAnimatedSprite mRandalShowsMoneyAnimatedSprite;
	public string mRandalShowsMoneyAnimationName = string.Empty;
	
	#region Vanishing Objects
	/// <summary>
	/// The zone is both hidden and disabled before the caller is told to continue.
	/// </summary>
	public void RunRemoveCursedRing(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneVisibility("AnilloMaldito_3", false);
		IZonesManager.SetZoneStatus("AnilloMaldito_3", false);
		parameters.mCallback();
	}

	public void RunRemoveCursedRingUrn(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneVisibility("Urna_3", false);
		IZonesManager.SetZoneStatus("Urna_3", false);
		parameters.mCallback();
	}
	#endregion
	#region Cronoletrina
	
	public void DarCafeMel(MessageInfo.MessageParameters parameters){
		mvCallback = parameters.mCallback;
		StartCoroutine("DarCafeCoroutine");
	}
	
	/// <summary>
	/// Timeline: the player puppet is switched off at 0.2 s, the door is hidden at 1.2 s, sips play
	/// at 2.2 s, the flush plays and the puppet returns at 7.2 s, and the callback runs at 8.2 s.
	/// </summary>
	IEnumerator DarCafeCoroutine() {
		IZonesManager.SetZoneVisibility("PuertaCronoLetrina_3", true);
		
		SoundReference.Play(mCronoletrinaSound);
		yield return new WaitForSeconds(0.2f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);
		SoundReference.Play(mDarCafeSound);
		yield return new WaitForSeconds(1f);
		
		IZonesManager.SetZoneVisibility("PuertaCronoLetrina_3", false);
		SoundReference.Play(mPuertaCierra);
		yield return new WaitForSeconds(1f);
		
		SoundReference.Play(mSorbos);
		yield return new WaitForSeconds(5f);
		
		SoundReference.Play(mCisterna);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		yield return new WaitForSeconds(1f);
		
		mvCallback();
		// Cleared after use, unlike the animation sequences, which leave the field set.
		mvCallback = null;
	}
	
	#endregion
	#region Charlie's Claws

	/// <summary>
	/// Swaps the plain Charlie zone for the claws sprite. A "vendas" frame event starts the
	/// bandages animation, and the callback runs when the bandages finish, not when the claws
	/// animation ends.
	/// </summary>
	public void RunCharlieShowsClaws(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mCharlieNPC.SetStatus(false);
		mCharlieNPC.SetVisibility(false);
		
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = CharlieShowsClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.animationEventDelegate = CharlieShowsClawsAnimationEventCallback;
		mCharlieGarrasAnimatedSprite.renderer.enabled = true;
		mCharlieGarrasAnimatedSprite.Play(mCharlieSacaGarrasAnimationName);
		SoundReference.Play("GemidoGarras");
	}

	public void CharlieShowsClawsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The event name must match exactly; any other frame event is ignored.
		if(frame.eventInfo.Equals("vendas"))
		{
			BandagesAnimation();
			SoundReference.Play("GarrasSalir");
			SoundReference.Play("Escayola");
		}
	}
	
	public void CharlieShowsClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing both delegates keeps later plays of this shared sprite, such as storing the
		// claws, from rerunning this sequence's handlers.
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
		mCharlieGarrasAnimatedSprite.animationEventDelegate = null;
		mCharlieGarrasAnimatedSprite.renderer.enabled = false;
		
		mCharlieGarrasNPC.SetStatus(true);
		mCharlieGarrasNPC.SetVisibility(true);			
	}
	
	public void BandagesAnimation()
	{
		mVendasAnimatedSprite.animationCompleteDelegate = BandagesAnimationEndCallback;
		mVendasAnimatedSprite.renderer.enabled = true;
		mVendasAnimatedSprite.Play(mVendasAnimationName);
	}
	
	public void BandagesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVendasAnimatedSprite.animationCompleteDelegate = null;
		mVendasAnimatedSprite.renderer.enabled = false;
		
		// Completion of the whole claws-out sequence.
		mvCallback();
	}

	/// <summary>
	/// Reverses the claws-out swap. No event delegate is set, and the callback runs when the
	/// animation completes.
	/// </summary>
	public void RunCharlieStoresClaws(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mCharlieGarrasNPC.SetStatus(false);
		mCharlieGarrasNPC.SetVisibility(false);
		
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = CharlieStoresClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.renderer.enabled = true;
		mCharlieGarrasAnimatedSprite.Play(mCharlieGuardaGarrasAnimationName);
		SoundReference.Play("GarrasEntrar");
	}
	
	public void CharlieStoresClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
		mCharlieGarrasAnimatedSprite.renderer.enabled = false;
		
		mCharlieNPC.SetStatus(true);
		mCharlieNPC.SetVisibility(true);
		mvCallback();
	}
	#endregion
	#region RandalShowsMoney

	public void RunRandalShowsMoney(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		// The player is hidden while the sprite plays in their place, and shown again in the
		// completion handler.
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRandalShowsMoneyAnimatedSprite.animationEventDelegate = RandalShowsMoneyAnimationEventCallback;
		mRandalShowsMoneyAnimatedSprite.animationCompleteDelegate = RandalShowsMoneyAnimationEndCallback;
		mRandalShowsMoneyAnimatedSprite.renderer.enabled = true;
		mRandalShowsMoneyAnimatedSprite.Play(mRandalShowsMoneyAnimationName);
	}

	public void RandalShowsMoneyAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// All three money frame events play the same sound.
		if(frame.eventInfo.Equals("billetes1"))
		{
			SoundReference.Play("Billetes");
		}
		else if(frame.eventInfo.Equals("billetes2"))
		{
			SoundReference.Play("Billetes");
		}
		else if(frame.eventInfo.Equals("billetes3"))
		{
			SoundReference.Play("Billetes");
		}
	}

	public void RandalShowsMoneyAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalShowsMoneyAnimatedSprite.animationCompleteDelegate = null;
		mRandalShowsMoneyAnimatedSprite.renderer.enabled = false;

		CharacterController2D.GetCharacter().SetRendererStatus(true);
		// The completion handler continues in a coroutine so that the next step can be spread
		// across frames.
		StartCoroutine("RotateRandal");
	}

	IEnumerator RotateRandal() {
		// The talk direction is set first. The puppet is switched back on, and the callback run,
		// only after one frame has passed.
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		yield return null;
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);

		mvCallback();
	}
	#endregion
}
