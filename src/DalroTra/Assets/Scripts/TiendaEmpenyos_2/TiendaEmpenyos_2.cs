/*
 * Drives the pawnshop's scripted sequences, each started by a public method that receives message
 * parameters. Methods whose sequence finishes later store the callback in mvCallback, a field
 * shared by all of them, so only the latest callback is kept. The thief conversation either walks
 * to the thief or skips the approach, then loops a range of phrase ids until CancelPending stops
 * all coroutines. Both ball sequences poll mRelojCinematicas.Lock every frame, then chain sprite
 * completion and frame-event delegates, player walks and zone toggles, ending with the callback.
 * CheckHumoReloj restores the smoke and clock zones from game variables.
 */
using UnityEngine;
using System.Collections;

public class TiendaEmpenyos_2 : MonoBehaviour {

	/// <summary>
	/// Phrase id being shown; it runs from mConversationStart up to mConversationEnd inclusive, so
	/// the defaults give 12 phrases per round.
	/// </summary>
	private int mvCurrentPhrase = 0;
	public int mConversationStart = 2152058;
	public int mConversationEnd = 2152069;
	/// <summary>
	/// Audio source of the current phrase, filled by DialogAction.ShowPhrase through its ref
	/// argument; CancelPending treats null as nothing having been started.
	/// </summary>
	private AudioSource mvAudioSource;
	
	/// <summary>
	/// Bounds in seconds of the random pause between conversation rounds; as floats, both ends can
	/// come out.
	/// </summary>
	public Vector2 mRandomWaitRange = new Vector2(2,4);
	
	/// <summary>
	/// Text UI id of the last shown phrase, or -1 when none is on screen.
	/// </summary>
	private int mvLastTextUI = -1;
	
	public tk2dAnimatedSprite mRandalBall;
	public tk2dAnimatedSprite mRandalReaction;
	public tk2dAnimatedSprite mMelReaction;
	
	public tk2dAnimatedSprite mClock;
	public tk2dAnimatedSprite mBall;
	public tk2dAnimatedSprite mLooseBall;
	public tk2dSprite mStaticBall;
	public tk2dAnimatedSprite mPyramid;
	public AnimacionesTiendaEmpenyos mAnimacionesTienda;
	
	public tk2dSprite mParche;
	public tk2dSprite mParche3;
	public tk2dSprite mParche4;
	
	
	public tk2dAnimatedSprite mRelojAnimation;
	public tk2dAnimatedSprite mHumoReloj;
	public tk2dAnimatedSprite mHumoReloj2;
	
	public InteractiveZone mHumoRelojObject1;
	public InteractiveZone mHumoRelojObject2;
	
	
	public RelojCinematicas mRelojCinematicas;
	
	/// <summary>
	/// Point the player walks to after placing the ball in either ball sequence;
	/// OnDrawGizmosSelected draws it in the editor.
	/// </summary>
	public Vector3 mDestination = Vector3.zero;
	
