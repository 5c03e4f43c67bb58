/*
 * Runs a billiards interaction as a drop mode. Startup hides the player character, plays
 * mRandalMesa's walk-to-table clip and, when it ends, restores the objects and hands control back
 * through the callback. Select handles two accepted objects: the first plays a failed shot and
 * returns to waiting; the second starts a chain of clips linked by frame events (lamp falling,
 * balls scattering, chalk dropping, mPadreRoy reacting). When the chain ends it sets game
 * variables and runs a persistence event that ends the drop mode. Input stays super-locked during
 * each shot. End restores either the pre-shot layout or the aftermath, then walks the character to
 * a point and plays a pick-up before calling back.
 */
using UnityEngine;

public class PoolDropScript : DropModeScript 
{
	public static string		kJugadaMaestraAprendida = "JugadaMaestraAprendida";
	public static string		kPrimeraTiradaHecha		= "PrimeraTiradaHecha";
	/// <summary>
	/// Set when the lamp shot wins; End's finished branch writes the same literal.
	/// </summary>
	public static string		kJugadaExitosa			= "padreRoyTumbado_3";

	public tk2dAnimatedSprite	mRandalMesa;
	public string				mBillarPosicion			= "BillarIrPosicion";
	
	public string				mBolaBlancaAnim			= string.Empty;
	public string				mLamparaAnim			= string.Empty;
	
	public tk2dAnimatedSprite	mBolasSprite;
	public tk2dAnimatedSprite	mBolaBlanca;
	public tk2dAnimatedSprite	mLamparaSprite;
	public tk2dAnimatedSprite	mPadreRoy;
	public tk2dAnimatedSprite	mTiza;
	
	public string				mBolasFail				= "BillarBolasFracaso";
	public string				mBolasWin				= "BillarBolasExito";
	
	public string				mPadreRoyAgacharse		= "BillarPadreRoyAgacharse";
	public string				mPadreRoyAnalizar		= "BillarPadreRoyAnalizar";
	
	/// <summary>
	/// Passed to Cursor.SetVisibility each time control returns to the player.
	/// </summary>
	public bool					mShowCursorOnDrop		= true;
	/// <summary>
	/// True only after the winning lamp sequence; End uses it to choose between undoing the setup
	/// and applying the aftermath.
	/// </summary>
	bool						mvFinished				= false;
	
	public override void Startup( DropModeController controller, DropModeController.Callback callback )
	{
	    base.Startup( controller, callback );
		
		mRandalMesa.renderer.enabled = true;
		
		// The character is disabled and hidden while mRandalMesa plays at the table;
		// CompleteEndAnimation re-enables it.
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		// The static ball zones are hidden and mBolasSprite shown in their place so the balls can
		// be animated.
		IZonesManager.SetZoneVisibility("bolasBillar_3", false);
		IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", false);
		mBolasSprite.renderer.enabled = true;
		
		// The callback is held back until the walk-to-table clip finishes.
		mRandalMesa.animationCompleteDelegate = CompleteFirstAnimation;
		mRandalMesa.Play( mBillarPosicion );
	}
	
	public void CompleteFirstAnimation( tk2dAnimatedSprite sprite, int id )
	{
		// Cleared so later clips on mRandalMesa do not run this again with the already-consumed
		// callback.
		mRandalMesa.animationCompleteDelegate = null;
		
		mController.SetObjectRenderers(true);
		
		Cursor.SetInstanceLockedStatus(true, false);
		Cursor.SetVisibility(mShowCursorOnDrop, true);
		
		mpCallback();
		// One-shot: the callback is dropped after its first call.
		mpCallback = null;
	}
	
	public override void Select( InteractiveZone zone )
	{
		// mAcceptedObjects needs at least two ids; index 0 is the failing shot and index 1 the
		// winning one, matching IsInList.
		if(zone.mID == mAcceptedObjects[0])
		{
		    // Bola blanca
			InputManager.SuperLock("WaitForAnimation");
			
			// Recorded even though this shot fails.
			GameData.SetVariable(kPrimeraTiradaHecha);
			
			mRandalMesa.animationEventDelegate = AnimationEventDelegate;
			mRandalMesa.animationCompleteDelegate = AnimationCompleteDelegate;
			mRandalMesa.Play( mBolaBlancaAnim );
			
			SoundReference.Play("billar fracaso");

			mController.SetObjectRenderers(false);
		}
		else if(zone.mID == mAcceptedObjects[1])
		{
			// Lampara
			SoundReference.Play("billar exito");
			
			InputManager.SuperLock("WaitForAnimation");
			mRandalMesa.animationEventDelegate = AnimationEventDelegate;
			// Completion hangs on mBolasSprite, not mRandalMesa, so it fires when the balls' win
			// clip, started by the LamparaCaida event, ends.
			mBolasSprite.animationCompleteDelegate = AnimationCompleteDelegateWin;
			mRandalMesa.Play( mLamparaAnim );
			
			// Animacion del padre roy
			mPadreRoy.animationCompleteDelegate = PadreRoyAnimationCompleteDelegate;
			// Plays alongside the lamp shot; its completion swaps the zones for the watching
			// version.
			mPadreRoy.Play(mPadreRoyAgacharse);

			// Eliminar la bola blanca que se cae
			IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", false);
			
			// Fixed frame shown on the balls until the win clip starts.
			mBolasSprite.SetSprite("BOLAS0099");
			
			mController.SetObjectRenderers(false);
		}
	}

