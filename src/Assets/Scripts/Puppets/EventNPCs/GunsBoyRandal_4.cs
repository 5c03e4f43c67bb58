/*
 * Plays a scripted water-gun and nail-gun duel between an NPC boy and the player character. It
 * works by hiding the live zones or the player's renderer and showing dedicated tk2dAnimatedSprite
 * clips in their place. Each Run method stores the completion callback from MessageParameters,
 * hooks a sprite's event and complete delegates, enables its renderer and plays the clip named by
 * the matching string field. Keyframe events, matched on eventInfo strings, play sounds and start
 * reaction clips on the other side. Each complete handler unhooks and hides its sprite, restores
 * what was hidden and, in the handler chosen by the shared flags, invokes the stored callback. The
 * callback, the flags and the shot counter are fields, so a new Run call overwrites the previous
 * sequence's callback.
 */
using UnityEngine;

/// <summary>
/// A scene component that sequences the clips; nothing runs on its own, since the methods are only
/// entered through the Run methods, BoyReceivesWater and RandalRecibePlaca, and through the tk2d
/// delegates they install.
/// </summary>
public class GunsBoyRandal_4 : MonoBehaviour
{
	//-------------------------------------------------------------
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro1		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro2 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaChorro3 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaDisparar		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaGuardar 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoAguaReaccion 	= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1	 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1Humo		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo1Humo2 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2 			= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo2 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo3 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo4		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo5 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo2Humo6 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3			= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3Humo 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavo3Humo2 		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavoRandal		= null;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavoVacio 		= null;
	public tk2dAnimatedSprite mPistolasNinyoGloboPinchado			= null;
	public tk2dAnimatedSprite mPistolasNinyoIntercambio				= null;
	public tk2dAnimatedSprite mPistolasNinyoRecibirAgua				= null;
	public tk2dAnimatedSprite mPistolasRandalDisparoAgua			= null;
	public tk2dAnimatedSprite mPistolasRandalPincharGlobo			= null;
	public tk2dAnimatedSprite mPistolasRandalIntercambio			= null;
	public tk2dAnimatedSprite mPistolasRandalRecibeAgua				= null;
	public tk2dAnimatedSprite mPistolasRandalRecibeClavo			= null;
	public tk2dAnimatedSprite mPistolasRandalRecibeClavoAgua		= null;
	/// <summary>
	/// Clip names passed to Play on the sprite with the same name minus the AnimationName suffix,
	/// paired one to one with the sprite fields above.
	/// </summary>
	public string			  mPistolasNinyoDisparoAguaChorro1AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoAguaChorro2AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoAguaChorro3AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoAguaDispararAnimationName		= string.Empty;
	public string			  mPistolasNinyoDisparoAguaGuardarAnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoAguaReaccionAnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo1AnimationName	 			= string.Empty;
	public string			  mPistolasNinyoDisparoClavo1HumoAnimationName			= string.Empty;
	public string			  mPistolasNinyoDisparoClavo1Humo2AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2AnimationName 				= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2HumoAnimationName 			= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2Humo2AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2Humo3AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2Humo4AnimationName			= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2Humo5AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo2Humo6AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavo3AnimationName				= string.Empty;
	public string			  mPistolasNinyoDisparoClavo3HumoAnimationName 			= string.Empty;
	public string			  mPistolasNinyoDisparoClavo3Humo2AnimationName 		= string.Empty;
	public string			  mPistolasNinyoDisparoClavoRandalAnimationName			= string.Empty;
	public string			  mPistolasNinyoDisparoClavoVacioAnimationName 			= string.Empty;
	public string			  mPistolasNinyoGloboPinchadoAnimationName				= string.Empty;
	public string			  mPistolasNinyoIntercambioAnimationName				= string.Empty;
	public string			  mPistolasNinyoRecibirAguaAnimationName				= string.Empty;
	public string			  mPistolasRandalDisparoAguaAnimationName				= string.Empty;
	public string			  mPistolasRandalPincharGloboAnimationName				= string.Empty;
	public string			  mPistolasRandalIntercambioAnimationName				= string.Empty;
	public string			  mPistolasRandalRecibeAguaAnimationName				= string.Empty;
	public string			  mPistolasRandalRecibeClavoAnimationName				= string.Empty;
	public string			  mPistolasRandalRecibeClavoAguaAnimationName			= string.Empty;
	//-------------------------------------------------------------
	
	//-------------------------------------------------------------
	public InteractiveZone	mNinyoOdiosoNPC = null;
	public InteractiveZone	mGloboNinyo		= null;
	public InteractiveZone  mNinyoParchePlaca = null;
	//-------------------------------------------------------------
	
