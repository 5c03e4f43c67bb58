/*
 * Plays the conversation animations with Carl as message actions, each storing its action's
 * callback in mvCallback and calling it when done. Giving the bubble gum runs two chains side by
 * side. In one, Carl's clip plays on the shared sprite. In the other, Randal picks up the gum and
 * walks away. Each chain sets its own flag, and whichever finishes second calls back. Bringing out
 * and storing the notebook form a pair: the first swaps Carl's NPC zone for the feet zone and
 * leaves the sprite shown, and the second plays on that sprite and restores the NPC. The writing
 * start and stop actions call back at once.
 */
using System;
using UnityEngine;

public class CarlConversationAnimations : MonoBehaviour
{
	public tk2dAnimatedSprite mCarlConversationsAnimatedSprite;

	public InteractiveZone mCarlNPC;

	public InteractiveZone mCarlFeetConversationAnimation;

	public Vector3 mRandalNearCarlDestination;

	public Vector3 mRandalFarCarlDestination;

	public string mCarlShowsNotebookAnimationName = string.Empty;

	public string mCarlStoresNotebookAnimationName = string.Empty;

	public string mCarlWritesOnHisNotebookAnimationName = string.Empty;

	public string mCarlGivesRandalBubbleGumAnimationName = string.Empty;

	/// <summary>
	/// Set when Carl's bubble-gum clip has ended.
	/// </summary>
	private bool mvAnimacion1Terminada;

	/// <summary>
	/// Set when Randal reaches mRandalFarCarlDestination after the pickup.
	/// </summary>
	private bool mvAnimacion2Terminada;

	private MultiplexedAnimation.Callback mvCallback;

	public void RunCarlGivesBubbleGumToRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		// The rest of the action starts from the arrival callback at mRandalNearCarlDestination.
		CharacterController2D.GetCharacter().ForceDestination(mRandalNearCarlDestination, false, true, new Controller2D.ReachDestinationCallback(CarlGivesBubbleGumToRandal));
	}

	/// <summary>
	/// The canceled argument is not read, so the action goes on after the walk either way.
	/// </summary>
	public void CarlGivesBubbleGumToRandal(bool canceled)
	{
		mCarlNPC.SetStatus(false);
		mCarlNPC.SetVisibility(false);
		mCarlFeetConversationAnimation.SetStatus(true);
		mCarlFeetConversationAnimation.SetVisibility(true);
		mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlGivesBubbleGumToRandalAnimationEndCallback);
		mCarlConversationsAnimatedSprite.renderer.enabled = true;
		// The pickup starts before Carl's clip plays, so both chains run together and report
		// through separate flags.
		RandalPicksUpBubbleGum();
		mCarlConversationsAnimatedSprite.Play(mCarlGivesRandalBubbleGumAnimationName);
	}

	public void CarlGivesBubbleGumToRandalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;
		mCarlConversationsAnimatedSprite.renderer.enabled = false;
		mCarlFeetConversationAnimation.SetStatus(false);
		mCarlFeetConversationAnimation.SetVisibility(false);
		mCarlNPC.SetStatus(true);
		mCarlNPC.SetVisibility(true);
		mvAnimacion1Terminada = true;
		// Whichever chain ends second calls mvCallback. The same check in
		// RandalReachesDestinationsAfterPickUpCallback covers the other order.
		if (mvAnimacion1Terminada && mvAnimacion2Terminada)
		{
			mvCallback();
		}
	}

	public void RandalPicksUpBubbleGum()
	{
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, new Controller2D.PickupCallback(RandalPicksUpBubbleGumCallback), null);
	}

	public void RandalPicksUpBubbleGumCallback()
	{
		SoundReference.Play("Coger");
		// Reaching this far point ends Randal's chain.
		CharacterController2D.GetCharacter().ForceDestination(mRandalFarCarlDestination, false, true, new Controller2D.ReachDestinationCallback(RandalReachesDestinationsAfterPickUpCallback));
	}

	public void RandalReachesDestinationsAfterPickUpCallback(bool canceled)
	{
		// Undoes the FastPuppetSwitch(false) made in RunCarlGivesBubbleGumToRandal.
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		mvAnimacion2Terminada = true;
		if (mvAnimacion1Terminada && mvAnimacion2Terminada)
		{
			mvCallback();
		}
	}

	public void RunCarlBringsOutHisNotebook(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mCarlNPC.SetStatus(false);
		mCarlNPC.SetVisibility(false);
		mCarlFeetConversationAnimation.SetStatus(true);
		mCarlFeetConversationAnimation.SetVisibility(true);
		mCarlConversationsAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CarlBringsOutHisNotebookAnimationEventCallback);
		mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlBringsOutHisNotebookAnimationEndCallback);
		// The NPC zone stays hidden and the sprite stays shown after this clip.
		// RunCarlStoresHisNotebook is what brings the NPC back.
		mCarlConversationsAnimatedSprite.renderer.enabled = true;
		mCarlConversationsAnimatedSprite.Play(mCarlShowsNotebookAnimationName);
	}

	public void CarlBringsOutHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("sacaLibreta"))
		{
			SoundReference.Play("SacarLibretaCarl");
		}
	}

	public void CarlBringsOutHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;
		mvCallback();
	}

	public void RunCarlStoresHisNotebook(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Reuses the sprite and feet zone left on by RunCarlBringsOutHisNotebook, and hides them
		// only when this clip ends.
		mCarlConversationsAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CarlStoresHisNotebookAnimationEventCallback);
		mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlStoresHisNotebookAnimationEndCallback);
		mCarlConversationsAnimatedSprite.renderer.enabled = true;
		mCarlConversationsAnimatedSprite.Play(mCarlStoresNotebookAnimationName);
	}

	public void CarlStoresHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("guardaLibreta"))
		{
			SoundReference.Play("GuardarLibretaCarl");
		}
	}

	public void CarlStoresHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCarlConversationsAnimatedSprite.renderer.enabled = false;
		mCarlFeetConversationAnimation.SetStatus(false);
		mCarlFeetConversationAnimation.SetVisibility(false);
		mCarlNPC.SetStatus(true);
		mCarlNPC.SetVisibility(true);
		mvCallback();
	}

	public void RunStartCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Calls back right away: the writing clip and the "EscribirCarl" sound keep going until
		// RunStopCarlWritingOnHisNotebook stops both.
		mCarlConversationsAnimatedSprite.renderer.enabled = true;
		mCarlConversationsAnimatedSprite.Play(mCarlWritesOnHisNotebookAnimationName);
		SoundReference.Play("EscribirCarl");
		mvCallback();
	}

	public void RunStopCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Stops the clip and the sound, but leaves the sprite's renderer enabled.
		mCarlConversationsAnimatedSprite.Stop();
		SoundReference.Stop("EscribirCarl");
		mvCallback();
	}
}