	MultiplexedAnimation.Callback mvCallback;
	MultiplexedAnimation.Callback mvCallback2;
	
	
	public void RunMelAndThiefAutomaticConversation(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvCurrentPhrase = mConversationStart;
		// Once the approach has happened this flag is set, so a later entry skips the walk and the
		// thief animation and goes straight to MovementCallback.
		if(GameData.IsSetVariable("MelLadronLoop_2"))
		{
			MovementCallback();
		}
		else
		{
			// The player walks to a fixed point and turns front-right on arrival, while the
			// thief's approach coroutine starts at the same time rather than after the walk.
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(136.3f, -145.8f, 0), false, false, new Controller2D.ReachDestinationCallback(LookToPosition));
			StartCoroutine("MelLadronCoroutine");
		}
	}
	
	public void LookToPosition(bool canceled)
	{
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
	}
	
	public void CancelPending(MessageInfo.MessageParameters parameters)
	{
		// Stops every coroutine of this component, not only the conversation, including a ball
		// sequence still waiting for the clock lock.
		StopAllCoroutines();
		
		// With no audio source no phrase has been shown yet, so there is nothing to hide or stop
		// and only the callback runs.
		if(mvAudioSource == null)
		{
			parameters.mCallback();
			return;
		}
		mvAudioSource.Stop();
		if(mvAudioSource.GetComponentInChildren<MouthControl>() != null)
		{
			mvAudioSource.GetComponentInChildren<MouthControl>().Cancel();
		}
		TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false, false);
		GameData.StopNonSkippableCallbacks();
		// These fields are reset so that a later conversation does not hide or stop what was
		// already cleared here.
		mvAudioSource = null;
		mvLastTextUI = -1;
		parameters.mCallback();
	}
	
	IEnumerator MelLadronCoroutine()
	{
		// loopMelLadron_2 stays set until MelAnimComplete unsets it at the end of the cans
		// sequence.
		GameData.SetVariable("loopMelLadron_2");
		yield return new WaitForSeconds(1.5f);
		mAnimacionesTienda.LadronAcercarse(new MessageInfo.MessageParameters(null, new MultiplexedAnimation.Callback(MovementCallback)));
	}
	
	public void MovementCallback()
	{
		// On the first run this sets the flag that makes later entries skip the approach, and
		// passes the thief zone's current transform position to SetPosition.
		if(!GameData.IsSetVariable("MelLadronLoop_2"))
		{
			GameData.SetVariable("MelLadronLoop_2");
			InteractiveZone mel = IZonesManager.GetIZonesManager().GetZone("Ladron_2");
			mel.SetPosition(mel.transform.position);
		}
		// Forbidden area 0 is switched off and area 1 on for the conversation; WaitForClock2
		// switches area 0 back on.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, false);
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(1, true);
		
		// Input is released here, so the player can act while the conversation keeps looping.
		InputManager.FreeLock();
		StartCoroutine("Conversation");
	}
	
	IEnumerator Conversation()
	{
		yield return new WaitForSeconds(2f);
		// The stored callback fires once, two seconds in, and is cleared so later rounds never
		// call it; the loop below has no exit and ends only when coroutines are stopped.
		if(mvCallback != null)
		{
			mvCallback();
			mvCallback = null;
		}
		
		Vector2 phraseParams = Vector2.zero;
		while(true)
		{
			while(mvCurrentPhrase <= mConversationEnd)
			{
				// The previous phrase's text and audio are removed first, so only one line is
				// shown and heard at a time.
				if(mvLastTextUI != -1)
				{
					TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false, false);
				}
				if(mvAudioSource != null)
				{
					mvAudioSource.Stop();
				}
				// x of the result is the text UI id kept for hiding, and y is the number of
				// seconds the phrase is held before the next one.
				phraseParams = DialogAction.ShowPhrase(mvCurrentPhrase, true, true, ref mvAudioSource, null, false, false, false, true, 0.1f, true);
				
				mvLastTextUI = (int)phraseParams.x;
				
				yield return new WaitForSeconds(phraseParams.y);
				mvCurrentPhrase++;
			}
			// After the last phrase, for example after 12 phrases with the defaults, a random
			// pause of 2 to 4 seconds such as 3.2 passes before the round restarts at
			// mConversationStart.
			yield return new WaitForSeconds(Random.Range(mRandomWaitRange.x,mRandomWaitRange.y));
			mvCurrentPhrase = mConversationStart;
		}
	}
	
	public void BolaFloja(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("WaitForClock");
	}
	
	IEnumerator WaitForClock()
	{
		// Lock is polled once per frame, and nothing visible happens until it returns true.
		while(!mRelojCinematicas.Lock())
		{
			yield return null;
		}
		
		// The player is hidden and disabled while the Randal ball sprite stands in for it.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalBall.renderer.enabled = true;
		
		mRandalBall.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(PonerBolaFlojaComplete);
		// PonerBolaEvent is shared with the cans sequence and handles the frame where the ball is
		// placed.
		mRandalBall.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(PonerBolaEvent);
		
		
		// parcheBola_2 stays visible until AddBallCallback hides it here, or until
		// ReachedDestination hides it in the cans sequence.
		IZonesManager.SetZoneVisibility("parcheBola_2", true);
		
		mRandalBall.Play();
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
	}
	
	public void PonerBolaFlojaComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		mRandalBall.animationCompleteDelegate = null;
		mRandalBall.renderer.enabled = false;
		
		// The smoke that PonerBolaEvent hid is shown and played again only when HumoActivo is set.
		if(GameData.IsSetVariable("HumoActivo"))
		{
			IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
			mHumoReloj.Play();
		}
		
		// The clock's ball addition and the walk to mDestination start together; the sequence ends
		// through AddBallCallback, while the walk only turns the player back-left.
		mRelojCinematicas.AddBall(new MultiplexedAnimation.Callback(AddBallCallback));
		CharacterController2D.GetCharacter().ForceDestination(mDestination, false, true, new Controller2D.ReachDestinationCallback(ReachFlojaDestination));
	}
	
	public void AddBallCallback()
	{
		IZonesManager.SetZoneVisibility("parcheBola_2", false);
		// The static ball placed by PonerBolaEvent is swapped for the loose ball animation.
		mStaticBall.renderer.enabled = false;
		mLooseBall.renderer.enabled = true;
		mLooseBall.Play();
		
		mLooseBall.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(LooseBallEvents);
		mLooseBall.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(LooseBallComplete);
	}
	
	public void ReachFlojaDestination(bool cancelled)
	{
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
	}
	
	public void LooseBallEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "caeBolaFloja")
		{
			SoundReference.Play("Cae bola");
		}
	}
	
	public void LooseBallComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Only when the loose ball finishes is the white ball zone made usable and the callback
		// fired and cleared.
		mLooseBall.renderer.enabled = false;
		
		//Las IZones de la bola cogida
		IZonesManager.SetZoneStatus("bolaBlancaBillar_2", true);
		IZonesManager.SetZoneVisibility("bolaBlancaBillar_2", true);
		
		mvCallback();
		mvCallback = null;
	}
	
	public void SecuenciaLatas(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("WaitForClock2");
	}
	
	IEnumerator WaitForClock2()
	{
		while(!mRelojCinematicas.Lock())
		{
			yield return null;
		}
		
		// Same opening as WaitForClock, but completion goes to PonerBolaComplete, which leads to
		// the cannon shot.
		IZonesManager.SetZoneVisibility("parcheBola_2", true);
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalBall.renderer.enabled = true;
		mRandalBall.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(PonerBolaComplete);
		mRandalBall.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(PonerBolaEvent);
		mRandalBall.Play();
		// Forbidden area 0, switched off by MovementCallback, is switched back on for this
		// sequence.
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, true);
	}
	public void PonerBolaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// On the placement frame the clock smoke stops and the static ball appears; later steps
		// swap this ball for the loose or the cannon ball.
		if(frame.eventInfo == "ponerBola")
		{
			IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", false);
			mHumoReloj.Stop();
			mStaticBall.renderer.enabled = true;
			SoundReference.Play("PONer bola");
		}
	}
	
	public void PonerBolaComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mRandalBall.animationCompleteDelegate = null;
		mRandalBall.renderer.enabled = false;
		
		// Unlike the loose-ball sequence, the next step here waits until the walk to mDestination
		// ends.
		CharacterController2D.GetCharacter().ForceDestination(mDestination, false, true, new Controller2D.ReachDestinationCallback(ReachedDestination));
	}
			
	public void ReachedDestination(bool cancelled)
	{
		// Runs whether or not the walk was cancelled: it fires the cannon ball, retires the wound
		// clock, patch and cannon zones, and starts the cuckoo clip that ends in ClockComplete.
		mStaticBall.renderer.enabled = false;
		mBall.renderer.enabled = true;
		mBall.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BallAnimEvent);
		mBall.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BallAnimComplete);
		mBall.Play();
		SoundReference.Play("Canon");
		SoundReference.Play("Bola rebotando");
		
		IZonesManager.SetZoneVisibility("relojconcuerda_2", false);
		IZonesManager.SetZoneStatus("relojconcuerda_2", false);
		
		IZonesManager.SetZoneVisibility("parcheBola_2", false);
		IZonesManager.SetZoneStatus("canyon_2", false);
		IZonesManager.SetZoneVisibility("canyon_2", false);
		
		
		mRelojAnimation.renderer.enabled = true;
		mRelojAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ClockComplete);
		mRelojAnimation.Play("CucoSalir");
		// The player restored in PonerBolaComplete is hidden again behind the reaction sprite
		// until BallAnimComplete.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
		
		mRandalReaction.renderer.enabled = true;
		mRandalReaction.Play();
		
		// The Mel_2 zone is swapped for the reaction sprite, and BallAnimComplete swaps them back.
		IZonesManager.SetZoneVisibility("Mel_2", false);
		mMelReaction.renderer.enabled = true;
		
		mParche.renderer.enabled = true;
		mParche3.renderer.enabled = false;
		mParche4.renderer.enabled = false;
	}
	
	public void ClockComplete(tk2dAnimatedSprite sprite, int id)
	{
		// When the cuckoo clip ends, the intact cannon gives way to the burst cannon, its smoke
		// and the final clock, and both clock sprites are hidden.
		IZonesManager.SetZoneVisibility("canyon_reventado_2", true);
		IZonesManager.SetZoneStatus("canyon_reventado_2", true);
		IZonesManager.SetZoneVisibility("canyon_2", false);
		IZonesManager.SetZoneStatus("canyon_2", false);
		
		IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2_2", true);
		mHumoReloj2.Play();
		
		IZonesManager.SetZoneVisibility("CanyonRoto_2", true);
		IZonesManager.SetZoneVisibility("relojfinal_2", true);
		IZonesManager.SetZoneStatus("relojfinal_2", true);
		
		
		mClock.renderer.enabled = false;
		mRelojAnimation.renderer.enabled = false;
	}
	
	public void BallAnimEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "latasCaer")
		{
			// On the cans frame, the pyramid and refrigerated display zones give way to the empty
			// base and the falling pyramid animation.
			SoundReference.Play("LATAS CAEN");
			IZonesManager.SetZoneVisibility("piramidemercury-cola_2", false);
			IZonesManager.SetZoneStatus("piramidemercury-cola_2", false);
			IZonesManager.SetZoneVisibility("ExpositorRefrigerado_2", false);
			IZonesManager.SetZoneStatus("ExpositorRefrigerado_2", false);
			
			IZonesManager.SetZoneVisibility("BaseExpositorLatas_2", true);
			IZonesManager.SetZoneStatus("BaseExpositorLatas_2", true);
			mPyramid.renderer.enabled = true;
			mPyramid.Play();
		}
	}
	
	public void BallAnimComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Mel_2", true);
		mMelReaction.renderer.enabled = false;
		mRandalReaction.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		AnimationMux.StaticPlay("LadronAndaPuerta");
		// The persistent event's actions run in normal mode and FinishedEvent follows when they
		// end, so Mel's jump waits for them.
		Persistence.GetEvent(701183).ExecuteActions(IEvent.EventMode.NORMAL, FinishedEvent, null);
		
		mBall.renderer.enabled = false;
	}
	
	public void FinishedEvent(bool skip)
	{
		IZonesManager.SetZoneVisibility("latas_caidas_2", true);
		IZonesManager.SetZoneStatus("latas_caidas_2", true);
		
		IZonesManager.SetZoneVisibility("Mel_2", false);
		// Mel moves from the Mel_2 zone to the Mel_22 zone while the jump sprite plays.
		IZonesManager.SetZoneStatus("Mel_22", true);
		IZonesManager.SetZoneVisibility("Mel_22", true);
		
		mMelReaction.renderer.enabled = true;
		mMelReaction.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(MelAnimComplete);
		mMelReaction.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(MelEvents);
		SoundReference.Play("mel_salta");
		mMelReaction.Play("LatasMelSalto");
	}
	
	public void MelEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// Each patch tag shows exactly one of the three patch sprites; the sound tags leave the
		// patches as they are.
		if(frame.eventInfo == "parche")
		{
			mParche.renderer.enabled = true;
			mParche3.renderer.enabled = false;
			mParche4.renderer.enabled = false;
		}
		
		else if(frame.eventInfo == "parche3")
		{
			
			mParche.renderer.enabled = false;
			mParche3.renderer.enabled = true;
			mParche4.renderer.enabled = false;
		}
		
		else if(frame.eventInfo == "parche4")
		{
			mParche.renderer.enabled = false;
			mParche3.renderer.enabled = false;
			mParche4.renderer.enabled = true;
		}
		
		else if(frame.eventInfo == "caeSuelo")
		{
			SoundReference.Play("MelCaer");
		}
		else if(frame.eventInfo == "pasos")
		{
			SoundReference.Play("PasosMel");
		}
		else if(frame.eventInfo == "pasosFin")
		{
			// Stops the footsteps sound started at the pasos frame.
			SoundReference.Stop("PasosMel");
		}
	}
	
	public void MelAnimComplete(tk2dAnimatedSprite sprite, int id)
	{
		// All patches are hidden before the cans-gathering zone and its animation take over from
		// the jump sprite.
		mParche.renderer.enabled = false;
		mParche3.renderer.enabled = false;
		mParche4.renderer.enabled = false;
		
		mMelReaction.animationCompleteDelegate = null;
		mMelReaction.renderer.enabled = false;
		
		IZonesManager.SetZoneVisibility("Mel_RecogerLatas", true);
		IZonesManager.SetZoneStatus("Mel_RecogerLatas", true);
		IZonesManager.SetZoneAnimation("Mel_RecogerLatas", "LatasMelRecoger");
		
		
		//Eliminar las zonas que lían las cinemáticas
		//De las bolas
		IZonesManager.SetZoneVisibility("latas_caidas_2", true);
		IZonesManager.SetZoneVisibility("Ladron_2", false);
		IZonesManager.SetZoneStatus("Ladron_2", false);
		//del reloj
		IZonesManager.SetZoneStatus("bombonadegasencendida_mel_2", false);
		IZonesManager.SetZoneStatus("relojconcuerda_2", false);
		IZonesManager.SetZoneStatus("botellaLlenaHirviendo_2", false);
		IZonesManager.SetZoneStatus("soporteCampingGas_2", false);
		IZonesManager.SetZoneStatus("mangueraInterconectada_2", false);
		
		//de las latas
		IZonesManager.SetZoneStatus("BaseExpositorLatas_2", false);
		IZonesManager.SetZoneStatus("piramidemercury-cola_2", false);
		IZonesManager.SetZoneStatus("ExpositorRefrigerado_2", false);
		
		IZonesManager.SetZoneStatus("canyon_reventado_2", false);
		
		SoundReference.Play("MEL recoge");
		// Clearing the loop flag and setting CanyonazoFinished make CheckHumoReloj show the final
		// clock instead of restarting it.
		GameData.UnsetVariable("loopMelLadron_2");
		GameData.SetVariable("CanyonazoFinished");
		mvCallback();
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mDestination, 50);
	}
	
	public void CheckHumoReloj(MessageInfo.MessageParameters parameters)
	{
		// Each smoke animation is replayed only when both of its references are assigned and its
		// zone is visible.
		if(mHumoRelojObject1 != null && mHumoReloj != null && mHumoRelojObject1.GetVisibility())
		{
			mHumoReloj.Play();
		}
		if(mHumoRelojObject2 != null && mHumoReloj2 != null && mHumoRelojObject2.GetVisibility())
		{
			mHumoReloj2.Play();
		}
		
		
		// Before the cannon shot, the clock returns wound or unwound depending on
		// mangueraInterconectada and is restarted; after the shot, only the final clock zone is
		// enabled.
		if(!GameData.IsSetVariable("CanyonazoFinished"))
		{
			if(GameData.IsSetVariable("mangueraInterconectada"))
			{
				IZonesManager.SetZoneStatus("relojconcuerda_2", true);
				IZonesManager.SetZoneVisibility("relojconcuerda_2", true);
				mRelojCinematicas.RestartClock();
			}
			else
			{
				IZonesManager.SetZoneStatus("relojsincuerda_2", true);
				IZonesManager.SetZoneVisibility("relojsincuerda_2", true);
				mRelojCinematicas.RestartClock();
			}
		}
		else
		{
			IZonesManager.SetZoneVisibility("relojfinal_2", true);
			IZonesManager.SetZoneStatus("relojfinal_2", true);
		}
		// The callback runs on every path, whichever branch was taken.
		parameters.mCallback();
	}
}