	private bool						mvDoCallbackAfterAnimationsEnd 	= false;
	/// <summary>
	/// Join flag for the balloon sequence, which runs two clips in parallel. Whichever of the two
	/// end handlers runs first sets it, and the other one invokes mvCallback.
	/// </summary>
	private bool						mvAllAnimationsEnded			= false;
	/// <summary>
	/// Completion callback of the sequence now playing; every Run method except RandalRecibePlaca
	/// overwrites it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback					= null;
	/// <summary>
	/// Kept apart from mvCallback so that the pickup in RandalRecibePlaca does not replace the
	/// callback of a duel sequence.
	/// </summary>
	private MultiplexedAnimation.Callback mvPlacaCallback				= null;
	/// <summary>
	/// Picks which smoke sprite a nail shot shows. It is shared by all three nail runs, and each
	/// run sets it to 1 on its own first call and adds one on later calls.
	/// </summary>
	private int							mvShootsCount					= 1;
	/// <summary>
	/// First-call markers, one per nail run; once cleared they are never set again, so only the
	/// first call of each run resets mvShootsCount.
	/// </summary>
	private bool						mvFirstTimeBoyShootNail1		= true;
	private bool						mvFirstTimeBoyShootNail2		= true;
	private bool						mvFirstTimeBoyShootNail3		= true;
	
	/// <summary>
	/// Boy fires the water gun. The Disparar clip plays first, then the Chorro1 stream clip, whose
	/// mojaRandal frame starts the player's soaked clip, and then the put-away clip. Because the
	/// flag is false, mvCallback fires when the put-away clip ends.
	/// </summary>
	public void RunBoyShootsWater1(MessageInfo.MessageParameters parameters)
	{
		mvCallback 						= parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd	= false;
		
		// The zones are switched off and hidden so that the sprite clips replace the boy and his
		// balloon; BoySavesWaterGunAnimationEndCallback turns them back on.
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mGloboNinyo.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = true;
		// Set before Play so that the end of this clip advances the chain. RunBoyShootsWater2 and
		// 3 assign their own handler to this same sprite.
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater1AnimationEndCallback; 
		mPistolasNinyoDisparoAguaDisparar.Play( mPistolasNinyoDisparoAguaDispararAnimationName );
	}

	/// <summary>
	/// Runs when Disparar ends. It leaves the Disparar sprite visible under the stream and starts
	/// Chorro1 with its keyframe and end handlers.
	/// </summary>
	public void BoyShootsWater1AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		// Cleared so that this shared sprite carries no stale handler into a later water run.
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaChorro1.renderer.enabled = true;
		mPistolasNinyoDisparoAguaChorro1.animationEventDelegate = WhaterStream1AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro1.animationCompleteDelegate = WhaterStream1AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro1.Play( mPistolasNinyoDisparoAguaChorro1AnimationName );
		
