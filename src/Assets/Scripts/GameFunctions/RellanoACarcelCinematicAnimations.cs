/*
 * Scripts a kitchen-door check and a lever-attack cutscene. RunCheckOpenKitchenDoor opens the door
 * zones, the portal and a navmesh polygon when a game variable is set, then calls back at once.
 * RunThiefHitsBogs plays the thief's clip, whose frame events start the Bogs clip, the two
 * Hermanas clips and a narrator phrase. Each clip's end shows the follow-up zones. The stored
 * callback is invoked from the narrator phrase's end, not from any clip end, so clips may still be
 * playing when the sequence resumes.
 */
using UnityEngine;
using System;

public class RellanoACarcelCinematicAnimations : MonoBehaviour 
{
	public tk2dAnimatedSprite mBogsPalancazoAnimatedSprite;
	public tk2dAnimatedSprite mThiefPalancazoAnimatedSprite;
	public tk2dAnimatedSprite mHermanas1PalancazoAnimatedSprite;
	public tk2dAnimatedSprite mHermanas2PalancazoAnimatedSprite;
	
	public InteractiveZone mBogsNPC;
	public InteractiveZone mBogsTumbado;
	public InteractiveZone mThiefNPC;
	public InteractiveZone mHermanas1NPC;
	public InteractiveZone mHermanas2NPC;
	public InteractiveZone mKitchenDoorOpened;
	public InteractiveZone mKitchenDoorClosed;
	public InteractiveZone mKitchenDoorPortal;
	
	/// <summary>
	/// Index of the navmesh polygon switched on when the kitchen door opens.
	/// </summary>
	public int mNavmeshKitchenDoorAppendixIndex;
	
	/// <summary>
	/// Phrase identifier handed to DialogAction.ShowForegroundPhrase at the 'golpeReclusos' frame.
	/// </summary>
	public int mForegroundPhraseNarrator;
	
	public Pickable mPalanca;

	public string mBogsPalancazoAnimationName = string.Empty;
	public string mThiefPalancazoAnimationName = string.Empty;
	public string mHermanas1PalancazoAnimationName = string.Empty;
	public string mHermanas2PalancazoAnimationName = string.Empty;
	
	public string mBrunoIsInKitchenVariableName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunCheckOpenKitchenDoor (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// When the variable is unset nothing changes, but the callback still runs.
		if (GameData.IsSetVariable(mBrunoIsInKitchenVariableName))
		{
			mKitchenDoorClosed.SetStatus(false);
			mKitchenDoorClosed.SetVisibility(false);
			
			mKitchenDoorOpened.SetStatus(true);
			mKitchenDoorOpened.SetVisibility(true);
			
			mKitchenDoorPortal.SetStatus(true);
			mKitchenDoorPortal.SetVisibility(true);
			
			NavMeshStructure.SetPolygonStatus(mNavmeshKitchenDoorAppendixIndex, true);
		}

		mvCallback();
	}	
	
	public void RunThiefHitsBogs (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
				
		// The callback is not invoked here; EndNarratorCallback does that.
		ThiefPalancazoAnimation();
	}	

	//
	// THE THIEF
	//
			
	public void ThiefPalancazoAnimation()
	{
		mThiefNPC.SetStatus(false);
		mThiefNPC.SetVisibility(false);
		
		mThiefPalancazoAnimatedSprite.renderer.enabled = true;
		mThiefPalancazoAnimatedSprite.animationEventDelegate = ThiefPalancazoAnimationEventCallback;
		mThiefPalancazoAnimatedSprite.animationCompleteDelegate = ThiefPalancazoAnimationEndCallback;
		mThiefPalancazoAnimatedSprite.Play(mThiefPalancazoAnimationName);
	}
	
