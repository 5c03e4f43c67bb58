/*
 * Runs a scripted bar conversation as a chain of callbacks. Dialogs 125900 and 126200 repeat until
 * the required answers have all been picked. TextFade then shows a phrase over a screen fade and
 * moves to the next step. The methods that take MessageParameters each start a tk2d animation and
 * keep parameters.mCallback in mvAnimationCallback. The matching completion handler restores zone
 * and character visibility, clears that field and then calls the callback. That one field holds a
 * single pending continuation, so these sequences must run one at a time. Failure branches set
 * "FalloConversacionFinal", play a rewind video and reset the scene. The one-try achievement
 * unlocks only while that flag is unset.
 */
using UnityEngine;
using System.Collections;

public class ConversacionFinalBar : MonoBehaviour
{
	public Transform mRandalConv;
	public Transform mMattConv;
	public tk2dTextMesh mText;
	public tk2dAnimatedSprite mMattLevantarse;
	public tk2dAnimatedSprite mMattLevantarseAVomitar;
	public tk2dAnimatedSprite mSallyAgarron;
	public tk2dAnimatedSprite mSallyBirraMatt;
	public tk2dAnimatedSprite mSallyOjosRojos;
	public tk2dAnimatedSprite mSallyPatada;
	public tk2dAnimatedSprite mRandalSentarse;
	public tk2dAnimatedSprite mJinetesSprite;
	public tk2dAnimatedSprite mRandalLanzaCerveza;
	public tk2dSprite mRandalLanzaCervezaEstatico;
	public InteractiveZone mLaMuerteNPC;
	public InteractiveZone mLaPesteNPC;
	public InteractiveZone mElHambreNPC;
	public InteractiveZone mLaGuerraNPC;
	public tk2dSpriteCollectionData mMattCollectionBarra;
	public tk2dAnimatedSprite mElaineServir;
	public CharacterCinematicInterface mRandalCinematicInterface;
	public CharacterCinematicInterface mMattCinematicInterface;
	public PupilControl mSallyPupils;
	public Transform mFrozenSallyTarget;

	/// <summary>
	/// Phrase ids looked up through XMLTextReader by TextFadeCoroutine for the two time-skip cards.
	/// </summary>
	public int mHalfHourPhraseID = 70210710;
	public int m5RoundsPhraseID = 70210822;
	/// <summary>
	/// Seconds for the SecondaryCamera fade out and fade in. The last wait before the fade callback
	/// is mFadeLength-0.5, which is 0.1 s at the default.
	/// </summary>
	public float mFadeLength = 0.6f;
	public float mTextDuration = 4;
	public float mTextStartTime = 1.1f;
	/// <summary>
	/// Alpha units per second. At 2, each text fade in or out takes about 0.5 s.
	/// </summary>
	public float mTextFadeSpeed = 2;
	public float mAfterTextTime = 0.8f;

	MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Set by TextFade. mvFadeCallback runs once the screen has faded back in. mvFadeOutCallback
	/// runs once while the screen is dark and is then cleared.
	/// </summary>
	FadeCallback mvFadeCallback;
	FadeCallback mvFadeOutCallback;
	/// <summary>
	/// Continuation for the animation sequence in progress. Each completion handler copies it,
	/// nulls the field and only then invokes the copy.
	/// </summary>
	MultiplexedAnimation.Callback mvAnimationCallback;

	/// <summary>
	/// parameters.mCallback is called right away, so the sender goes on while events 701954,
	/// 7011257, 7011258 and 7011257 run in order before the first dialog.
	/// </summary>
	public void ConversacionFinal(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push( InputManager.LOCK_ACTION );
		parameters.mCallback();

		mMattConv.gameObject.SetActive( true );
		IZonesManager.SetZoneVisibility("Sally_barNpc7", true);
		IZonesManager.SetZoneStatus("Sally_barNpc7", true);

		IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldas7", false );
		IZonesManager.SetZoneStatus("Otro Randal_BarEspaldas7", false );
		IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false );
		IZonesManager.SetZoneStatus("Otro Randal_Bar7", false );