		//-----------------------------------------------------------------------------------------
		SoundReference.Play("DISPARO AGUA", null );
		//-----------------------------------------------------------------------------------------
	}
	
	/// <summary>
	/// Starts the player's soaked clip at the frame tagged mojaRandal, so the hit lines up with the
	/// stream; frames with other tags are ignored.
	/// </summary>
	public void WhaterStream1AnimationKeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if (frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();
		}	
	}

	/// <summary>
	/// Hides the gun and the stream sprites together, then moves on to the put-away clip. The
	/// player's soaked clip may still be playing at this point.
	/// </summary>
	public void WhaterStream1AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaChorro1.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro1.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = false;
		mPistolasNinyoDisparoAguaChorro1.renderer.enabled = false;
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Same chain as RunBoyShootsWater1, using the Chorro2 stream clip; the callback fires after
	/// the put-away clip.
	/// </summary>
	public void RunBoyShootsWater2(MessageInfo.MessageParameters parameters)
	{
		mvCallback 						= parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd	= false;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mGloboNinyo.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = true;
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater2AnimationEndCallback; 
		mPistolasNinyoDisparoAguaDisparar.Play( mPistolasNinyoDisparoAguaDispararAnimationName );
	}
	
	/// <summary>
	/// Starts the Chorro2 stream once Disparar ends, with the same sound and the same delegate
	/// pattern as the first variant.
	/// </summary>
	public void BoyShootsWater2AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaChorro2.renderer.enabled = true;
		mPistolasNinyoDisparoAguaChorro2.animationEventDelegate = WhaterStream2AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro2.animationCompleteDelegate = WhaterStream2AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro2.Play( mPistolasNinyoDisparoAguaChorro2AnimationName );

		//-----------------------------------------------------------------------------------------
		SoundReference.Play("DISPARO AGUA", null );
		//-----------------------------------------------------------------------------------------
	}
	
	/// <summary>
	/// Starts the player's soaked clip at the mojaRandal frame of Chorro2.
	/// </summary>
	public void WhaterStream2AnimationKeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if (frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();
		}
	}
	
	/// <summary>
	/// Hides the gun and the Chorro2 sprites, then plays the put-away clip.
	/// </summary>
	public void WhaterStream2AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaChorro2.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro2.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = false;
		mPistolasNinyoDisparoAguaChorro2.renderer.enabled = false;
		BoySavesWaterGun();
	}

	/// <summary>
	/// Third water variant. The flag is true here, so mvCallback fires when the player's soaked
	/// clip ends and not after the put-away clip. If Chorro3 has no mojaRandal frame, the callback
	/// never fires.
	/// </summary>
	public void RunBoyShootsWater3(MessageInfo.MessageParameters parameters)
	{
		mvCallback 						= parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd	= true;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mGloboNinyo.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = true;
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = BoyShootsWater3AnimationEndCallback; 
		mPistolasNinyoDisparoAguaDisparar.Play( mPistolasNinyoDisparoAguaDispararAnimationName );
	}
	
	/// <summary>
	/// Starts the Chorro3 stream once Disparar ends.
	/// </summary>
	public void BoyShootsWater3AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaDisparar.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaChorro3.renderer.enabled = true;
		mPistolasNinyoDisparoAguaChorro3.animationEventDelegate = WhaterStream3AnimationKeyFrameCallback;
		mPistolasNinyoDisparoAguaChorro3.animationCompleteDelegate = WhaterStream3AnimationEndCallback;
		mPistolasNinyoDisparoAguaChorro3.Play( mPistolasNinyoDisparoAguaChorro3AnimationName );
		
		//-----------------------------------------------------------------------------------------
		SoundReference.Play("DISPARO AGUA", null );
		//-----------------------------------------------------------------------------------------		
	}
	
	/// <summary>
	/// Starts the player's soaked clip at the mojaRandal frame of Chorro3; that clip's end handler
	/// carries this variant's callback.
	/// </summary>
	public void WhaterStream3AnimationKeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if (frame.eventInfo == "mojaRandal")
		{
			RandalReceivesWater();
		}	
	}
	
	/// <summary>
	/// Hides the gun and the Chorro3 sprites, then plays the put-away clip.
	/// </summary>
	public void WhaterStream3AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaChorro3.animationEventDelegate = null;
		mPistolasNinyoDisparoAguaChorro3.animationCompleteDelegate = null;
		
		mPistolasNinyoDisparoAguaDisparar.renderer.enabled = false;
		mPistolasNinyoDisparoAguaChorro3.renderer.enabled = false;
		BoySavesWaterGun();
	}
	
	/// <summary>
	/// Shared tail of the three water runs and of the empty-gun reaction; it plays the put-away
	/// clip and leaves the rest to its end handler.
	/// </summary>
	private void BoySavesWaterGun()
	{
		mPistolasNinyoDisparoAguaGuardar.animationCompleteDelegate = BoySavesWaterGunAnimationEndCallback; 
		mPistolasNinyoDisparoAguaGuardar.renderer.enabled = true;
		mPistolasNinyoDisparoAguaGuardar.Play( mPistolasNinyoDisparoAguaGuardarAnimationName );
	}
	
	/// <summary>
	/// Ends every water sequence on the boy's side by hiding the put-away sprite and restoring the
	/// boy and balloon zones.
	/// </summary>
	private void BoySavesWaterGunAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaGuardar.animationCompleteDelegate 	= null;
		mPistolasNinyoDisparoAguaGuardar.renderer.enabled 			= false;
		
		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );
		mGloboNinyo.SetVisibility( true );
		mNinyoParchePlaca.SetVisibility(false);
		
		// Skipped when the flag is true, because RandalReceivesWaterAnimationEndCallback fires the
		// callback in that case. That avoids a double invoke.
		if( mvDoCallbackAfterAnimationsEnd == false )
		{
			mvCallback.Invoke();
		}
	}
	
	/// <summary>
	/// Boy reacts to an empty water gun. The reaction clip plays with no sound and then hands over
	/// to BoySavesWaterGun; because the flag is false, the callback fires after the put-away clip.
	/// </summary>
	public void RunBoyReactsToEmpyWaterGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback 						= parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd	= false;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mGloboNinyo.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoAguaReaccion.renderer.enabled = true;
		mPistolasNinyoDisparoAguaReaccion.animationCompleteDelegate = BoyReactsToEmpyWaterGunAnimationEndCallback; 
		mPistolasNinyoDisparoAguaReaccion.Play( mPistolasNinyoDisparoAguaReaccionAnimationName );	
	}
	
	/// <summary>
	/// Hides the reaction sprite and passes control to the put-away clip, whose end handler
	/// restores the zones and invokes the callback.
	/// </summary>
	private void BoyReactsToEmpyWaterGunAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoAguaReaccion.animationCompleteDelegate = null;
		mPistolasNinyoDisparoAguaReaccion.renderer.enabled = false;
		
		BoySavesWaterGun();
	}

	/// <summary>
	/// First nail-gun shot. Unlike the water runs, it leaves mGloboNinyo and
	/// mvDoCallbackAfterAnimationsEnd untouched, and its end handler always invokes the callback.
	/// </summary>
	public void RunBoyShootsNail1(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false ); 
		mNinyoParchePlaca.SetVisibility(false);
		
		// For example, the first call sets the count to 1 and shows the Humo smoke, and a second
		// call makes it 2 and shows Humo2. A later first call of RunBoyShootsNail2 or 3 resets the
		// count to 1.
		if( mvFirstTimeBoyShootNail1 == true )
		{
			mvFirstTimeBoyShootNail1 = false;	
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		
		mPistolasNinyoDisparoClavo1.animationCompleteDelegate = BoyShootsNail1AnimationEndCallback;
		mPistolasNinyoDisparoClavo1.animationEventDelegate = BoyShootsNail1AnimationEventCallback;		
		mPistolasNinyoDisparoClavo1.renderer.enabled = true;				
		mPistolasNinyoDisparoClavo1.Play( mPistolasNinyoDisparoClavo1AnimationName );
	}
	
	/// <summary>
	/// At the frame tagged disparo, plays the shot sound and starts the smoke sprite for the
	/// current count.
	/// </summary>
	public void BoyShootsNail1AnimationEventCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("disparo") == true )
		{
			//-------------------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS", null );
			//-------------------------------------------------------------------------------------
			switch( mvShootsCount )
			{
				case 1:
				// Both smoke sprites share one end handler, which reads mvShootsCount again to
				// find the sprite to hide.
				mPistolasNinyoDisparoClavo1Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback1;
				mPistolasNinyoDisparoClavo1Humo.renderer.enabled = true;
				mPistolasNinyoDisparoClavo1Humo.Play( mPistolasNinyoDisparoClavo1HumoAnimationName );
				break;
				
				case 2:
				mPistolasNinyoDisparoClavo1Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback1;
				mPistolasNinyoDisparoClavo1Humo2.renderer.enabled = true;
				mPistolasNinyoDisparoClavo1Humo2.Play( mPistolasNinyoDisparoClavo1Humo2AnimationName );
				break;
			}
		}
	}
	
	/// <summary>
	/// Restores the boy and fires the callback when the shot clip ends, without waiting for the
	/// smoke clip. The smoke cleans itself up in NailSmokeAnimationEndCallback1.
	/// </summary>
	public void BoyShootsNail1AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavo1.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo1.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo1.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true ); 
		mNinyoParchePlaca.SetVisibility(false);
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Ignores its sprite argument and picks the sprite from mvShootsCount. It hides the right one
	/// only if the count has not changed since the smoke started.
	/// </summary>
	public void NailSmokeAnimationEndCallback1(  tk2dAnimatedSprite sprite, int id )
	{
		switch( mvShootsCount )
		{
			case 1:
			mPistolasNinyoDisparoClavo1Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo1Humo.renderer.enabled = false;
			break;
			
			case 2:
			mPistolasNinyoDisparoClavo1Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo1Humo2.renderer.enabled = false;
			break;
		}
	}

	/// <summary>
	/// Second nail shot clip. Its smoke has six variants, so counts 1 to 6 on repeated calls each
	/// show a different puff.
	/// </summary>
	public void RunBoyShootsNail2(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		if( mvFirstTimeBoyShootNail2 == true )
		{
			mvFirstTimeBoyShootNail2 = false;
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		
		mPistolasNinyoDisparoClavo2.animationCompleteDelegate = BoyShootsNail2AnimationEndCallback;
		mPistolasNinyoDisparoClavo2.animationEventDelegate = BoyShootsNail2AnimationEventCallback;		
		mPistolasNinyoDisparoClavo2.renderer.enabled = true;
		mPistolasNinyoDisparoClavo2.Play( mPistolasNinyoDisparoClavo2AnimationName );
	}
	
	/// <summary>
	/// At the disparo frame, plays the sound and starts smoke Humo to Humo6 for counts 1 to 6;
	/// counts above 6 show no smoke.
	/// </summary>
	public void BoyShootsNail2AnimationEventCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("disparo") == true )
		{
			//-------------------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS", null );
			//-------------------------------------------------------------------------------------
			switch( mvShootsCount )
			{
				case 1:
				mPistolasNinyoDisparoClavo2Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo.Play( mPistolasNinyoDisparoClavo2HumoAnimationName );
				break;
				
				case 2:
				mPistolasNinyoDisparoClavo2Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo2.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo2.Play( mPistolasNinyoDisparoClavo2Humo2AnimationName );
				break;
				
				case 3:
				mPistolasNinyoDisparoClavo2Humo3.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo3.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo3.Play( mPistolasNinyoDisparoClavo2Humo3AnimationName );
				break;
				
				case 4:
				mPistolasNinyoDisparoClavo2Humo4.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo4.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo4.Play( mPistolasNinyoDisparoClavo2Humo4AnimationName );
				break;
				
				case 5:
				mPistolasNinyoDisparoClavo2Humo5.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo5.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo5.Play( mPistolasNinyoDisparoClavo2Humo5AnimationName );
				break;
				
				case 6:
				mPistolasNinyoDisparoClavo2Humo6.animationCompleteDelegate = NailSmokeAnimationEndCallback2;
				mPistolasNinyoDisparoClavo2Humo6.renderer.enabled = true;
				mPistolasNinyoDisparoClavo2Humo6.Play( mPistolasNinyoDisparoClavo2Humo6AnimationName );
				break;
			}
		}
	}
	
	/// <summary>
	/// Restores the boy and invokes the callback as soon as the shot clip ends, as in the first
	/// nail run.
	/// </summary>
	public void BoyShootsNail2AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavo2.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo2.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo2.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true ); 
		mNinyoParchePlaca.SetVisibility(false);
		
		mvCallback.Invoke();
	}

	/// <summary>
	/// Hides the smoke sprite picked by the current mvShootsCount, using the same case mapping as
	/// the event handler.
	/// </summary>
	public void NailSmokeAnimationEndCallback2(  tk2dAnimatedSprite sprite, int id )
	{
		switch( mvShootsCount )
		{
			case 1:
			mPistolasNinyoDisparoClavo2Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo.renderer.enabled = false;
			break;
			
			case 2:
			mPistolasNinyoDisparoClavo2Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo2.renderer.enabled = false;
			break;	
			
			case 3:
			mPistolasNinyoDisparoClavo2Humo3.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo3.renderer.enabled = false;
			break;
			
			case 4:
			mPistolasNinyoDisparoClavo2Humo4.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo4.renderer.enabled = false;
			break;
			
			case 5:
			mPistolasNinyoDisparoClavo2Humo5.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo5.renderer.enabled = false;
			break;	
			
			case 6:
			mPistolasNinyoDisparoClavo2Humo6.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo2Humo6.renderer.enabled = false;
			break;
		}
	}
	
	/// <summary>
	/// Third nail shot clip, with two smoke variants for counts 1 and 2.
	/// </summary>
	public void RunBoyShootsNail3(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		if( mvFirstTimeBoyShootNail3 == true )
		{
			mvFirstTimeBoyShootNail3 = false;
			mvShootsCount = 1;
		}
		else
		{
			mvShootsCount += 1;
		}
		
		mPistolasNinyoDisparoClavo3.animationCompleteDelegate = BoyShootsNail3AnimationEndCallback;
		mPistolasNinyoDisparoClavo3.animationEventDelegate = BoyShootsNail3AnimationEventCallback;		
		mPistolasNinyoDisparoClavo3.renderer.enabled = true;
		mPistolasNinyoDisparoClavo3.Play( mPistolasNinyoDisparoClavo3AnimationName );
	}
	
	/// <summary>
	/// At the disparo frame, plays the sound and starts Humo or Humo2 for counts 1 or 2.
	/// </summary>
	public void BoyShootsNail3AnimationEventCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("disparo") == true )
		{
			//-------------------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS", null );
			//-------------------------------------------------------------------------------------
			
			switch( mvShootsCount )
			{
				case 1:
				mPistolasNinyoDisparoClavo3Humo.animationCompleteDelegate = NailSmokeAnimationEndCallback3;
				mPistolasNinyoDisparoClavo3Humo.renderer.enabled = true;
				mPistolasNinyoDisparoClavo3Humo.Play( mPistolasNinyoDisparoClavo3HumoAnimationName );
				break;
				
				case 2:
				mPistolasNinyoDisparoClavo3Humo2.animationCompleteDelegate = NailSmokeAnimationEndCallback3;
				mPistolasNinyoDisparoClavo3Humo2.renderer.enabled = true;
				mPistolasNinyoDisparoClavo3Humo2.Play( mPistolasNinyoDisparoClavo3Humo2AnimationName );
				break;
				
			}
		}
	}
	
	/// <summary>
	/// Restores the boy and invokes the callback when the third shot clip ends.
	/// </summary>
	public void BoyShootsNail3AnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavo3.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavo3.animationEventDelegate = null;
		mPistolasNinyoDisparoClavo3.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );
		mNinyoParchePlaca.SetVisibility(false); 
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Hides Humo or Humo2 according to the current count.
	/// </summary>
	public void NailSmokeAnimationEndCallback3(  tk2dAnimatedSprite sprite, int id )
	{
		switch( mvShootsCount )
		{
			case 1:
			mPistolasNinyoDisparoClavo3Humo.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo3Humo.renderer.enabled = false;
			break;
			
			case 2:
			mPistolasNinyoDisparoClavo3Humo2.animationCompleteDelegate = null;
			mPistolasNinyoDisparoClavo3Humo2.renderer.enabled = false;
			break;
		}
	}
	
	/// <summary>
	/// Boy shoots the player. The boy's end handler does not invoke the callback;
	/// RandalReceivesNailAnimationEndCallback invokes it once the player's hit clip ends. This flag
	/// setting stays in effect for later sequences.
	/// </summary>
	public void RunBoyShootsNailToRandal(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = true;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalAnimationEndCallback;	
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = BoyShootsNailToRandalAnimationKeyFrameCallback;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = true;
		mPistolasNinyoDisparoClavoRandal.Play( mPistolasNinyoDisparoClavoRandalAnimationName );
	}
	
	/// <summary>
	/// At the DisparoARandal frame, plays the shot sound and starts the player's nail-hit clip, so
	/// the hit follows the shot.
	/// </summary>
	private void BoyShootsNailToRandalAnimationKeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("DisparoARandal") == true )
		{
			//-------------------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS", null );
			//-------------------------------------------------------------------------------------
			RandalReceivesNail();
		}
	}

	/// <summary>
	/// Only restores the boy. The callback is left to the player's hit clip, which may end before
	/// or after this one.
	/// </summary>
	private void BoyShootsNailToRandalAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = null;	
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = null;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );	
		mNinyoParchePlaca.SetVisibility(false);
	}

	
	/// <summary>
	/// Boy pulls the trigger on an empty nail gun; the callback fires when the clip ends.
	/// </summary>
	public void RunBoyHasNoNailsInGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );	
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoClavoVacio.animationEventDelegate = RunBoyHasNoNailsInGunAnimationEventCallback;
		mPistolasNinyoDisparoClavoVacio.animationCompleteDelegate = RunBoyHasNoNailsInGunAnimationEndCallback;
		mPistolasNinyoDisparoClavoVacio.renderer.enabled = true;
		mPistolasNinyoDisparoClavoVacio.Play( mPistolasNinyoDisparoClavoVacioAnimationName );	
	}
	
	/// <summary>
	/// Plays the same click sound at either of the two tagged frames, so the clip clicks twice.
	/// </summary>
	public void RunBoyHasNoNailsInGunAnimationEventCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("clavosVacio1") == true )
		{
			//----------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS 2", null );	
			//----------------------------------------------------------
		}
		else if( frame.eventInfo.Equals("clavosVacio2") == true )
		{
			//--------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS 2", null );	
			//--------------------------------------------------------
		}
	}
	
	/// <summary>
	/// Clears only the complete delegate; the event delegate stays on this sprite until the next
	/// RunBoyHasNoNailsInGun assigns it again.
	/// </summary>
	public void RunBoyHasNoNailsInGunAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavoVacio.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavoVacio.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );	
		mNinyoParchePlaca.SetVisibility(false);
		
		mvCallback.Invoke();
	}

	/// <summary>
	/// Boy's soaked clip. It is started from the DisparoImpacto frame of the player's water shot,
	/// takes no callback and leaves the balloon zone as it is.
	/// </summary>
	public void BoyReceivesWater()
	{
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );	
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoRecibirAgua.animationCompleteDelegate = BoyReceivesWaterAnimationEndCallback;
		mPistolasNinyoRecibirAgua.renderer.enabled = true;
		mPistolasNinyoRecibirAgua.Play( mPistolasNinyoRecibirAguaAnimationName );	
	}
	
	/// <summary>
	/// Restores the boy zone; it touches no callback, since RandalShootsWaterAnimationEndCallback
	/// reports the end of the sequence.
	/// </summary>
	public void BoyReceivesWaterAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoRecibirAgua.animationCompleteDelegate = null;
		mPistolasNinyoRecibirAgua.renderer.enabled = false;
		
		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );	
		mNinyoParchePlaca.SetVisibility(false);
	}
	
	/// <summary>
	/// Invokes the callback at once without playing any clip, so the event script moves straight to
	/// its next step.
	/// </summary>
	public void RunGunsInterchange(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvCallback();
	}
	
	/// <summary>
	/// Player fires the water gun. The player character is switched off and hidden while his
	/// shooting clip plays. At the DisparoImpacto frame the boy's soaked clip starts in parallel.
	/// The callback fires when the player's clip ends, whether or not the boy's clip is still
	/// playing.
	/// </summary>
	public void RunRandalShootsWater(MessageInfo.MessageParameters parameters)
	{
		// 1. Darle toda la sesión a Randal
		// 2. Desactivar el zonasEvento de Randal y desactivar su render.
		// 3. Reproducir la animación de Randal.
		
		mvCallback = parameters.mCallback;
		
		// The end handler undoes these three calls in reverse order: status and renderer first,
		// then FastPuppetSwitch(true).
		CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL, null );
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mPistolasRandalDisparoAgua.renderer.enabled = true;
		mPistolasRandalDisparoAgua.animationCompleteDelegate = RandalShootsWaterAnimationEndCallback;	
		mPistolasRandalDisparoAgua.animationEventDelegate = RandalShootsWaterAnimationEventCallback;
		mPistolasRandalDisparoAgua.Play( mPistolasRandalDisparoAguaAnimationName );
	}
	
	/// <summary>
	/// At DisparoImpacto, starts the boy's soaked clip and plays the water sound.
	/// </summary>
	private void RandalShootsWaterAnimationEventCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("DisparoImpacto") == true )
		{
			BoyReceivesWater();
			//-------------------------------------------------------------------------
			SoundReference.Play("DISPARO AGUA",null );
			//-------------------------------------------------------------------------
		}
	}

		
	/// <summary>
	/// Clears only the complete delegate, then gives the character back and invokes the callback.
	/// </summary>
	private void RandalShootsWaterAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasRandalDisparoAgua.animationCompleteDelegate = null;
		mPistolasRandalDisparoAgua.renderer.enabled = false;
		
		// 1. Darle la sesión al cruzado
		// 2. Activar el zonasEvento de Randal y activar su render.
		// 3. Ponerle animación al cruzado
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Player shoots the boy's balloon. There is no FastPuppetSwitch here, only status and
	/// renderer. The player's clip and the boy's popped-balloon clip run in parallel, and
	/// mvAllAnimationsEnded makes the callback wait until both have ended.
	/// </summary>
	public void RunRandalShootsNailToAirBalloon(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mPistolasRandalPincharGlobo.renderer.enabled = true;
		mPistolasRandalPincharGlobo.animationCompleteDelegate = RandalShootsNailToAirBalloonAnimationEndCallback;	
		mPistolasRandalPincharGlobo.animationEventDelegate = RandalShootsNailToAirBalloonAnimationKeyFrameCallback;
		mPistolasRandalPincharGlobo.Play( mPistolasRandalPincharGloboAnimationName );
	}

	/// <summary>
	/// At disparoClavo, swaps the boy and balloon zones for the popped-balloon clip. At
	/// aprietaGatillo, plays the trigger sound only.
	/// </summary>
	private void RandalShootsNailToAirBalloonAnimationKeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo == "disparoClavo" )
		{
			mNinyoOdiosoNPC.SetStatus( false ); 	
			mNinyoOdiosoNPC.SetVisibility( false );
			mGloboNinyo.SetVisibility( false );
			mNinyoParchePlaca.SetVisibility(false);
			
			mPistolasNinyoGloboPinchado.animationCompleteDelegate = BoyGetsAirBalloonBrokenAnimationEndCallback;	
			mPistolasNinyoGloboPinchado.animationEventDelegate = BoyGetsAirBalloonBrokenAnimationkeyFrameCallback;
			mPistolasNinyoGloboPinchado.renderer.enabled = true;
			mPistolasNinyoGloboPinchado.Play( mPistolasNinyoGloboPinchadoAnimationName );
		}
		else if ( frame.eventInfo == "aprietaGatillo" ) 
		{
			//-------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS",null );
			//-------------------------------------------------------------------------
		}
	}
	
	/// <summary>
	/// Restores the player, then joins with the boy's clip: whichever end handler runs second
	/// invokes the callback.
	/// </summary>
	private void RandalShootsNailToAirBalloonAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasRandalPincharGlobo.animationCompleteDelegate = null;
		mPistolasRandalPincharGlobo.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		if( mvAllAnimationsEnded == false )
		{
			mvAllAnimationsEnded = true;	
		}
		else
		{
			mvCallback.Invoke();
		}
	}
	
	/// <summary>
	/// At globoSePincha, plays the pop sound and turns the balloon zone off. No handler in this
	/// class turns it back on, so the balloon stays gone after this sequence.
	/// </summary>
	private void BoyGetsAirBalloonBrokenAnimationkeyFrameCallback(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo == "globoSePincha" )
		{
			//----------------------------------------------------------------------------------------
			SoundReference.Play("Pinchar globo", null );
			//----------------------------------------------------------------------------------------
			mGloboNinyo.SetVisibility( false );
			mGloboNinyo.SetStatus(false);
		}
	}

	/// <summary>
	/// Restores the boy zone but not the balloon zone, then joins with the player's clip through
	/// mvAllAnimationsEnded.
	/// </summary>
	private void BoyGetsAirBalloonBrokenAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoGloboPinchado.animationCompleteDelegate = null;	
		mPistolasNinyoGloboPinchado.animationEventDelegate = null;
		mPistolasNinyoGloboPinchado.renderer.enabled = false;
		
		mNinyoOdiosoNPC.SetStatus( true ); 	
		mNinyoOdiosoNPC.SetVisibility( true );
		mNinyoParchePlaca.SetVisibility(false);
		
		if( mvAllAnimationsEnded == false )
		{
			mvAllAnimationsEnded = true;	
		}
		else
		{
			mvCallback.Invoke();
		}
	}

	/// <summary>
	/// Player's soaked clip, started from the mojaRandal frames of the three stream clips.
	/// </summary>
	private void RandalReceivesWater()
	{
		// 1. Darle toda la sesión a Randal
		// 2. Desactivar el zonasEvento de Randal y desactivar su render.
		// 3. Reproducir la animación de Randal.
		
		CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL, null );
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mPistolasRandalRecibeAgua.renderer.enabled = true;
		mPistolasRandalRecibeAgua.animationCompleteDelegate = RandalReceivesWaterAnimationEndCallback;	
		mPistolasRandalRecibeAgua.Play( mPistolasRandalRecibeAguaAnimationName );
	}
	
	/// <summary>
	/// Gives the character back, and invokes the callback only for sequences that set
	/// mvDoCallbackAfterAnimationsEnd, such as RunBoyShootsWater3.
	/// </summary>
	private void RandalReceivesWaterAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasRandalRecibeAgua.animationCompleteDelegate = null;
		mPistolasRandalRecibeAgua.renderer.enabled = false;
		
		// 1. Darle la sesión al cruzado
		// 2. Activar el zonasEvento de Randal y activar su render.
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
		
		if( mvDoCallbackAfterAnimationsEnd == true )
		{
			mvCallback.Invoke();
		}
	}
	
	/// <summary>
	/// Player's nail-hit clip, started from the DisparoARandal frame in RunBoyShootsNailToRandal.
	/// </summary>
	private void RandalReceivesNail()
	{
		// 1. Darle toda la sesión a Randal
		// 2. Desactivar el zonasEvento de Randal y desactivar su render.
		// 3. Reproducir la animación de Randal.
		
		CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL, null );
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mPistolasRandalRecibeClavo.animationCompleteDelegate = RandalReceivesNailAnimationEndCallback;	
		mPistolasRandalRecibeClavo.renderer.enabled = true;
		mPistolasRandalRecibeClavo.Play( mPistolasRandalRecibeClavoAnimationName );
	}
	
	/// <summary>
	/// Gives the character back and always invokes the callback, which ends
	/// RunBoyShootsNailToRandal.
	/// </summary>
	private void RandalReceivesNailAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasRandalRecibeClavo.animationCompleteDelegate = null;
		mPistolasRandalRecibeClavo.renderer.enabled = false;
		
		// 1. Darle la sesión al cruzado
		// 2. Activar el zonasEvento de Randal y activar su render.
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Starts the boy's nail shot and the player's combined nail-and-water hit clip at the same
	/// time, not on a keyframe. The callback fires when the player's clip ends. The boy's own end
	/// handler only restores the boy.
	/// </summary>
	private void RunBoyShootsNailToRandalWhenHeTriesToShootWater(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvDoCallbackAfterAnimationsEnd = true;
		
		mNinyoOdiosoNPC.SetStatus( false ); 
		mNinyoOdiosoNPC.SetVisibility( false );
		mNinyoParchePlaca.SetVisibility(false);
		
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalWhenHeTriesToShootWaterAnimationEndCallback;	
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = NailToRandalTryingToShootEvent;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = true;
		mPistolasNinyoDisparoClavoRandal.Play( mPistolasNinyoDisparoClavoRandalAnimationName );
		
		RandalReceivesNailWater();
	}
	
	/// <summary>
	/// Plays the shot sound only; the player's reaction is already running, because it was started
	/// together with this clip.
	/// </summary>
	private void NailToRandalTryingToShootEvent(  tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )	
	{
		if( frame.eventInfo.Equals("DisparoARandal") == true )
		{
			//-------------------------------------------------------------------------------------
			SoundReference.Play("PISTOLA GRAPAS", null );
			//-------------------------------------------------------------------------------------
		}
	}
	
	/// <summary>
	/// Restores the boy zone without invoking anything.
	/// </summary>
	private void BoyShootsNailToRandalWhenHeTriesToShootWaterAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = null;	
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = null;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = false;

		mNinyoOdiosoNPC.SetStatus( true ); 
		mNinyoOdiosoNPC.SetVisibility( true );	
		mNinyoParchePlaca.SetVisibility(false);
	}

	/// <summary>
	/// Unlike the other hit clips, skips FastPuppetSwitch and only switches off the character's
	/// status and renderer.
	/// </summary>
	private void RandalReceivesNailWater()
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mPistolasRandalRecibeClavoAgua.animationCompleteDelegate = RandalReceivesNailWaterAnimationEndCallback;	
		mPistolasRandalRecibeClavoAgua.renderer.enabled = true;
		mPistolasRandalRecibeClavoAgua.Play( mPistolasRandalRecibeClavoAguaAnimationName );
	}
	
	/// <summary>
	/// Restores the status and renderer and invokes the callback, which ends
	/// RunBoyShootsNailToRandalWhenHeTriesToShootWater.
	/// </summary>
	private void RandalReceivesNailWaterAnimationEndCallback(  tk2dAnimatedSprite sprite, int id )
	{
		mPistolasRandalRecibeClavoAgua.animationCompleteDelegate = null;
		mPistolasRandalRecibeClavoAgua.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		
		mvCallback.Invoke();
	}
	
	/// <summary>
	/// Shows the named patch zone and has the player play a pickup animation; PickupPlacaCallback
	/// then completes the step through mvPlacaCallback.
	/// </summary>
	public void RandalRecibePlaca( MessageInfo.MessageParameters parameters  )
	{
		mvPlacaCallback = parameters.mCallback;
		
		IZonesManager.SetZoneVisibility( "ninyo_placa_metro4", true );
		
		CharacterController2D.GetCharacter().FastPuppetSwitch( false, IEvent.EventMode.NORMAL, null );
		CharacterController2D.GetCharacter().PickUp( CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP, PickupPlacaCallback, null );
	}
	
	/// <summary>
	/// Called by the character's pickup animation. It restores the puppet, invokes the stored
	/// pickup callback, then clears it so that each RandalRecibePlaca call pairs with one callback.
	/// </summary>
	public void PickupPlacaCallback()
	{
		//-------------------------------------------------------------------------------
		SoundReference.Play("Coger", null );
		//-------------------------------------------------------------------------------
		
		CharacterController2D.GetCharacter().FastPuppetSwitch( true, IEvent.EventMode.NORMAL, null );
		mvPlacaCallback.Invoke();
		mvPlacaCallback = null;
	}
}