	public void ThiefPalancazoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// 'golpeReclusos' starts both Hermanas clips and the narrator phrase on the same frame;
		// the phrase's end resumes the sequence.
		if (frame.eventInfo.Equals("golpeReclusos"))
		{			
			Hermanas1PalancazoAnimation();
			Hermanas2PalancazoAnimation();
			
			DialogAction.ShowForegroundPhrase (mForegroundPhraseNarrator, EndNarratorCallback);
		}
		else if (frame.eventInfo.Equals("golpeBogs"))
		{
			SoundReference.Play("LadronSacaPalanca");
			// Bogs's clip starts while the thief's keeps playing.
			BogsPalancazoAnimation();
		}
		else if (frame.eventInfo.Equals("lanzaPalanca"))
		{
			SoundReference.Play("LadronLanzaPalanca");
		}
		else if (frame.eventInfo.Equals("palancaSuelo"))
		{
			SoundReference.Play("PalancaSuelo");
		}
	}
		
	public void ThiefPalancazoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		mThiefPalancazoAnimatedSprite.renderer.enabled = false;

		mThiefPalancazoAnimatedSprite.animationEventDelegate = null;
		mThiefPalancazoAnimatedSprite.animationCompleteDelegate = null;
		
		// The lever pickable and the pastillaDeDetergente6 zone appear only once the thief's clip
		// ends; mvCallback is not touched here.
		mPalanca.SetStatus(true);
		mPalanca.SetVisibility(true);
		
		mThiefNPC.SetStatus(true);
		mThiefNPC.SetVisibility(true);
		
		IZonesManager.SetZoneVisibility("pastillaDeDetergente6", true);
		IZonesManager.SetZoneStatus("pastillaDeDetergente6", true);
	}
	
	public void EndNarratorCallback()
	{
		// Only place mvCallback is invoked for RunThiefHitsBogs.
		mvCallback();
	}
	
	//
	// BOGS
	//
	
	public void BogsPalancazoAnimation()
	{
		// mBogsNPC is not restored after the clip; mBogsTumbado is shown in its place.
		mBogsNPC.SetStatus(false);
		mBogsNPC.SetVisibility(false);
		
		mBogsPalancazoAnimatedSprite.renderer.enabled = true;
		mBogsPalancazoAnimatedSprite.animationEventDelegate = BogsPalancazoAnimationEventCallback;
		mBogsPalancazoAnimatedSprite.animationCompleteDelegate = BogsPalancazoAnimationEndCallback;
		mBogsPalancazoAnimatedSprite.Play(mBogsPalancazoAnimationName);
	}
	
	public void BogsPalancazoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("golpe"))
		{
			SoundReference.Play("GolpePalanca");
		}
		else if (frame.eventInfo.Equals("cae"))
		{
			SoundReference.Play("GemidoBogs");
			SoundReference.Play("BogsCae");
		}
		else if (frame.eventInfo.Equals("golpeSuelo"))
		{
			SoundReference.Play("BogsGolpeaSuelo");
		}
	}
	
	public void BogsPalancazoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		mBogsPalancazoAnimatedSprite.renderer.enabled = false;
		
		// Only the completion delegate is cleared; the event delegate stays on the sprite.
		mBogsPalancazoAnimatedSprite.animationCompleteDelegate = null;

		mBogsTumbado.SetStatus(true);
		mBogsTumbado.SetVisibility(true);
	}	
	
	//
	// HERMANAS 1
	//
	
	public void Hermanas1PalancazoAnimation()
	{
		// Both Hermanas NPCs stay hidden after their clips; their end handlers only stop sounds
		// and hide sprites.
		mHermanas1NPC.SetStatus(false);
		mHermanas1NPC.SetVisibility(false);
		
		mHermanas1PalancazoAnimatedSprite.renderer.enabled = true;
		mHermanas1PalancazoAnimatedSprite.animationEventDelegate = Hermanas1PalancazoAnimationEventCallback;
		mHermanas1PalancazoAnimatedSprite.animationCompleteDelegate = Hermanas1PalancazoAnimationEndCallback;
		mHermanas1PalancazoAnimatedSprite.Play(mHermanas1PalancazoAnimationName);
	}
	
	public void Hermanas1PalancazoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Both Hermanas clips are started together by the thief's 'golpeReclusos' frame, so their
		// sounds overlap.
		if (frame.eventInfo.Equals("corre"))
		{
			SoundReference.Play("HermanasHuyendo1");
		}
	}
	
	public void Hermanas1PalancazoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		// Stops the sound started by the 'corre' frame of this clip.
		SoundReference.Stop("HermanasHuyendo1");
		mHermanas1PalancazoAnimatedSprite.renderer.enabled = false;
		
		mHermanas1PalancazoAnimatedSprite.animationCompleteDelegate = null;
	}
	
	//
	// HERMANAS 2
	//
	
	public void Hermanas2PalancazoAnimation()
	{
		mHermanas2NPC.SetStatus(false);
		mHermanas2NPC.SetVisibility(false);
		
		mHermanas2PalancazoAnimatedSprite.renderer.enabled = true;
		mHermanas2PalancazoAnimatedSprite.animationEventDelegate = Hermanas2PalancazoAnimationEventCallback;
		mHermanas2PalancazoAnimatedSprite.animationCompleteDelegate = Hermanas2PalancazoAnimationEndCallback;
		mHermanas2PalancazoAnimatedSprite.Play(mHermanas2PalancazoAnimationName);
	}
	
	public void Hermanas2PalancazoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("corre"))
		{
			SoundReference.Play("HermanasHuyendo2");
		}
	}
	
	public void Hermanas2PalancazoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{		
		// Same as Hermanas 1, for the second sound.
		SoundReference.Stop("HermanasHuyendo2");
		mHermanas2PalancazoAnimatedSprite.renderer.enabled = false;
		
		mHermanas2PalancazoAnimatedSprite.animationCompleteDelegate = null;
	}
}