		// Each Persistence event starts the next one from its completion callback; the cancelled
		// flag is not checked at any step.
		Persistence.GetEvent( 701954 ).ExecuteActions( IEvent.EventMode.NORMAL, Callback701954, null );
	}

	public void Callback701954( bool cancelled )
	{
		Persistence.GetEvent( 7011257 ).ExecuteActions( IEvent.EventMode.NORMAL, Callback7011257, null );
	}

	public void Callback7011257( bool cancelled )
	{
		Persistence.GetEvent( 7011258 ).ExecuteActions( IEvent.EventMode.NORMAL, CheckPoint1, null );
	}

	/// <summary>
	/// Re-entry point for the first dialog. Cancelling the dialog returns here and replays event
	/// 7011257 before showing dialog 125900 again.
	/// </summary>
	public void CheckPoint1( bool cancelled )
	{
		Persistence.GetEvent( 7011257 ).ExecuteActions( IEvent.EventMode.NORMAL, CheckPoint1_1, null );
	}

	public void CheckPoint1_1( bool cancelled )
	{
		// The selected argument passed to CheckPoint1_2 is ignored; the answer is read back
		// through DialogManager.GetLastAbsoluteIndex.
		DialogManager.ShowDialog( 125900, true, CheckPoint1_2 );
	}

	public void CheckPoint1_2(int selected)
	{
		// The action lock is pushed again on every answer, before any branch runs.
		InputManager.Push( InputManager.LOCK_ACTION );

		//El cancelar el dialogo es la opcion 2
		if( DialogManager.GetLastAbsoluteIndex() == 2 )
		{
			CheckPoint1( false );
		}
		else
		{
			Dialog lDialog = DialogManager.GetInstance().GetDialog( 125900 );
			// The dialog comes back until options 0, 1 and 3 have all been chosen, in any order.
			// For example, choosing 0 and then 3 shows it again; choosing 1 next goes to the
			// half-hour text.
			if( lDialog.AllChosen( new int[]{0,1,3} ) )
			{
				// HalfHourFadedChanges swaps props while the screen is dark. HalfHourLater
				// continues after the fade back in.
				TextFade( mHalfHourPhraseID, HalfHourLater, HalfHourFadedChanges );
			}
			else
			{
				DialogManager.ShowDialog( 125900, true, CheckPoint1_2 );
			}
		}
	}

	/// <summary>
	/// Runs under the black screen, so the jug zones change without the player seeing it.
	/// </summary>
	public void HalfHourFadedChanges()
	{
		IZonesManager.SetZoneVisibility("jarras_media_hora_7", true);
		IZonesManager.SetZoneVisibility("jarra_vacia_matt_7", false);
	}

	public void HalfHourLater()
	{
		// -1 is a sentinel that forces the event 7011261 branch in CheckPoint2 no matter what
		// dialog index was last recorded.
		CheckPoint2( -1 );
	}

	public void CheckPoint2( int selected )
	{
		InputManager.Push( InputManager.LOCK_ACTION );

		// Entry through -1 and answer index 0 both replay event 7011261 and then dialog 126200.
		// Other answers are checked against the required set.
		if( (selected == -1) || (DialogManager.GetLastAbsoluteIndex() == 0) )
		{
			Persistence.GetEvent( 7011261  ).ExecuteActions( IEvent.EventMode.NORMAL, Callback7011261, null);
		}
		else
		{
			Dialog lDialog = DialogManager.GetInstance().GetDialog( 126200 );
			// As with the first dialog, options 1, 2 and 3 must all have been picked before the
			// five-rounds text plays.
			if( lDialog.AllChosen( new int[]{1,2,3} ) )
			{
				TextFade( m5RoundsPhraseID, CheckPoint2End, CheckPoint2FadedChanges );
			}
			else
			{
				DialogManager.ShowDialog( 126200, true, CheckPoint2 );
			}
		}
	}

	/// <summary>
	/// Runs while the screen is dark. It replaces the half-hour jugs with the five-rounds ones and
	/// changes the head sway, eyelids and pupils of both cinematic characters.
	/// </summary>
	public void CheckPoint2FadedChanges()
	{
		IZonesManager.SetZoneVisibility("jarras_media_hora_7", false);
		IZonesManager.SetZoneVisibility("jarras_5_rondas_7", true);

		mRandalCinematicInterface.mBodyParts.mHeadController.StartSway(-15, -9, 5, true);
		mRandalCinematicInterface.mBodyParts.mEyelidControl.SetTopEyelid(0.9f );
		mRandalCinematicInterface.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
		mRandalCinematicInterface.mBodyParts.mPupilControl.NewSpeaker( mMattCinematicInterface.mEyeTransform );

		mMattCinematicInterface.mBodyParts.mHeadController.StartSway( -10, 18, 10, true );
		mMattCinematicInterface.mBodyParts.mEyelidControl.SetTopEyelid(0.8f );
		mMattCinematicInterface.mBodyParts.mEyelidControl.SetBottomEyelid( 0.9f );
		mMattCinematicInterface.mBodyParts.mPupilControl.SwayMode(true, 35, 10, new Vector4(9,2,-11,-2), true );

		// The flag is set only by the two rewind branches, so the achievement unlocks only if
		// neither rewind happened.
		if( !GameData.IsSetVariable("FalloConversacionFinal") )
		{
			SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_19_FINAL_CONVERSATION_ONE_TRY);
		}
	}

	public void Callback7011261( bool cancelled )
	{
		DialogManager.ShowDialog( 126200, true, CheckPoint2 );
	}

	/// <summary>
	/// After the five-rounds text, event 7011264 runs and its callback loads level
	/// "callejonBarCinematica_7".
	/// </summary>
	public void CheckPoint2End()
	{
		Persistence.GetEvent( 7011264 ).ExecuteActions( IEvent.EventMode.NORMAL, Callback7011264, null );
	}

	public void Callback7011264( bool cancelled )
	{
		GameData.ChangeLevel( "callejonBarCinematica_7", true, null );
	}

	/// <summary>
	/// Switches the camera to cinematic mode and releases the message at once, then eases toward x
	/// 1001.659.
	/// </summary>
	public void MoverCamara(MessageInfo.MessageParameters parameters)
	{
		Camera2D.sInstance.SwitchToCinematic();

		parameters.mCallback();

		float lTime = 2;
		// The move takes longer from farther left. For a player at x 300 it takes 3.6 s; at x 325
		// or more it takes 2 s.
		if( CharacterController2D.GetCharacter().transform.position.x < 325 )
		{
			lTime = 3.6f;
		}

		CinematicCamera.sInstance.MoveWithEasing( new Vector3(1001.659f,0,-10), lTime, Vector2.zero, 0.2f, 0.2f  );
	}

	//----------- SALLY OJOS ROJOS -----------

	public void SallyOjosRojos(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;
		// Codes for SetCharactersStatus are 0 hide, 1 show and 2 leave unchanged. Here only the
		// Sally zone is hidden, because the animated sprite draws her.
		SetCharactersStatus(2, 0, 2);

		mSallyOjosRojos.renderer.enabled = true;
		// mSallyOjosRojos plays two clips with different completion handlers, so both delegates
		// are assigned again before each Play.
		mSallyOjosRojos.animationEventDelegate = SallyOjosRojosEvents;
		mSallyOjosRojos.animationCompleteDelegate = SallyOjosRojosEnd;
		mSallyOjosRojos.Play("SallyOjosRojos");
	}

	public void SallyOjosRojosEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo.Equals("fuego") )
		{
			SoundReference.Play( "FuegoOjosSally" );
		}
		else if( frame.eventInfo.Equals("fuegoApagar") )
		{
			SoundReference.Play( "FuegoOjosSallyApagar" );
		}
	}

	public void SallyOjosRojosEnd(tk2dAnimatedSprite sprite, int id)
	{
		// The static red-eyed zone holds the pose after the clip, until SallyOjosRojosVolver hides
		// it.
		IZonesManager.SetZoneVisibility("Sally_barNpcOjosRojos", true);
		IZonesManager.SetZoneStatus("Sally_barNpcOjosRojos", true);

		mSallyOjosRojos.renderer.enabled = false;

		// The field is cleared before the call so that a callback which starts another sequence
		// keeps its own stored continuation.
		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- SALLY OJOS ROJOS VOLVER -----------

	public void SallyOjosRojosVolver(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		// Hides the static red-eyed pose so that only the reverse clip is drawn.
		IZonesManager.SetZoneVisibility("Sally_barNpcOjosRojos", false);
		IZonesManager.SetZoneStatus("Sally_barNpcOjosRojos", false);

		mSallyOjosRojos.renderer.enabled = true;
		mSallyOjosRojos.animationEventDelegate = SallyOjosRojosEvents;
		mSallyOjosRojos.animationCompleteDelegate = SallyOjosRojosVolverEnd;
		mSallyOjosRojos.Play("SallyOjosRojosVolver");
	}

	public void SallyOjosRojosVolverEnd(tk2dAnimatedSprite sprite, int id)
	{
		SetCharactersStatus(2, 1, 2);
		mSallyOjosRojos.renderer.enabled = false;

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- RANDAL SIENTA -----------

	public void RandalSienta(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		// The controllable character is disabled, hidden and locked against switching.
		// mRandalSentarse then draws the sit-down.
		CharacterController2D.GetCharacter().FastPuppetSwitch( false );
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock( true );

		mRandalSentarse.renderer.enabled = true;
		mRandalSentarse.Play();

		SoundReference.Play("sentarseEnSilla");
		mRandalSentarse.animationCompleteDelegate = RandalSientaEnd;
	}

	public void RandalSientaEnd(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("jarra_media_randal_7", false);
		// Shows mRandalConv (code 1) and leaves Sally and Matt as they are.
		SetCharactersStatus(1, 2, 2);

		mRandalSentarse.renderer.enabled = false;

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- SALLY PATADA RANDAL -----------

	public void SallyPatada(MessageInfo.MessageParameters parameters)
	{
		// Same store-play-complete pattern: SallyPatadaEnd shows Randal and Sally again and then
		// releases the callback.
		mvAnimationCallback = parameters.mCallback;

		SetCharactersStatus(0, 0, 2);

		mSallyPatada.renderer.enabled = true;
		mSallyPatada.animationEventDelegate = SallyPatadaEvent;
		mSallyPatada.animationCompleteDelegate = SallyPatadaEnd;
		mSallyPatada.Play("SallyPatadaRandal");
	}

	public void SallyPatadaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo.Equals("golpe") )
		{
			SoundReference.Play("PatadaSally");
		}
	}

	public void SallyPatadaEnd(tk2dAnimatedSprite sprite, int id)
	{
		SetCharactersStatus(1, 1, 2);
		mSallyPatada.renderer.enabled = false;

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- MATT LEVANTA CERVEZA -----------

	public void MattLevantaCerveza(MessageInfo.MessageParameters parameters)
	{
		// No completion delegate is set here. The callback is released by SallyAgarronEnd, which
		// starts from this clip's "Agarrar" frame event.
		mvAnimationCallback = parameters.mCallback;

		SetCharactersStatus(2, 2, 0);

		mMattLevantarse.renderer.enabled = true;
		mMattLevantarse.animationEventDelegate = MattLevantarseEvents;
		mMattLevantarse.Play("MattBarraIr");
	}

	public void MattLevantarseEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Starts Sally's grab clip alongside Matt's walk, hiding the Randal and Sally conversation
		// objects that the grab clip draws.
		if( frame.eventInfo == "Agarrar" )
		{
			SetCharactersStatus(0, 0, 2);
			mSallyAgarron.renderer.enabled = true;
			mSallyAgarron.animationEventDelegate = SallyAgarronEvent;
			mSallyAgarron.animationCompleteDelegate = SallyAgarronEnd;
			mSallyAgarron.Play("SallyAgarronRandal");
		}
		else if( frame.eventInfo.ToLower() == "cambiarz" )
		{
			SoundReference.Play("Pasos");
			mMattLevantarse.transform.position = new Vector3(mMattLevantarse.transform.position.x,
			                                                 mMattLevantarse.transform.position.y,
			                                                 250);
		}
		else if( frame.eventInfo == "seLevanta" )
		{
			SoundReference.Play("levantarse");
		}
		else if( frame.eventInfo == "finPasos" )
		{
			SoundReference.Stop("Pasos");
		}
		else if( frame.eventInfo == "jarraVacia" )
		{
			// Shows the empty jug left behind at this point of the walk.
			IZonesManager.SetZoneVisibility("jarra_vacia_matt_7", true);
		}
	}

	public void SallyAgarronEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo == "fuego" )
		{
			SoundReference.Play("FuegoOjosSally");
		}
		else if( frame.eventInfo == "seLevantaSilla" )
		{
			SoundReference.Play("levantarse");
		}
		else if( frame.eventInfo == "agarron" )
		{
			SoundReference.Play("AgarronSally");
		}
		else if( frame.eventInfo == "sueltaRandal" )
		{
			SoundReference.Play("SallySueltaRandal");
		}
		else if( frame.eventInfo == "seSienta" )
		{
			SoundReference.Play("sentarseEnSilla");
		}
		else if( frame.eventInfo == "fuegoFin" )
		{
			SoundReference.Play("FuegoOjosSallyApagar");
		}
	}

	public void SallyAgarronEnd(tk2dAnimatedSprite sprite, int id)
	{
		mSallyAgarron.renderer.enabled = false;
		// Ends on the static grab-pose zones, which stay until SallySueltaRandal hides them.
		SetAgarronCharactersStatus(1, 1);

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- SALLY SUELTA RANDAL -----------

	public void SallySueltaRandal(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		// Hides the static grab pose so that the release clip alone draws both characters.
		SetAgarronCharactersStatus(0, 0);
		
		mSallyAgarron.renderer.enabled = true;
		mSallyAgarron.animationEventDelegate = SallyAgarronEvent;
		mSallyAgarron.animationCompleteDelegate = SallyAgarronSoltarEnd;
		mSallyAgarron.Play("SallyAgarronRandalSoltar");
	}

	public void SallyAgarronSoltarEnd(tk2dAnimatedSprite sprite, int id)
	{
		mSallyAgarron.renderer.enabled = false;
		// After the release, Randal and Sally conversation objects come back and Matt stays as he
		// is.
		SetCharactersStatus(1, 1, 2);

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- MATT VUELVE -----------

	public void MattVolver(MessageInfo.MessageParameters parameters)
	{
		// Two clips take part. Elaine's serving clip starts Matt's return clip from a frame event,
		// and only Matt's completion releases the stored callback.
		mvAnimationCallback = parameters.mCallback;

		mMattLevantarse.renderer.enabled = true;
		mMattLevantarse.animationCompleteDelegate = MattBarraVolverEnd;
		mMattLevantarse.animationEventDelegate = MattVolverEvents;

		// Elaine sirve la bebida en la barra
		IZonesManager.SetZoneVisibility( "Elaine_7", false );
		IZonesManager.SetZoneStatus( "Elaine_7", false );

		mElaineServir.renderer.enabled = true;
		mElaineServir.animationCompleteDelegate = ElaineBeerComplete;
		mElaineServir.animationEventDelegate = ElaineBeerEvents;
		mElaineServir.Play("ElaineSirveBebidaMatt");
	}

	public void ElaineBeerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Matt's return starts at this frame, so it lines up with the serve.
		if( frame.eventInfo == "MattBarraVolver"  )
		{
			mMattLevantarse.Play("MattBarraVolver");
		}
	}

	public void ElaineBeerComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Elaine's delegates are cleared so that later use of mElaineServir does not reach these
		// handlers.
		mElaineServir.animationCompleteDelegate = null;
		mElaineServir.animationEventDelegate = null;
		mElaineServir.renderer.enabled = false;

		IZonesManager.SetZoneVisibility( "Elaine_7", true );
		IZonesManager.SetZoneStatus( "Elaine_7", true );
	}

	public void MattVolverEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo.ToLower() == "cambiarz" )
		{
			SoundReference.Stop("Pasos");
			// Returns the sprite to z 14.71542 from the 250 set during the outward walk.
			mMattLevantarse.transform.position = new Vector3(mMattLevantarse.transform.position.x,
			                                                 mMattLevantarse.transform.position.y,
			                                                 14.71542f);
		}
		else if( frame.eventInfo == "cogeBirra" )
		{
			SoundReference.Play("Coger");
		}
		else if( frame.eventInfo == "pasos" )
		{
			SoundReference.Play("Pasos");
		}
		else if( frame.eventInfo == "seSienta" )
		{
			SoundReference.Play("sentarseEnSilla");
		}
	}

	public void MattBarraVolverEnd(tk2dAnimatedSprite sprite, int id)
	{

		mMattLevantarse.renderer.enabled = false;
		// Only Matt's conversation object comes back, as he sits down again.
		SetCharactersStatus(2, 2, 1);

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//----------- CERVEZA EN LA CARA -----------

	public void CervezaCara(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		// All three conversation objects are hidden while the throw clip draws the scene.
		SetCharactersStatus(0, 0, 0);

		mRandalLanzaCerveza.renderer.enabled = true;
		mRandalLanzaCerveza.animationEventDelegate = CervezaCaraEvent;
		mRandalLanzaCerveza.animationCompleteDelegate = CervezaCaraEnd;
		mRandalLanzaCerveza.Play();
	}

	public void CervezaCaraEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo == "lanzaBirra" )
		{
			SoundReference.Play("LanzarCerveza");
		}
	}

	public void CervezaCaraEnd(tk2dAnimatedSprite sprite, int id)
	{
		// The static throw sprite keeps the final pose while the riders' entrance plays.
		mRandalLanzaCervezaEstatico.renderer.enabled = true;
		mRandalLanzaCerveza.renderer.enabled = false;

		SetCharactersStatus(1, 2, 2);
		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = CervezaCaraJinetesDentro;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesEntrada");

		// Background NPCs and Elaine are swapped for static zones, and Sally's pupils are fixed on
		// mFrozenSallyTarget, until the exit handler reverses both.
		SetStaticNPCs(true);
		SetStaticSally(true);
	}

	/// <summary>
	/// The stored callback is released only after the riders' clip ends and their four interactive
	/// NPCs are on.
	/// </summary>
	public void CervezaCaraJinetesDentro(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;
	
		mLaMuerteNPC.SetStatus( true );
		mLaMuerteNPC.SetVisibility( true );
		mLaPesteNPC.SetStatus( true );
		mLaPesteNPC.SetVisibility( true );
		mElHambreNPC.SetStatus( true );
		mElHambreNPC.SetVisibility( true );
		mLaGuerraNPC.SetStatus( true );
		mLaGuerraNPC.SetVisibility( true );

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	/// <summary>
	/// Turns the four rider NPCs off and plays the exit clip. The callback from this message is
	/// released later by RebobinadoEnd.
	/// </summary>
	public void CervezaCaraJinetesFuera(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		mLaMuerteNPC.SetStatus( false );
		mLaMuerteNPC.SetVisibility( false );
		mLaPesteNPC.SetStatus( false );
		mLaPesteNPC.SetVisibility( false );
		mElHambreNPC.SetStatus( false );
		mElHambreNPC.SetVisibility( false );
		mLaGuerraNPC.SetStatus( false );
		mLaGuerraNPC.SetVisibility( false );

		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = CervezaCaraJinetesFueraEnd;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesSalida");
	}

	public void CervezaCaraJinetesFueraEnd(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;
		mJinetesSprite.animationCompleteDelegate = null;

		// SetCheckPoint1 runs now and again in RebobinadoEnd. The callback waits until the
		// "Rebobinado" video ends.
		VideoPlayer.PlayVideo("Rebobinado", RebobinadoEnd, 1, true );

		SetCheckPoint1();
		SetStaticNPCs(false);
		SetStaticSally(false);

		mRandalLanzaCervezaEstatico.renderer.enabled = false;
	}

	/// <summary>
	/// Resets the scene to the first checkpoint: Randal and Sally shown, Matt's conversation object
	/// hidden, grab zones hidden, and mMattLevantarse shown at z 250 on frame "Matt a barra0055" of
	/// mMattCollectionBarra.
	/// </summary>
	public void SetCheckPoint1()
	{
		SetCharactersStatus(1, 1, 0);
		SetAgarronCharactersStatus(0, 0);

		mMattLevantarse.renderer.enabled = true;
		mMattLevantarse.transform.position = new Vector3(mMattLevantarse.transform.position.x,
		                                                 mMattLevantarse.transform.position.y,
		                                                 250);
		
		mMattLevantarse.SwitchCollectionAndSprite(mMattCollectionBarra, "Matt a barra0055");
	}

	public void RebobinadoEnd()
	{
		SetCheckPoint1();

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//---------- PORTAZO KARTS ----------

	public void OpcionKarts(MessageInfo.MessageParameters parameters)
	{
		// Same rider entrance as CervezaCaraEnd, but without the beer throw.
		// OpcionKartsJinetesDentro releases the callback.
		mvAnimationCallback = parameters.mCallback;

		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = OpcionKartsJinetesDentro;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesEntrada");

		SetStaticNPCs(true);
		SetStaticSally(true);
	}

	public void OpcionKartsJinetesDentro(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;

		mLaMuerteNPC.SetStatus( true );
		mLaMuerteNPC.SetVisibility( true );
		mLaPesteNPC.SetStatus( true );
		mLaPesteNPC.SetVisibility( true );
		mElHambreNPC.SetStatus( true );
		mElHambreNPC.SetVisibility( true );
		mLaGuerraNPC.SetStatus( true );
		mLaGuerraNPC.SetVisibility( true );

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	public void OpcionKartsRebobina(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		mLaMuerteNPC.SetStatus( false );
		mLaMuerteNPC.SetVisibility( false );
		mLaPesteNPC.SetStatus( false );
		mLaPesteNPC.SetVisibility( false );
		mElHambreNPC.SetStatus( false );
		mElHambreNPC.SetVisibility( false );
		mLaGuerraNPC.SetStatus( false );
		mLaGuerraNPC.SetVisibility( false );
		
		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = OpcionKartsFueraEnd;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesSalida");
	}

	public void OpcionKartsFueraEnd(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;
		mJinetesSprite.animationCompleteDelegate = null;

		// Marks the failure that blocks the one-try achievement before the rewind video plays.
		GameData.SetVariable("FalloConversacionFinal");
		VideoPlayer.PlayVideo("Rebobinado1", RebobinadoEnd, 1, true );
		
		SetCheckPoint1();
		SetStaticNPCs(false);
		SetStaticSally(false);
		
		mRandalLanzaCervezaEstatico.renderer.enabled = false;
	}

	public void JinetesFeria(MessageInfo.MessageParameters parameters)
	{
		// A third copy of the rider entrance, ending with the four NPCs active and the callback
		// released.
		mvAnimationCallback = parameters.mCallback;
		
		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = JinetesFeriaDentro;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesEntrada");
		
		SetStaticNPCs(true);
		SetStaticSally(true);
	}
	
	public void JinetesFeriaDentro(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;
		
		mLaMuerteNPC.SetStatus( true );
		mLaMuerteNPC.SetVisibility( true );
		mLaPesteNPC.SetStatus( true );
		mLaPesteNPC.SetVisibility( true );
		mElHambreNPC.SetStatus( true );
		mElHambreNPC.SetVisibility( true );
		mLaGuerraNPC.SetStatus( true );
		mLaGuerraNPC.SetVisibility( true );
		
		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}
	
	public void JinetesFeriaRebobina(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;
		
		mLaMuerteNPC.SetStatus( false );
		mLaMuerteNPC.SetVisibility( false );
		mLaPesteNPC.SetStatus( false );
		mLaPesteNPC.SetVisibility( false );
		mElHambreNPC.SetStatus( false );
		mElHambreNPC.SetVisibility( false );
		mLaGuerraNPC.SetStatus( false );
		mLaGuerraNPC.SetVisibility( false );
		
		mJinetesSprite.renderer.enabled = true;
		mJinetesSprite.animationCompleteDelegate = JinetesFeriaFueraEnd;
		SoundReference.Play("JinetesAparecenSalen");
		mJinetesSprite.Play("JinetesSalida");
	}
	
	public void JinetesFeriaFueraEnd(tk2dAnimatedSprite sprite, int id)
	{
		mJinetesSprite.renderer.enabled = false;
		mJinetesSprite.animationCompleteDelegate = null;
		
		// This rewind also sets the failure flag. It plays "Rebobinado2", and its end handler does
		// not reset to checkpoint 1.
		GameData.SetVariable("FalloConversacionFinal");
		VideoPlayer.PlayVideo("Rebobinado2", Rebobinado2End, 1, true );
		
		mRandalLanzaCervezaEstatico.renderer.enabled = false;
		SetStaticNPCs(false);
		SetStaticSally(false);
	}

	public void Rebobinado2End()
	{
		// Shows all three conversation objects instead of calling SetCheckPoint1.
		SetCharactersStatus(1, 1, 1);

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//-----------SALLY OBLIGA MATT-----------

	public void SallyObligaMatt(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;

		// All three are hidden, because mSallyBirraMatt draws the whole group.
		SetCharactersStatus(0, 0, 0);

		mSallyBirraMatt.renderer.enabled = true;
		mSallyBirraMatt.animationEventDelegate =  SallyObligaMattEvent;
		mSallyBirraMatt.animationCompleteDelegate =  SallyObligaMattEnd;
		mSallyBirraMatt.Play();
	}

	public void SallyObligaMattEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo.Equals("fuego") )
		{
			SoundReference.Play("FuegoOjosSally");
		}
		else if( frame.eventInfo.Equals("agarron") )
		{
			SoundReference.Play("AgarronSally");
		}
		else if( frame.eventInfo.Equals("cogerBirra") )
		{
			SoundReference.Play("Coger");
		}
		else if( frame.eventInfo.Equals("arcada") )
		{
			SoundReference.Play("arcada");
		}
		else if( frame.eventInfo.Equals("fuegoFin") )
		{
			SoundReference.Play("FuegoOjosSallyApagar");
		}
		else if( frame.eventInfo.Equals("chorro") )
		{
			SoundReference.Play("ChorroCervezaBocaMatt");
		}
	}
	
	public void SallyObligaMattEnd(tk2dAnimatedSprite sprite, int id)
	{
		// mMattLevantarseAVomitar is left visible as the held pose that MattACallejon plays from
		// next.
		SetCharactersStatus(1, 1, 0);

		mSallyBirraMatt.renderer.enabled = false;
		mSallyBirraMatt.animationCompleteDelegate = null;
		mMattLevantarseAVomitar.renderer.enabled = true;

		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//-----------MATT CORRE-----------

	public void MattACallejon(MessageInfo.MessageParameters parameters)
	{
		mvAnimationCallback = parameters.mCallback;
		
		// Hides only Matt's conversation object; the running clip plays on the sprite already
		// shown.
		SetCharactersStatus(2, 2, 0);

		mMattLevantarseAVomitar.renderer.enabled = true;
		mMattLevantarseAVomitar.animationEventDelegate =  MattACallejonEvent;
		mMattLevantarseAVomitar.animationCompleteDelegate =  MattACallejonEnd;
		mMattLevantarseAVomitar.Play("SallyBirraMattCorrer");
	}
	
	public void MattACallejonEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if( frame.eventInfo.Equals("levantarseSilla") )
		{
			SoundReference.Play("levantarse");
		}
		else if( frame.eventInfo.Equals("MattCorre") )
		{
			SoundReference.Play("Correr");
		}
		else if( frame.eventInfo.Equals("abrirPuerta") )
		{
			SoundReference.Play("PuertaMetalAbrir");
		}
		else if( frame.eventInfo.Equals("finCorrer") )
		{
			SoundReference.Stop("Correr");
		}
	}
	
	public void MattACallejonEnd(tk2dAnimatedSprite sprite, int id)
	{
		// The open-door zone stays visible after the clip ends.
		IZonesManager.SetZoneVisibility("PuertaBarAbiertaFinal_7", true);
		
		mMattLevantarseAVomitar.renderer.enabled = false;
		mMattLevantarseAVomitar.animationCompleteDelegate = null;
		
		MultiplexedAnimation.Callback lCallback = mvAnimationCallback;
		mvAnimationCallback = null;
		lCallback();
	}

	//-----------FUNCIONES AUXILIARES-----------

	private void TextFade(int textId, FadeCallback callback, FadeCallback fadedOutCallback = null )
	{
		mvFadeCallback = callback;
		mvFadeOutCallback = fadedOutCallback;
		StartCoroutine("TextFadeCoroutine", textId);
	}

	/// <summary>
	/// Fades the screen out, shows the phrase with its alpha ramped up, holds it, ramps it down,
	/// then fades the screen in. With the defaults that is about 1.1+0.5+4+0.5+0.8+0.1 = 7 s before
	/// mvFadeCallback.
	/// </summary>
	private IEnumerator TextFadeCoroutine(int textID)
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);

		if (ph == null)
		{
			Debug.Log ("Phrase not found");
		}
		mText.text = ph.mText;

		// Unity's renderer.material gives this renderer its own material instance, so alpha
		// changes affect only mText.
		Material m = mText.renderer.material;
		Color c    = Color.white;
		c.a        = 0;
		m.color    = c;

		// Commit applies the new text to the mesh before the renderer is turned on at zero alpha.
		mText.Commit ();
		mText.renderer.enabled = true;

		SecondaryCamera.sInstance.FadeOut( mFadeLength );

		yield return new WaitForSeconds( mTextStartTime );

		// Fires once, after mTextStartTime, while the screen is dark, and is cleared so it cannot
		// fire again.
		if(mvFadeOutCallback != null)
		{
			mvFadeOutCallback();
			mvFadeOutCallback = null;
		}

		// Alpha grows each frame by deltaTime times the speed, so it can pass 1; it is set to
		// exactly 1 afterward.
		while (c.a < 1)
		{
			c.a    += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}

		c.a    = 1;
		m.color = c;

		yield return new WaitForSeconds( mTextDuration );
		
		while (c.a > 0)
		{
			c.a    -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}

		c.a    = 0;
		m.color = c;

		mText.renderer.enabled = false;

		yield return new WaitForSeconds( mAfterTextTime );

		SecondaryCamera.sInstance.FadeIn( mFadeLength );

		// Waits less than the full fade (0.1 s with the defaults), so the next step starts while
		// the screen is still fading in.
		yield return new WaitForSeconds( mFadeLength-0.5f );

		mvFadeCallback();
	}

	/// <summary>
	/// Each argument is 0 to hide, 1 to show, or 2 to leave unchanged. Sally is an interactive
	/// zone; Randal and Matt are GameObjects toggled with SetActive.
	/// </summary>
	public void SetCharactersStatus(int randal, int sally, int matt)
	{
		if( sally != 2 )
		{
			IZonesManager.SetZoneVisibility("Sally_barNpc7", sally == 1 );
			IZonesManager.SetZoneStatus("Sally_barNpc7", sally == 1 );
		}

		if( randal != 2 )
		{
			mRandalConv.gameObject.SetActive( randal == 1 );
		}

		if( matt != 2 )
		{
			mMattConv.gameObject.SetActive( matt == 1 );
		}
	}

	/// <summary>
	/// Same 0/1/2 codes, applied to the static grab-pose zones for Sally and Randal.
	/// </summary>
	public void SetAgarronCharactersStatus(int randal, int sally )	
	{
		if( sally != 2 )
		{
			IZonesManager.SetZoneVisibility("Sally_barNpcAgarron", sally == 1 );
			IZonesManager.SetZoneStatus("Sally_barNpcAgarron", sally == 1 );
		}
		
		if( randal != 2 )
		{
			IZonesManager.SetZoneVisibility("Randal_NPCAgarron", randal == 1 );
			IZonesManager.SetZoneStatus("Randal_NPCAgarron", randal == 1 );
		}
	}

	//-----------FUNCIONES AUXILIARES-----------
	public static void SetStaticNPCs(bool setStatic)
	{
		IZonesManager.SetZoneVisibility("pedos_estatico_7", setStatic);
		IZonesManager.SetZoneVisibility("NPC_Pedos", !setStatic );
		IZonesManager.SetZoneVisibility("elaine_estatica_7", setStatic);
		IZonesManager.SetZoneVisibility("Elaine_7", !setStatic );
	}

	/// <summary>
	/// Fixes Sally's pupils on mFrozenSallyTarget while frozen, or releases them with a null
	/// target.
	/// </summary>
	public void SetStaticSally(bool setStatic)
	{
		if(setStatic)
		{
			mSallyPupils.FixedTarget(true, mFrozenSallyTarget );
		}
		else
		{
			mSallyPupils.FixedTarget(false, null );
		}
	}

	/// <summary>
	/// Signature used by TextFade for both the faded-out and finished callbacks.
	/// </summary>
	public delegate void FadeCallback();
}
