/*
 * Runs the scripted sequences of a puzzle room. Each sequence starts from a public method that
 * takes MessageParameters, stores its mCallback, and invokes it when the sequence ends. Steps are
 * chained through tk2d frame-event and completion delegates, through coroutines, through
 * Persistence events and through IZonesManager zone toggles. The coroutines show a caption between
 * SecondaryCamera fade-out and fade-in. Three callback fields are shared. mvCallback serves most
 * sequences, mvCallback2 the TrampillaAbrir/TrampillaCerrar plays and mvCallback3 EntraJabon.
 * Starting a second sequence on the same field before the first finishes overwrites the stored
 * callback. The wall states in mEstadosPared advance one index at a time through WallStep.
 */
using UnityEngine;
using System.Collections;
using MessageInfo;

public class HoleAnimations : MonoBehaviour
{
	public int mRandalHasAllObjectsFinishEventID;
	public int mHoleFinishEventID;
	
	public int mVoiceOverPhraseID;
	
	public int mBallInventoryObjectID;
	public int mSoapInventoryObjectID;
	
	public float mFadeOutTime;
	public float mFadeInTime;
	
	/// <summary>
	/// Duration passed to both camera fades. It is also waited after FadeIn before a caption
	/// coroutine goes on.
	/// </summary>
	public float mFadeLength = 0.6f;
	/// <summary>
	/// Seconds each caption stays at full opacity.
	/// </summary>
	public float mTextDuration = 4.0f;
	/// <summary>
	/// Delay between starting the camera fade-out and starting the caption's fade-in.
	/// </summary>
	public float mTextStartTime = 1.1f;
	/// <summary>
	/// Alpha change per second. At 2.0, each caption fade from 0 to 1 or back takes about 0.5 s.
	/// </summary>
	public float mTextFadeSpeed = 2.0f;
	
	/// <summary>
	/// Pause after the caption is hidden and before the camera fades back in.
	/// </summary>
	public float mAfterTextTime = 0.8f;
	
	/// <summary>
	/// Phrase shown by Wait48hVoiceOver.
	/// </summary>
	public int m48hPhraseID = 64510203;	
	
	public tk2dTextMesh mText;
	
	public tk2dAnimatedSprite mTrampillaAnimation;
	
	public tk2dSprite mMirillaSombra;
	
	public tk2dAnimatedSprite mRandalPelota;
	/// <summary>
	/// WallStep treats the first entry with an active status as the current wall state and moves
	/// that state one index forward.
	/// </summary>
	public InteractiveZone[] mEstadosPared;
	/// <summary>
	/// Zones turned on once WallStep makes the last entry of mEstadosPared active.
	/// </summary>
	public InteractiveZone[] mActivosFinalPared;
	public tk2dAnimatedSprite mEsponjaTrampilla;
	public tk2dAnimatedSprite mEsponjaPared;
	public tk2dAnimatedSprite mRandalTuerka;
	public tk2dAnimatedSprite mVapor;
	public tk2dAnimatedSprite mVapor2;
	public tk2dAnimatedSprite mRataAnimada;
	public tk2dAnimatedSprite mRandalSientaLevanta;
	
	public tk2dAnimatedSprite mPelotaAnim;
	public tk2dAnimatedSprite mJabonAnim;
	
	/// <summary>
	/// Seconds that AbrirTrampilla2 waits before playing TrampillaAbrir.
	/// </summary>
	public float mTiempoSombraMirilla = 2.0f;
	
	public int mBallBreakPhraseID 
							= 64511354;
	private Vector2 mvPhraseData;
	
	/// <summary>
	/// Completion callback for most sequences. Each entry method overwrites it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Completion callback for the TrampillaAbrir and TrampillaCerrar plays, kept apart so they can
	/// run while mvCallback is pending.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback2;
	/// <summary>
	/// Completion callback for EntraJabon, invoked from JabonPicked.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback3;
	