	/// <summary>
	/// Shared frame-event handler for mRandalMesa, mBolaBlanca and mLamparaSprite, dispatched on
	/// eventInfo; event names not listed are ignored.
	/// </summary>
	public void AnimationEventDelegate( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if(frame.eventInfo == "Golpe")
		{
			mBolasSprite.Play(mBolasFail);
		}
		else if(frame.eventInfo == "GolpeFuerte")
		{
		    mBolaBlanca.renderer.enabled = true;
			// Hooks mBolaBlanca to this handler so its own frames can raise further events.
			mBolaBlanca.animationEventDelegate = AnimationEventDelegate;
			mBolaBlanca.Play();
		}
		else if(frame.eventInfo == "LamparaCae")
		{
			// The lamp zone is hidden and disabled before the falling lamp sprite takes its place.
			IZonesManager.SetZoneVisibility("lampara_3", false);
			IZonesManager.SetZoneStatus("lampara_3", false);
			
			mLamparaSprite.renderer.enabled = true;
			mLamparaSprite.animationEventDelegate = AnimationEventDelegate;
			mLamparaSprite.Play();
		}
		else if(frame.eventInfo == "LamparaCaida")
		{
		    SoundReference.Play("lampara");
		    
			mBolasSprite.Play(mBolasWin);
			
			// The chalk zone is swapped for mTiza; ChalkAnimationComplete puts the on-floor zone
			// in its place.
			IZonesManager.SetZoneVisibility("tizaesc_3", false);
			IZonesManager.SetZoneStatus("tizaesc_3", false);
			
			mTiza.animationEventDelegate = ChalkAnimationEvents;
			mTiza.animationCompleteDelegate = ChalkAnimationComplete;
			mTiza.Play();
			mTiza.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Both impact events play the same floor sound.
	/// </summary>
	public void ChalkAnimationEvents( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
	    if(frame.eventInfo == "golpe1")
		{
		    SoundReference.Play("tizaSuelo");
		}
		else if(frame.eventInfo == "golpe2")
		{
		    SoundReference.Play("tizaSuelo");
		}
	}

	public void ChalkAnimationComplete( tk2dAnimatedSprite sprite, int id )
	{
		IZonesManager.SetZoneVisibility("tizaescSuelo_3", true);
		IZonesManager.SetZoneStatus("tizaescSuelo_3", true);
		
		mTiza.renderer.enabled = false;
	}
	
	public void AnimationCompleteDelegate( tk2dAnimatedSprite sprite, int id )
	{
		// Lock freed and renderers restored so the player can pick again after the failed shot.
		mRandalMesa.animationCompleteDelegate = null;
		
		InputManager.FreeSuperLock("WaitForAnimation");
		
		mController.SetObjectRenderers(true);
		
		Cursor.SetInstanceLockedStatus(true, false);
		Cursor.SetVisibility(mShowCursorOnDrop, true);
	}

	public void AnimationCompleteDelegateWin( tk2dAnimatedSprite sprite, int id )
	{
		// Cleared so the win handling runs only once.
		mBolasSprite.animationCompleteDelegate = null;
		mBolasSprite.renderer.enabled = false;
		
		InputManager.FreeSuperLock("WaitForAnimation");
		
		// Objects stay hidden because the drop mode is ending.
		mController.SetObjectRenderers(false);
		
		mvFinished = true;
		
		GameData.SetVariable(kJugadaExitosa);
		
		mRandalMesa.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		
		// EndDrop is passed as the event's completion callback and ends the drop mode.
		Persistence.GetEvent(701896).ExecuteActions(IEvent.EventMode.NORMAL, EndDrop, null);		
	}
	
	/// <summary>
	/// The cancel flag is ignored; the drop mode ends the same way.
	/// </summary>
	public void EndDrop( bool cancel )
	{
		mController.EndDropMode(false);
	}

	public void PadreRoyAnimationCompleteDelegate( tk2dAnimatedSprite sprite, int id )
	{
		IZonesManager.SetZoneAnimation("Padre Roy_Bar_3_bebiendo", mPadreRoyAnalizar);
		IZonesManager.SetZoneStatus("Padre Roy_Bar_3_bebiendo", false);
		IZonesManager.SetZoneStatus("Padre Roy_Bar3Mirando", true);
		IZonesManager.SetZoneVisibility("Padre Roy_Bar3Mirando", true);
	}
	
	public override void End( DropModeController.Callback callback )
	{
		base.End( callback );
		
		// Not finished: the reverse clip (mBillarPosicion + "Inv") plays and the original ball
		// zones return; CompleteEndAnimation runs when that clip ends.
		if(!mvFinished)
		{
			mRandalMesa.animationCompleteDelegate = CompleteEndAnimation;
			mRandalMesa.Play( mBillarPosicion + "Inv" );
			
			IZonesManager.SetZoneStatus("bolasBillar_3", true);
			IZonesManager.SetZoneVisibility("bolasBillar_3", true);
			IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", true);
			
			mBolasSprite.renderer.enabled = false;
		}
		else
		{
			// Tacos
			IZonesManager.SetZoneVisibility("tacos_3", false);
			IZonesManager.SetZoneStatus("tacos_3", false);
			
			// Bola Blanca
			IZonesManager.SetZoneStatus("bolaBillarBlanca_3", false);
			IZonesManager.SetZoneVisibility("bolaBillarBlanca_3", true);
			mBolaBlanca.renderer.enabled = false;

			// Same value as kJugadaExitosa, which AnimationCompleteDelegateWin has already set.
			GameData.SetVariable("padreRoyTumbado_3");
			
			// Bolas
			IZonesManager.SetZoneStatus("bolasBillar_3.1", false);
			mBolasSprite.renderer.enabled = false;
			IZonesManager.SetZoneVisibility("bolasBillar_3.1", false);
			
			// Lampara
			IZonesManager.SetZoneVisibility("lamparaRota_3", true);
			IZonesManager.SetZoneStatus("lamparaRota_3", true);
			
			mLamparaSprite.renderer.enabled = false;
			
			// Bolas
			IZonesManager.SetZoneStatus("bola1_3", false);
			IZonesManager.SetZoneStatus("bola2_3", false);
			IZonesManager.SetZoneStatus("bola3_3", false);
			IZonesManager.SetZoneStatus("bola4_3", false);
			IZonesManager.SetZoneStatus("bola5_3", false);
			IZonesManager.SetZoneStatus("bola6_3", false);
			IZonesManager.SetZoneStatus("bola7_3", false);
			
			IZonesManager.SetZoneVisibility("bola1_3", false);
			IZonesManager.SetZoneVisibility("bola2_3", false);
			IZonesManager.SetZoneVisibility("bola3_3", false);
			IZonesManager.SetZoneVisibility("bola4_3", false);
			IZonesManager.SetZoneVisibility("bola5_3", false);
			IZonesManager.SetZoneVisibility("bola6_3", false);
			IZonesManager.SetZoneVisibility("bola7_3", false);

			// The sprite and id arguments are unused, so null and 0 are passed.
			CompleteEndAnimation( null, 0 );
		}
		
		
	}
	
	public void CompleteEndAnimation( tk2dAnimatedSprite sprite, int id )
	{
		mRandalMesa.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		
		// Started by name, so the coroutine method must keep this exact name.
		StartCoroutine("FirstCoroutine");
	}
	
	private System.Collections.IEnumerator FirstCoroutine()
	{
		// Waits one frame after the character is re-enabled before giving it a destination.
		yield return null;
		
		// ReachDestination runs on arrival, and its cancelled flag is ignored, so the pick-up
		// plays either way.
		CharacterController2D.GetCharacter().ForceDestination(new Vector3( -245, 24, 0 ), false, false, ReachDestination);
	}
	
	public void ReachDestination( bool cancelled )
	{
		StartCoroutine("PickupAction");
	}
		
	private System.Collections.IEnumerator PickupAction()
	{
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, null, null);
		
		// The cue zone appears half a second into the pick-up; the callback follows 0.3 s later.
		yield return new WaitForSeconds(0.5f);
		
		// Tacos
		IZonesManager.SetZoneVisibility("tacos_3", true);
		IZonesManager.SetZoneStatus("tacos_3", true);
		
		yield return new WaitForSeconds(0.3f);
		mpCallback();
	}
	
	/// <summary>
	/// Empty: cancelling this drop mode does nothing.
	/// </summary>
	public override void Cancel()
	{
	}

	/// <summary>
	/// Accepts only the two ids that Select handles.
	/// </summary>
	public override bool IsInList( string id )
	{
		if(id == mAcceptedObjects[0])
		{
			return true;
		}
		if(id == mAcceptedObjects[1])
		{
			return true;
		}
		return false;
	}
}
