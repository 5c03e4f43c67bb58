/*
 * Plays a two-part magic trick cutscene in which Randal's and Murray's sprites start each other's
 * clips from frame events. RunRandalDoesMagicTrick hides the player and plays Randal's trick. Its
 * 'murrayMetePata' frame starts Murray's paw clip alongside, and the end of Randal's clip restores
 * his NPC and calls the stored callback. RunMurrayChecksMagicTrick plays Murray's check, whose
 * 'randalGuardarCaja' frame starts Randal storing the box; that clip's end brings the player back
 * through RotateRandal, which calls the callback. Both entry points store into mvCallback, so a
 * second run overwrites a pending one.
 */
using UnityEngine;
using System.Collections;
using System;

public class MagicTrickAnimation : MonoBehaviour 
{
	public tk2dAnimatedSprite mRandalMagicTrickAnimatedSprite;
	public tk2dAnimatedSprite mMurrayMagicTrickAnimatedSprite;
	
	public InteractiveZone mRandalMagicTrickNPC;
	public InteractiveZone mMurrayNPC;

	public string mRandalDoesMagicTrickAnimationName = string.Empty;
	public string mRandalStoresMagicBoxAnimationName = string.Empty;
	public string mMurrayPutsRabbitPawInsideBoxAnimationName = string.Empty;
	public string mMurrayChecksMagicTrickAnimationName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunRandalDoesMagicTrick (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// Nothing in the first run's end handler undoes this or the hidden renderer; the player
		// reappears only in RotateRandal after RunMurrayChecksMagicTrick.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false); 
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalMagicTrickAnimatedSprite.animationEventDelegate = RandalDoesMagicTrickAnimaciontEventCallback;
		mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = RandalDoesMagicTrickAnimationEndCallback;
		mRandalMagicTrickAnimatedSprite.renderer.enabled = true;
		mRandalMagicTrickAnimatedSprite.Play(mRandalDoesMagicTrickAnimationName);
	}
	
	public void RandalDoesMagicTrickAnimaciontEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Tags are matched exactly and unlisted tags are ignored; 'murrayMetePata' starts Murray's
		// clip while Randal's keeps playing.
		if (frame.eventInfo.Equals("murrayMetePata"))
		{
			MurrayPutsRabbitPawInsideBox();
		}
		else if (frame.eventInfo.Equals("sacarCaja"))
		{
			SoundReference.Play("RandalSacaCaja");
		}
		else if (frame.eventInfo.Equals("agitarCaja"))
		{
			SoundReference.Play("AgitarCaja");
		}
		else if (frame.eventInfo.Equals("pataSuelo"))
		{
			SoundReference.Play("PataSuelo");
		}
		else if (frame.eventInfo.Equals("patadaPata"))
		{
			SoundReference.Play("GolpeAPata");
		}
		else if (frame.eventInfo.Equals("rebotePata"))
		{
			SoundReference.Play("PataSuelo");
		}
	}
	
	public void RandalDoesMagicTrickAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Both delegates are cleared because RandalStoresMagicBox later reuses this sprite with
		// its own handlers.
		mRandalMagicTrickAnimatedSprite.animationEventDelegate = null;
		mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = null;
		mRandalMagicTrickAnimatedSprite.renderer.enabled = false;
		
		// mRandalMagicTrickNPC takes the sprite's place; the player character stays hidden.
		mRandalMagicTrickNPC.SetStatus (true);
		mRandalMagicTrickNPC.SetVisibility (true);
		
		mvCallback();
	}
	
	public void MurrayPutsRabbitPawInsideBox()
	{
		// Started from a frame event rather than a message, so it has no callback of its own; the
		// sequence waits only on Randal's clip.
		mMurrayNPC.SetStatus (false);
		mMurrayNPC.SetVisibility (false);

		mMurrayMagicTrickAnimatedSprite.animationEventDelegate = MurrayPutsRabbitPawInsideBoxAnimationEventCallback;
		mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = MurrayPutsRabbitPawInsideBoxAnimationEndCallback;
		mMurrayMagicTrickAnimatedSprite.renderer.enabled = true;
		mMurrayMagicTrickAnimatedSprite.Play(mMurrayPutsRabbitPawInsideBoxAnimationName);		
	}
	
	public void MurrayPutsRabbitPawInsideBoxAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("meterPata"))
		{
			SoundReference.Play("PonerPataConejoEnCaja");
		}
	}
	
	public void MurrayPutsRabbitPawInsideBoxAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		// Only the completion delegate is cleared; the event delegate stays set until
		// RunMurrayChecksMagicTrick replaces it.
		mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = null;
		mMurrayMagicTrickAnimatedSprite.renderer.enabled = false;

		mMurrayNPC.SetStatus (true);
		mMurrayNPC.SetVisibility (true);
	}
	
	public void RunMurrayChecksMagicTrick (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;		
				
		mMurrayNPC.SetStatus (false);
		mMurrayNPC.SetVisibility (false);
		
		mMurrayMagicTrickAnimatedSprite.animationEventDelegate = MurrayChecksMagicTrickAnimationEventCallback;
		mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = MurrayChecksMagicTrickAnimationEndCallback;
		mMurrayMagicTrickAnimatedSprite.renderer.enabled = true;
		mMurrayMagicTrickAnimatedSprite.Play(mMurrayChecksMagicTrickAnimationName);		
	}
	
	public void MurrayChecksMagicTrickAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Randal's store clip starts part-way through Murray's check clip, so both play together.
		if (frame.eventInfo.Equals("randalGuardarCaja"))
		{
			RandalStoresMagicBox();
		}
	}
	
	public void MurrayChecksMagicTrickAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		mMurrayMagicTrickAnimatedSprite.animationEventDelegate = null;
		mMurrayMagicTrickAnimatedSprite.animationCompleteDelegate = null;
		mMurrayMagicTrickAnimatedSprite.renderer.enabled = false;

		// Murray's end does not call mvCallback; the sequence resumes from RotateRandal.
		mMurrayNPC.SetStatus (true);
		mMurrayNPC.SetVisibility (true);
	}	
	
	public void RandalStoresMagicBox()
	{
		mRandalMagicTrickNPC.SetStatus (false);
		mRandalMagicTrickNPC.SetVisibility (false);
		
		mRandalMagicTrickAnimatedSprite.animationEventDelegate = RandalStoresMagicBoxAnimationEventCallback;
		mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = RandalStoresMagicBoxAnimationEndCallback;
		mRandalMagicTrickAnimatedSprite.renderer.enabled = true;
		mRandalMagicTrickAnimatedSprite.Play(mRandalStoresMagicBoxAnimationName);				
	}
	
	public void RandalStoresMagicBoxAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("guardarCaja"))
		{
			SoundReference.Play("RandalGuardaCaja");
		}
	}
	
	public void RandalStoresMagicBoxAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{				
		mRandalMagicTrickAnimatedSprite.animationCompleteDelegate = null;
		mRandalMagicTrickAnimatedSprite.renderer.enabled = false;

		// The restore runs in a coroutine so the puppet switch and callback can wait 0.1 seconds
		// after the renderer and facing are set.
		StartCoroutine(RotateRandal());
	}	
		
	IEnumerator RotateRandal()
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true); 
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		
		yield return new WaitForSeconds(0.1f);

		// The callback fires only after the puppet is back on.
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvCallback();
	}
}