	/// <summary>
	/// The ending plays only when both the ball and the soap inventory objects are held. Otherwise
	/// the stored callback is invoked at once and the caller goes on without it.
	/// </summary>
	public void RunCheckHoleObjectsGained(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		if (Inventory.GetInstance().GotObject(mBallInventoryObjectID)
				&& Inventory.GetInstance().GotObject(mSoapInventoryObjectID))
		{
			CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
			CharacterController2D.GetCharacter().SetStatus(true);	
			// mvCallback is not invoked on this path until HoleFinishEndEventCallback runs, after
			// the caption and the second event.
			Persistence.GetEvent(mRandalHasAllObjectsFinishEventID)
							.ExecuteActions(IEvent.EventMode.NORMAL, 
									HoleEndEventCallback, null);
		}
		else
		{
			mvCallback();
		}
	}		
	
	/// <summary>
	/// The canceled flag is ignored, so the caption sequence runs whether or not the event was
	/// cancelled.
	/// </summary>
	public void HoleEndEventCallback(bool canceled)
	{
		// The coroutine is started by name, so renaming WaitVoiceOver would stop this call from
		// finding it.
		StartCoroutine("WaitVoiceOver");
		
		
	}
	
	/// <summary>
	/// The caption starts fully transparent while the camera fades out, then fades in, holds, fades
	/// out and is hidden before the camera fades back in. With the defaults, mHoleFinishEventID
	/// runs after about 1.1 + 0.5 + 4.0 + 0.5 + 0.8 + 0.6 ≈ 7.5 s.
	/// </summary>
	IEnumerator WaitVoiceOver()
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(mVoiceOverPhraseID);
		if (ph == null)
		{
			Debug.Log("Phrase not found");
		}
		
		mText.text = ph.mText;
		
		// Renderer.material gives this renderer its own material instance, so the alpha changes
		// below affect only mText.
		Material m = mText.renderer.material;
		
		Color c = Color.white;
		c.a = 0.0f;
		
		m.color = c;
		
		// Commit pushes the new text into the mesh before it is shown.
		mText.Commit();
		
