/*
 * Holds several library-scene sequences, each started by a public method taking
 * MessageInfo.MessageParameters. A sequence stores the caller's callback, hides an interactive
 * zone or the player character, shows a dedicated tk2dAnimatedSprite and plays it; the
 * animation-complete delegate restores what was hidden and calls the callback. Event delegates
 * turn frame eventInfo strings into sounds or start a follow-up animation. The worm check makes
 * the raven caw a set number of times, then runs a win, first-fail or fail event. Every sequence
 * except the book one stores its callback in mvCallback.
 */
using UnityEngine;
using System.Collections;

public class LibraryPuzles: MonoBehaviour
	//Compendio de los puzles de la biblioteca a excepción de la rendija y la caja
{	
	/// <summary>
	/// Caw counts for the worm check: mNumeroGraznidosOK when "GusanoEntregadoJake_6" is set,
	/// mNumeroGraznidosFallo otherwise.
	/// </summary>
	public int mNumeroGraznidosOK=3;
	public int mNumeroGraznidosFallo=1;
	
	/// <summary>
	/// Clip names passed to Play on the matching sprites below.
	/// </summary>
	public string mBrooksGiveBookToRandalAnimationName=string.Empty;
	public string mRandalCatchesBookAnimationName=string.Empty;
	public string mRandalFeedsRavenAnimationName=string.Empty;
	public string mRavenEatsWormkAnimationName=string.Empty;
	public string mRandalCrowbarHorseshoekAnimationName=string.Empty;
	
	public tk2dAnimatedSprite mBrooksGiveBookToRandalAnimatedSprite;
	public tk2dAnimatedSprite mRandalCatchesBookAnimatedSprite;
	public tk2dAnimatedSprite mRandalFeedsRavenAnimatedSprite;
	public tk2dAnimatedSprite mRavenEatsWormkAnimatedSprite;
	public tk2dAnimatedSprite mRandalCrowbarHorseshoeAnimatedSprite;
	
	public tk2dAnimatedSprite mCuervoGrazna;
	public tk2dAnimatedSprite mCuervo;
	
	public InteractiveZone mBrooksNPC;
	public InteractiveZone mRavenNPC;
	
	public InteractiveZone mHorseshoe;
	public InteractiveZone mPickableHorseShoe;
	
	/// <summary>
	/// Event ids looked up with Persistence.GetEvent at the end of the worm check.
	/// </summary>
	public int mWinEventID;
	public int mFailEventID;
	public int mFirstFailEventID;
	
	/// <summary>
	/// Seconds waited between two caws.
	/// </summary>
	public float mTiempoEspera;
	
	/// <summary>
	/// mvCallback is written by the worm check, raven salute, worm feeding and crowbar sequences;
	/// mvCallback2 only by the book sequence.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback;
	MultiplexedAnimation.Callback mvCallback2;
	
	/// <summary>
	/// Per instance, not saved: the first failed check uses mFirstFailEventID, every later one
	/// mFailEventID.
	/// </summary>
	private bool mvFirstFail=true;
	
	//GUSANO
	private int iteradorGraznidos;
	
	/// <summary>
	/// cantidadDeGraznidos is the target caw count and iteradorGraznidos counts caws already
	/// finished.
	/// </summary>
	private int cantidadDeGraznidos;
	public void RunWormCheck(MessageInfo.MessageParameters parameters)
	{
		mvCallback=parameters.mCallback;
		// The same variable is read again in FinishWormCheck to choose the event.
		if (GameData.IsSetVariable("GusanoEntregadoJake_6"))
		{
			//WIN
			cantidadDeGraznidos=mNumeroGraznidosOK;
			CuervoGrazna();
		}
		else
		{
			//FAIL
			cantidadDeGraznidos=mNumeroGraznidosFallo;
			CuervoGrazna();
		}	
	}
	
	public void CuervoGrazna()
	{
		// Reset so each check counts from zero.
		iteradorGraznidos=0;
		// The raven zone and idle sprite are swapped out for the caw sprite until the last caw
		// ends.
		mRavenNPC.SetStatus(false);
		mRavenNPC.SetVisibility(false);
		
		mCuervo.Stop();
		mCuervo.renderer.enabled=false;
		
		mCuervoGrazna.animationEventDelegate=CuervoGraznaEvents;
		mCuervoGrazna.animationCompleteDelegate=CuervoGraznaEnd;
		mCuervoGrazna.renderer.enabled=true;
		
		CuervoGraznaIteration();
	}
	
	public void CuervoGraznaIteration()
	{
		mCuervoGrazna.Play();
	}
	
	public void CuervoGraznaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("cuervoGrazna"))
		{
			SoundReference.Play("CuervoGrazna");
		}
	}		
	
	public void CuervoGraznaEnd(tk2dAnimatedSprite sprite, int id)
	{
		// With a target of 3: after caw 1 the count is 1 < 3, so it waits and replays; after caw 2
		// it is 2 < 3; after caw 3 it is 3, so the check finishes. A target of 0 or 1 still plays
		// one caw, since the count is checked only after a caw.
		iteradorGraznidos++;
		if (iteradorGraznidos<cantidadDeGraznidos)
		{
			//repito animacion
			StartCoroutine("WaitCuervoGraznido");
		}
		else
		{
			//termino
			mCuervoGrazna.animationEventDelegate=null;
			mCuervoGrazna.animationCompleteDelegate=null;
			mCuervoGrazna.renderer.enabled=false;
			mRavenNPC.SetStatus(true);
			mRavenNPC.SetVisibility(true);
			
			mCuervo.renderer.enabled=true;
			mCuervo.Play();
			
			FinishWormCheck();
		}
	}
	
	IEnumerator WaitCuervoGraznido()
	{
		yield return new WaitForSeconds(mTiempoEspera);
		CuervoGraznaIteration();
	}
	
	public void FinishWormCheck()
	{
		if (GameData.IsSetVariable("GusanoEntregadoJake_6"))
		{
			//WIN
			CharacterController2D.GetCharacter().FastPuppetSwitch(false); //RandalBloqueado	
			GameData.SetVariable("LibroExplosivosLeido_6"); // Ya miró el libro. Este libro está prohibido
			Persistence.GetEvent(mWinEventID).ExecuteActions(IEvent.EventMode.NORMAL, WinEventCallback);
		}
		else
		{
			//FAIL
			if(mvFirstFail)
			{
				// Cleared on the first fail so that later fails take the other branch.
				mvFirstFail=false;
				CharacterController2D.GetCharacter().FastPuppetSwitch(false); //RandalBloqueado	
				Persistence.GetEvent(mFirstFailEventID).ExecuteActions(IEvent.EventMode.NORMAL, FailEventCallback);
			}
			else
			{
				CharacterController2D.GetCharacter().FastPuppetSwitch(false); //RandalBloqueado	
				Persistence.GetEvent(mFailEventID).ExecuteActions(IEvent.EventMode.NORMAL, FailEventCallback);
			}
		}	
	}
	
	/// <summary>
	/// Plays one caw with no counting; CuervoGraznaSaludoEnd restores the raven and calls the
	/// callback.
	/// </summary>
	public void RunRavenSalutes(MessageInfo.MessageParameters parameters)
	{
		mvCallback=parameters.mCallback;
		
		mRavenNPC.SetStatus(false);
		mRavenNPC.SetVisibility(false);
		
		mCuervo.Stop();
		mCuervo.renderer.enabled=false;
		
		mCuervoGrazna.animationEventDelegate=CuervoGraznaEvents;
		mCuervoGrazna.animationCompleteDelegate=CuervoGraznaSaludoEnd;
		mCuervoGrazna.renderer.enabled=true;
		
		mCuervoGrazna.Play();
	}
	
	public void CuervoGraznaSaludoEnd(tk2dAnimatedSprite sprite, int id)
	{
		//termino
		mCuervoGrazna.animationEventDelegate=null;
		mCuervoGrazna.animationCompleteDelegate=null;
		mCuervoGrazna.renderer.enabled=false;
		mRavenNPC.SetStatus(true);
		mRavenNPC.SetVisibility(true);
		
		mCuervo.renderer.enabled=true;
		mCuervo.Play();
		mvCallback();	
	}
	
	public void WinEventCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		GameData.SetVariable("LibroConseguido_6");
		mvCallback();	
	}
	
	public void FailEventCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvCallback();	
	}	

	/// <summary>
	/// Hides the character and plays the feeding clip. mvCallback is called when the raven's eating
	/// clip ends, not when this clip ends.
	/// </summary>
	public void RunRandalGivesWormToRavenAnimation(MessageInfo.MessageParameters parameters)
	{
		mvCallback=parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalFeedsRavenAnimatedSprite.animationCompleteDelegate=RandalGivesWormToRavenAnimationEndCallback;
		mRandalFeedsRavenAnimatedSprite.animationEventDelegate=RandalGivesWormToRavenAnimationEventCallback;
		mRandalFeedsRavenAnimatedSprite.renderer.enabled=true;
		mRandalFeedsRavenAnimatedSprite.Play(mRandalFeedsRavenAnimationName);
	}
	
	public void RandalGivesWormToRavenAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Starts the raven's eating clip alongside the feeding clip. The same string on the
		// raven's sprite plays a sound instead.
		if (frame.eventInfo.Equals("cuervoCome"))
		{
			RavenEatsWormAnimation();
		}
	}	

	public void RandalGivesWormToRavenAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Restores the character only; the callback waits for RavenEatsWormAnimationEndCallback.
		mRandalFeedsRavenAnimatedSprite.animationCompleteDelegate=null;
		mRandalFeedsRavenAnimatedSprite.animationEventDelegate=null;
		
		mRandalFeedsRavenAnimatedSprite.renderer.enabled=false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
	}

	public void RavenEatsWormAnimation()
	{
		// The raven zone stays hidden until its eating clip ends.
		mRavenNPC.SetStatus(false);
		mRavenNPC.SetVisibility(false);
		
		mRavenEatsWormkAnimatedSprite.animationEventDelegate=RavenEatsWormAnimationEventCallback;
		mRavenEatsWormkAnimatedSprite.animationCompleteDelegate=RavenEatsWormAnimationEndCallback;
		mRavenEatsWormkAnimatedSprite.renderer.enabled=true;
		mRavenEatsWormkAnimatedSprite.Play(mRavenEatsWormkAnimationName);
	}
	
	public void RavenEatsWormAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("cuervoCome"))
		{
			SoundReference.Play("CuervoPica");
		}
		else if (frame.eventInfo.Equals("cuervoCome2"))
		{
			SoundReference.Play("CuervoPicaTraga");
		}
		else if (frame.eventInfo.Equals("cuervoHabla"))
		{
			SoundReference.Play("CuervoGrazna");
		}		
	}
	
	public void RavenEatsWormAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRavenEatsWormkAnimatedSprite.animationCompleteDelegate=null;
		
		// Shows the raven zone again and returns control to the caller.
		mRavenEatsWormkAnimatedSprite.renderer.enabled=false;
		mRavenNPC.SetStatus(true);
		mRavenNPC.SetVisibility(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Hides the Brooks zone and plays the hand-over clip. The frame "randalCogeLibro" starts the
	/// catch clip, and mvCallback2 runs only after that catch clip and RotateRandal finish.
	/// </summary>
	public void RunBrooksGivesBookToRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallback2=parameters.mCallback;
		
		mBrooksNPC.SetStatus(false);
		mBrooksNPC.SetVisibility(false);

		mBrooksGiveBookToRandalAnimatedSprite.animationCompleteDelegate=BrooksGivesBookToRandalAnimationEndCallback;
		mBrooksGiveBookToRandalAnimatedSprite.animationEventDelegate=BrooksGivesBookToRandalAnimationEventCallback;
		mBrooksGiveBookToRandalAnimatedSprite.renderer.enabled=true;
		mBrooksGiveBookToRandalAnimatedSprite.Play(mBrooksGiveBookToRandalAnimationName);
	}

	public void BrooksGivesBookToRandalAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("randalCogeLibro"))
		{
			RandalCatchesBookAnimation();
		}
		else if (frame.eventInfo.Equals("sacaLibro"))
		{
			SoundReference.Play("BrooksSacaLibro");
		}
		else if (frame.eventInfo.Equals("posaLibro"))
		{
			SoundReference.Play("BrooksPosaLibro");
		}		
	}

	public void BrooksGivesBookToRandalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Restores the Brooks zone and calls no callback; the book sequence ends in RotateRandal.
		mBrooksGiveBookToRandalAnimatedSprite.animationCompleteDelegate=null;
		mBrooksGiveBookToRandalAnimatedSprite.animationEventDelegate=null;
		mBrooksGiveBookToRandalAnimatedSprite.renderer.enabled=false;
		mBrooksNPC.SetStatus(true);
		mBrooksNPC.SetVisibility(true);
	}

	public void RandalCatchesBookAnimation()
	{
		// The character is locked and its renderer hidden, but SetStatus is left unchanged, unlike
		// the other sequences.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRandalCatchesBookAnimatedSprite.animationEventDelegate=RandalCatchesBookAnimationEventCallback;		
		mRandalCatchesBookAnimatedSprite.animationCompleteDelegate=RandalCatchesBookAnimationEndCallback;
		mRandalCatchesBookAnimatedSprite.renderer.enabled=true;
		mRandalCatchesBookAnimatedSprite.Play(mRandalCatchesBookAnimationName);
	}
	
	public void RandalCatchesBookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("cogeLibro"))
		{
			SoundReference.Play("Coger");
		}
	}
	
	public void RandalCatchesBookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCatchesBookAnimatedSprite.animationCompleteDelegate=null;
		// The catch sprite's event delegate is left set; only the complete delegate and renderer
		// are reset.
		mRandalCatchesBookAnimatedSprite.renderer.enabled=false;
		
		StartCoroutine("RotateRandal");
	}
	
	IEnumerator RotateRandal()
	{
		// Shows the character facing FRONT_LEFT and waits 0.1 seconds before unlocking it and
		// calling mvCallback2.
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT);
		
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		
		mvCallback2();
	}
	 //ANIMACIÓN DE PALANCAR EL HERRADURA DEL AGUA
	public void RunRandalUsesCrowbarWithHorseshoe(MessageInfo.MessageParameters parameters)
	{
		// Hides the character and the horseshoe zone while the crowbar clip plays.
		mvCallback=parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mHorseshoe.SetStatus(false);
		mHorseshoe.SetVisibility(false);
		
		mRandalCrowbarHorseshoeAnimatedSprite.animationEventDelegate=RandalUsesCrowbarWithHorseshoeAnimationEventCallback;
		mRandalCrowbarHorseshoeAnimatedSprite.animationCompleteDelegate=RandalUsesCrowbarWithHorseshoeAnimationEndCallback;
		mRandalCrowbarHorseshoeAnimatedSprite.renderer.enabled=true;
		mRandalCrowbarHorseshoeAnimatedSprite.Play(mRandalCrowbarHorseshoekAnimationName);
	}
	
	public void RandalUsesCrowbarWithHorseshoeAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// "palanca2" and "palanca3" each play two sounds together.
		if (frame.eventInfo.Equals("palanca1"))
		{
			SoundReference.Play("Palancazo");
		}
		else if (frame.eventInfo.Equals("palanca2"))
		{
			SoundReference.Play("Palancazo");
			SoundReference.Play("EsfuerzoRandal");
		}
		else if (frame.eventInfo.Equals("palanca3"))
		{
			SoundReference.Play("Palancazo");
			SoundReference.Play("HerraduraSaleVolando");
		}
		else if (frame.eventInfo.Equals("herraduraCae"))
		{
			SoundReference.Play("HerraduraCae");
		}		
		else if (frame.eventInfo.Equals("guardarPalanca"))
		{
			SoundReference.Play("RandalGuardaPalanca");
		}
	}
	
	public void RandalUsesCrowbarWithHorseshoeAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCrowbarHorseshoeAnimatedSprite.animationCompleteDelegate=null;
		mRandalCrowbarHorseshoeAnimatedSprite.renderer.enabled=false;
		
		// The pickable horseshoe zone is shown in place of mHorseshoe, which stays hidden.
		mPickableHorseShoe.SetStatus(true);
		mPickableHorseShoe.SetVisibility(true);
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		// Called after the character is restored, so the caller gets control back with the
		// character active.
		mvCallback();
	}
}