		mText.renderer.enabled = true;
		
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);
		
		
		// The last frame can push alpha past 1, so the value is clamped to exactly 1 after the
		// loop.
		while (c.a < 1.0f)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 1.0f;
		m.color = c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		// Alpha can also go below 0 here, so it is set to 0 before the renderer is disabled.
		while (c.a > 0.0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 0.0f;
		m.color = c;
		mText.renderer.enabled = false;
		
		
		yield return new WaitForSeconds(mAfterTextTime);
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		
		yield return new WaitForSeconds(mFadeLength);
		
		Persistence.GetEvent(mHoleFinishEventID)
						.ExecuteActions(IEvent.EventMode.NORMAL, 
								HoleFinishEndEventCallback, null);
		
	}
	
	/// <summary>
	/// The stored callback runs before ChangeLevel is requested, and the completion variable is
	/// already set by then.
	/// </summary>
	public void HoleFinishEndEventCallback(bool canceled)
	{
		GameData.SetVariable("AgujeroCompletado_6");
		mvCallback();
		GameData.ChangeLevel("CarcelPatioA_6",false,null,0f);
		
		
	}
	
	/// <summary>
	/// mRandalTuerka's completion only makes the player visible again. mvCallback is invoked by
	/// RataComplete, at the end of the rat clip that the tuerkaFuera frame event starts.
	/// </summary>
	public void GolpearTuerca(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		
		mRandalTuerka.renderer.enabled = true;
		
		mRandalTuerka.animationCompleteDelegate = RandalTuerkaComplete;
		mRandalTuerka.animationEventDelegate = RandalTuerkaEvents;
		
		mRandalTuerka.Play();
		
		IZonesManager.SetZoneVisibility("tuercaAgujero",false);
		IZonesManager.SetZoneStatus("tuercaAgujero",false);
		
		
	}
	
	/// <summary>
	/// Maps frame-event strings to sounds. tuerkaFuera also starts both steam sprites and the rat
	/// clip and disables agujeroAgujero. Unmatched strings are ignored.
	/// </summary>
	public void RandalTuerkaEvents(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "tuerkaFuera")
		{
			SoundReference.Play("TuercaSaleDisparada");
			mVapor.renderer.enabled = true;
			mVapor.animationEventDelegate = VaporEvents;
			mVapor.animationCompleteDelegate = VaporComplete;
			SoundReference.Play("Vapor");
			
			mVapor.Play();
					
			// mVapor2 gets only a completion handler, so its frame events trigger nothing here.
			mVapor2.animationCompleteDelegate = VaporComplete;
			mVapor2.renderer.enabled = true;
			SoundReference.Play("VaporQuema");
			mVapor2.Play();
			
			mRataAnimada.renderer.enabled = true;
			mRataAnimada.animationEventDelegate = RataEvents;
			mRataAnimada.animationCompleteDelegate = RataComplete;
			mRataAnimada.Play();
			
			IZonesManager.SetZoneStatus("agujeroAgujero",false);
			IZonesManager.SetZoneVisibility("agujeroAgujero",false);

		}
		else if (frame.eventInfo == "palancazo1")
		{
			SoundReference.Play("PalancaTuberia");
		}
		else if (frame.eventInfo == "palancazo2")
		{
			SoundReference.Play("PalancaTuberia");
		}
		else if (frame.eventInfo == "esfuerzoRandal")
		{
			SoundReference.Play("RandalSeEsfuerza");
		}
		else if (frame.eventInfo == "palancazo3")
		{
			SoundReference.Play("PalancaTuberia");
		}
		else if (frame.eventInfo == "palancazo4")
		{
			SoundReference.Play("PalancaTuberia");
		}
		else if (frame.eventInfo == "reboteTuerca1")
		{
			SoundReference.Play("ReboteTuerca");
		}
		else if (frame.eventInfo == "reboteTuerca2")
		{
			SoundReference.Play("ReboteTuerca");
		}
		else if (frame.eventInfo == "RandalSeGuardaPalanca")
		{
			SoundReference.Play("RandalGuardaPalanca");
		}
		
	}
	
	public void VaporEvents(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "finVapor")
		{
			// Stops the Vapor sound that began when tuerkaFuera started mVapor.
			SoundReference.Stop("Vapor");
		}
	}
	
	public void RataEvents(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "rataSeMuere")
		{
			SoundReference.Play("RataMuere");
		}
		else if (frame.eventInfo == "golpeRata")
		{
			SoundReference.Play("RataGolpeSuelo");
		}
	}	
	
	/// <summary>
	/// Ends the GolpearTuerca sequence. It enables the rataAgujero zone, hides the animated rat and
	/// invokes the callback that GolpearTuerca stored.
	/// </summary>
	public void RataComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneStatus("rataAgujero",true);
		IZonesManager.SetZoneVisibility("rataAgujero",true);
		mRataAnimada.renderer.enabled = false;
		mvCallback();
	}
	
	/// <summary>
	/// Shared by both steam sprites. It hides whichever one finished through the sprite argument.
	/// </summary>
	public void VaporComplete(tk2dAnimatedSprite sprite, int id)
	{
		sprite.renderer.enabled = false;
		
	}
	
	/// <summary>
	/// Makes the player visible again but leaves mvCallback to RataComplete.
	/// </summary>
	public void RandalTuerkaComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalTuerka.renderer.enabled = false;
	}
	
	/// <summary>
	/// Chain: the Sentarse clip plays, then RandalSentado starts Wait48hVoiceOver. That coroutine
	/// shows the caption and swaps zones, then plays Levantarse. RandalLevantado then starts
	/// Wait48H2, whose event completion calls Finish48hEvent and finally mvCallback.
	/// </summary>
	public void Cortinilla0(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalSientaLevanta.renderer.enabled = true;
		mRandalSientaLevanta.animationEventDelegate = RandalSentadoEvent;
		mRandalSientaLevanta.animationCompleteDelegate = RandalSentado;
		mRandalSientaLevanta.Play("Sentarse");

	}
	
	public void RandalSentadoEvent(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "seSienta")
		{
			SoundReference.Play("RandalSeSienta");
		}
	}
	
	public void RandalSentado(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("Wait48hVoiceOver");
	}
	
	/// <summary>
	/// Same caption timing as WaitVoiceOver. The inventory drop and zone swap happen after the
	/// caption is hidden, while the camera is still faded out, and before FadeIn is called.
	/// </summary>
	IEnumerator Wait48hVoiceOver()
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(m48hPhraseID);
		if (ph == null)
		{
			Debug.Log("Phrase not found");
		}
		
		mText.text = ph.mText;
		
		Material m = mText.renderer.material;
		
		Color c = Color.white;
		c.a = 0.0f;
		
		m.color = c;
		
		mText.Commit();
		
		mText.renderer.enabled = true;
		
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);
		
		
		while (c.a < 1.0f)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 1.0f;
		m.color = c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		while (c.a > 0.0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 0.0f;
		m.color = c;
		mText.renderer.enabled = false;
		
			
		Inventory.GetInstance().DropObject(686);
		// Turns on agujerodesahabitadoAgujero, cuboputrefactoAgujero and its Moscas zone, and
		// turns off agujeroAgujero and cuboconaguaAgujero. Both visibility and status are set for
		// each zone.
		IZonesManager.SetZoneVisibility("agujerodesahabitadoAgujero",true);
		IZonesManager.SetZoneStatus("agujerodesahabitadoAgujero",true);
		IZonesManager.SetZoneVisibility("agujeroAgujero",false);
		IZonesManager.SetZoneStatus("agujeroAgujero",false);
		IZonesManager.SetZoneVisibility("cuboputrefactoAgujero",true);
		IZonesManager.SetZoneStatus("cuboputrefactoAgujero",true);
		IZonesManager.SetZoneVisibility("cuboconaguaAgujero",false);
		IZonesManager.SetZoneStatus("cuboconaguaAgujero",false);		
		IZonesManager.SetZoneVisibility("cuboputrefactoAgujeroMoscas",true);
		IZonesManager.SetZoneStatus("cuboputrefactoAgujeroMoscas",true);
		
		
		yield return new WaitForSeconds(mAfterTextTime);
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		
		yield return new WaitForSeconds(mFadeLength);
		SoundReference.Play("Moscas");
		// The delegates are replaced in the same frame as Play, so the Levantarse clip reports to
		// the stand handlers rather than the Sentarse ones set in Cortinilla0.
		mRandalSientaLevanta.Play("Levantarse");
		mRandalSientaLevanta.animationEventDelegate = RandalLevantadoEvent;
		mRandalSientaLevanta.animationCompleteDelegate = RandalLevantado;
	}
	
	public void RandalLevantadoEvent(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "seLevanta")
		{
			SoundReference.Play("RandalSeLevanta");
		}
	}	
	
	public void RandalLevantado(tk2dAnimatedSprite sprite, int id)
	{
		
		// Hides the sit/stand sprite before the player renderer is re-enabled, so only one of the
		// two is shown.
		mRandalSientaLevanta.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		StartCoroutine("Wait48H2");
		
	}
	
	IEnumerator Wait48H2()
	{
		// Turns the player to BACK_RIGHT and waits 0.8 s before running the follow-up event.
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT,true);
		yield return new WaitForSeconds(0.8f); 
		Persistence.GetEvent(7011154).ExecuteActions(IEvent.EventMode.NORMAL, Finish48hEvent, null);
	}
	
	/// <summary>
	/// The cancelled flag is ignored, so the puppet switch and the stored callback run either way.
	/// </summary>
	public void Finish48hEvent(bool cancelled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
		mvCallback();
	}
	
	
	/// <summary>
	/// Uses mvCallback2, so this play does not overwrite a sequence callback held in mvCallback.
	/// </summary>
	public void AbrirTrampilla(MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		mTrampillaAnimation.animationCompleteDelegate = TrampillaAbierta;
		mTrampillaAnimation.Play("TrampillaAbrir");
		SoundReference.Play("VentanillaAbrirCerrar");
	}
	
	/// <summary>
	/// Completion handler shared by AbrirTrampilla and AbrirTrampilla2. It shows mMirillaSombra
	/// once the open clip ends, then calls back.
	/// </summary>
	public void TrampillaAbierta(tk2dAnimatedSprite sprite, int id)
	{
		mMirillaSombra.renderer.enabled = true;
		
		mvCallback2();
	}
	
	/// <summary>
	/// Same play as AbrirTrampilla, but delayed by mTiempoSombraMirilla seconds in a coroutine.
	/// </summary>
	public void AbrirTrampilla2(MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		
		StartCoroutine("TrampillaWaitSeconds");
		
	}
	
	IEnumerator TrampillaWaitSeconds()
	{
		yield return new WaitForSeconds(mTiempoSombraMirilla);
		mTrampillaAnimation.animationCompleteDelegate = TrampillaAbierta;
		mTrampillaAnimation.Play("TrampillaAbrir");
		SoundReference.Play("VentanillaAbrirCerrar");
	}
	
	
	/// <summary>
	/// Mirror of AbrirTrampilla. TrampillaCerrada hides mMirillaSombra when the close clip ends.
	/// </summary>
	public void CerrarTrampilla(MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		mTrampillaAnimation.animationCompleteDelegate = TrampillaCerrada;
		mTrampillaAnimation.Play("TrampillaCerrar");
		SoundReference.Play("VentanillaAbrirCerrar");
	}
	
	public void TrampillaCerrada(tk2dAnimatedSprite sprite, int id)
	{
		mMirillaSombra.renderer.enabled = false;
		
		mvCallback2();
	}
	
	/// <summary>
	/// Forwards to BotarPelota3.
	/// </summary>
	public void BotarPelota(MessageParameters parameters)
	{
		BotarPelota3(parameters);
	}
	
	/// <summary>
	/// jodePared advances the wall one step. fadeOut starts WaitFadedWallBreak, which advances the
	/// wall again and later plays LanzarPelota1. Every other recognised string only plays a sound.
	/// </summary>
	public void BotarEvents(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo == "jodePared")
		{
			WallStep();
		}
		else if (frame.eventInfo == "fadeOut")
		{
			SoundReference.Play("BolaGolpePared");
			StartCoroutine("WaitFadedWallBreak");
		}
		else if (frame.eventInfo == "seSienta")
		{
			SoundReference.Play("RandalSeSienta");
		}
		else if (frame.eventInfo == "lanzarBola")
		{
			SoundReference.Play("LanzarPelota");
		}
		else if (frame.eventInfo == "rebote")
		{
			SoundReference.Play("BolaGolpePared");
		}
		else if (frame.eventInfo == "recuperaBola")
		{
			SoundReference.Play("RandalRecuperaPelota");
		}
		else if (frame.eventInfo == "lanzarBola2")
		{
			SoundReference.Play("LanzarPelota");
		}
		else if (frame.eventInfo == "rebote2")
		{
			SoundReference.Play("BolaGolpePared");
		}
		else if (frame.eventInfo == "recuperaBola2")
		{
			SoundReference.Play("RandalRecuperaPelota");
		}
		else if (frame.eventInfo == "lanzarBola3")
		{
			SoundReference.Play("LanzarPelota");
		}
		else if (frame.eventInfo == "recuperaBola3")
		{
			SoundReference.Play("RandalRecuperaPelota");
		}
		else if (frame.eventInfo == "lanzarBola4")
		{
			SoundReference.Play("LanzarPelota");
		}
		else if (frame.eventInfo == "rebote3")
		{
			SoundReference.Play("BolaGolpePared");
		}
		else if (frame.eventInfo == "recuperaBola4")
		{
			SoundReference.Play("RandalRecuperaPelota");
		}
		else if (frame.eventInfo == "lanzarBola5")
		{
			SoundReference.Play("LanzarPelota");
		}
		else if (frame.eventInfo == "rebote4")
		{
			SoundReference.Play("BolaGolpePared");
		}
		else if (frame.eventInfo == "seLevanta")
		{
			SoundReference.Play("RandalSeLevanta");
		}
		else if (frame.eventInfo == "pelotaReboteSuelo")
		{
			SoundReference.Play("PelotaReboteSuelo");
		}
		else if (frame.eventInfo == "pelotaReboteSuelo2")
		{
			SoundReference.Play("PelotaReboteSuelo");
		}
		else if (frame.eventInfo == "pelotaReboteSuelo3")
		{
			SoundReference.Play("PelotaReboteSuelo");
		}
		else if (frame.eventInfo == "pelotaReboteSuelo4")
		{
			SoundReference.Play("PelotaReboteSuelo");
		}
		else if (frame.eventInfo == "pelotaReboteSuelo5")
		{
			SoundReference.Play("PelotaReboteSuelo");
		}
	}
	
	/// <summary>
	/// Example with four states and index 1 active. The first call turns 1 off and 2 on. The second
	/// turns 2 off and 3 on, and because 2 ≥ 4 − 2 it enables mActivosFinalPared and plays the
	/// crack sound. A third call returns without change.
	/// </summary>
	private void WallStep()
	{
		int i = 0;
		for (;i<mEstadosPared.Length;i++)
		{
			if (mEstadosPared[i].GetStatus())
			{
				break;
			}
		}
		
		// Returns when no state is active (i equals Length) or the last one already is, which
		// keeps i+1 in range. An empty array also returns here, because 0 ≥ −1.
		if (i >= mEstadosPared.Length - 1)
		{
			return;
		}
		
		mEstadosPared[i].SetStatus(false);
		mEstadosPared[i].SetVisibility(false);
		
		mEstadosPared[i+1].SetStatus(true);
		mEstadosPared[i+1].SetVisibility(true);
		
		// True when i+1 is the last index, so the wall has just reached its final state.
		if (i >= mEstadosPared.Length - 2)
		{
			for (int j = 0; j < mActivosFinalPared.Length;j++)
			{
				mActivosFinalPared[j].SetStatus(true);
				mActivosFinalPared[j].SetVisibility(true);
			}
			
			SoundReference.Play("ParedAgrietandose");
		}
	}
	
	/// <summary>
	/// Undoes BotarPelota3: it pops the input lock pushed there, shows the player again and hides
	/// the ball sprite, then calls back.
	/// </summary>
	public void BotarEnd(tk2dAnimatedSprite sprite, int id)
	{
		InputManager.Pop();
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalPelota.renderer.enabled=false;
		
		mvCallback();
	}
	
	/// <summary>
	/// The completion delegate is nulled so that LanzarPelota0 ends without BotarEnd. The sequence
	/// only goes on through the fadeOut frame event.
	/// </summary>
	public void BotarPelota3(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		InputManager.Push(InputManager.LOCK_ACTION);
		
		CharacterController2D.GetCharacter().SetVisiblity(false);
		
		mRandalPelota.renderer.enabled=true;
		
		mRandalPelota.animationCompleteDelegate = null;
		
		mRandalPelota.animationEventDelegate = BotarEvents;
		
		mRandalPelota.Play("LanzarPelota0");
	}
	
	/// <summary>
	/// WallStep runs after mTextStartTime, once the camera fade-out has been under way for that
	/// long, then the caption fades as in WaitVoiceOver.
	/// </summary>
	IEnumerator WaitFadedWallBreak()
	{
		
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(mBallBreakPhraseID);
		if (ph == null)
		{
			Debug.Log("Phrase not found");
		}
		
		mText.text = ph.mText;
		
		Material m = mText.renderer.material;
		
		Color c = Color.white;
		c.a = 0.0f;
		
		m.color = c;
		
		mText.Commit();
		
		mText.renderer.enabled = true;
		
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength,null);
		yield return new WaitForSeconds(mTextStartTime);
		
		WallStep();
		
		while (c.a < 1.0f)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 1.0f;
		m.color = c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		while (c.a > 0.0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		
		c.a = 0.0f;
		m.color = c;
		mText.renderer.enabled = false;
		
		
		yield return new WaitForSeconds(mAfterTextTime);
		SecondaryCamera.sInstance.FadeIn(mFadeLength,null);
		// BotarEnd is attached only now, so input stays locked until LanzarPelota1 completes.
		mRandalPelota.animationCompleteDelegate = BotarEnd;
		
		mRandalPelota.animationEventDelegate = BotarEvents;
		
		mRandalPelota.Play("LanzarPelota1");
		
		yield return new WaitForSeconds(mFadeLength);
	}
	
	public void EntraPelota(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mPelotaAnim.renderer.enabled = true;
		mPelotaAnim.animationEventDelegate = EntraPelotaEvent;
		mPelotaAnim.animationCompleteDelegate = EntraPelotaFinish;
		mPelotaAnim.Play();
	}
	
	public void EntraPelotaEvent(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		if (frame.eventInfo.Equals("rebotePelota1"))
		{
			SoundReference.Play("BolaEntraPuerta");
		}
		if (frame.eventInfo.Equals("rebotePelota2"))
		{
			SoundReference.Play("BolaEntraPuerta");
		}
	}
	
	/// <summary>
	/// Enables the PelotaAgujero_6 zone, then invokes mvCallback and clears it.
	/// </summary>
	public void EntraPelotaFinish(tk2dAnimatedSprite sprite, int id)
	{
		mPelotaAnim.renderer.enabled = false;
		
		IZonesManager.SetZoneVisibility("PelotaAgujero_6", true);
		IZonesManager.SetZoneStatus("PelotaAgujero_6", true);
		
		mvCallback();
		mvCallback = null;
	}
	
	/// <summary>
	/// Hides the player while mEsponjaTrampilla plays. EsponjaFinished shows the player again and
	/// calls back.
	/// </summary>
	public void EsponjaTrampilla(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mEsponjaTrampilla.renderer.enabled = true;
		mEsponjaTrampilla.animationEventDelegate = EsponjaEvent;
		mEsponjaTrampilla.animationCompleteDelegate = EsponjaFinished;
		mEsponjaTrampilla.Play();
	}
	
	public void EsponjaEvent(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		// manchaPuerta starts the smearing sound and finManchaPuerta stops it.
		if (frame.eventInfo == "manchaPuerta")
		{
			SoundReference.Play("EnsuciarPuerta");
		}
		else if (frame.eventInfo == "finManchaPuerta")
		{
			SoundReference.Stop("EnsuciarPuerta");
		}
	}
	
	public void EsponjaFinished(tk2dAnimatedSprite sprite, int id)
	{
		// Only the visibility of manchaMirilla6 is set here, not its status.
		IZonesManager.SetZoneVisibility("manchaMirilla6",true);
		mEsponjaTrampilla.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
	}
	
	/// <summary>
	/// Chain: the soap clip completes, then the player performs a pickup. The pickup calls
	/// JabonPickSound and JabonPicked, and JabonPicked finally invokes mvCallback3.
	/// </summary>
	public void EntraJabon(MessageParameters parameters)
	{
		mvCallback3 = parameters.mCallback;
		mJabonAnim.renderer.enabled = true;
		mJabonAnim.animationCompleteDelegate = EntraJabonFinish;
		mJabonAnim.Play();
		SoundReference.Play("JabonEntraPuertaVe");
	}
	
	public void EntraJabonFinish(tk2dAnimatedSprite sprite, int id)
	{
		// The variable uses the same object number that JabonPicked later carries.
		GameData.SetVariable("543_Picked");
		CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
		// FastPuppetSwitch(false) runs before PickUp, and JabonPicked switches back with true
		// afterwards.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP,JabonPicked,JabonPickSound);
	}
	
	public void JabonPicked()
	{
		mJabonAnim.renderer.enabled = false;
		// CarryObject(543, null) is the step the 543_Picked variable set in EntraJabonFinish
		// refers to.
		Inventory.GetInstance().CarryObject(543, null);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		mvCallback3();
		// Cleared after use so the stale callback cannot be invoked again.
		mvCallback3 = null;
	}
	public void JabonPickSound()
	{
		SoundReference.Play("Coger");
	}
	
	/// <summary>
	/// Hides the player while mEsponjaPared plays. ParedFinished restores the player and calls
	/// back.
	/// </summary>
	public void LimpiarPared(MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mEsponjaPared.renderer.enabled = true;
		mEsponjaPared.animationCompleteDelegate = ParedFinished;
		mEsponjaPared.animationEventDelegate = ParedEvent;
		mEsponjaPared.Play();
	}
	
	public void ParedFinished(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("paredmugrientaAgujero",false);
		mEsponjaPared.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
	}
	
	
	public void ParedEvent(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame,int id)
	{
		// aparecenLetras stops the cleaning sound and hides paredmugrientaAgujero early.
		// ParedFinished hides it again when the clip ends.
		if (frame.eventInfo == "aparecenLetras")
		{
			SoundReference.Stop("LimpiarPared");
			IZonesManager.SetZoneVisibility("paredmugrientaAgujero",false);
		}
		else if (frame.eventInfo.Equals("limpiar"))
		{
			SoundReference.Play("LimpiarPared");
		}
	}
	/// <summary>
	/// The callback runs before the variable is set, so code that the callback runs synchronously
	/// does not yet see 543_Picked.
	/// </summary>
	public void EstableceVariableJabon(MessageParameters parameters)
	{
		
		parameters.mCallback();
		GameData.SetVariable("543_Picked");
	}
}
