/*
 * Plays the scripted animations for one prison yard scene and advances the story around them,
 * including the day change. Each public method that takes MessageInfo.MessageParameters is an
 * entry point. It stores the caller's callback and starts a chain of tk2d sprite clips,
 * coroutines, forced walks and dialog phrases. The callback runs when that chain finishes. Frame
 * event delegates play and stop sounds at marked frames, and complete delegates move the chain to
 * its next step. The outcome is kept in IZonesManager zone status and visibility and in GameData
 * flags, which later steps and later scene loads read back.
 */
using UnityEngine;
using System.Collections;

public class HuertoAnims : MonoBehaviour {
	/// <summary>
	/// Duration passed to SecondaryCamera.FadeOut when the day-change text sequences in Wait24h and
	/// CambiarDiaCoroutine begin.
	/// </summary>
	public float mFadeLength = 0.6f;

	public float mTextDuration = 4.0f;
	/// <summary>
	/// Seconds to wait after the screen fade starts before the overlay text begins to fade in.
	/// </summary>
	public float mTextStartTime = 1.1f;
	/// <summary>
	/// Alpha added or removed per second while the text fades. At 2.0 each fade takes about 0.5 s
	/// whatever the frame rate.
	/// </summary>
	public float mTextFadeSpeed = 2.0f;
	/// <summary>
	/// Pause after the text is hidden and before GameData.ChangeLevel runs.
	/// </summary>
	public float mAfterTextTime = 0.8f;
	public float mFadeOutTime;
	public float mFadeInTime;
	public tk2dTextMesh mText;
	public int m24hPhraseID = 65911120;

	public tk2dAnimatedSprite mMurray;
	/// <summary>
	/// Name of the GameData flag that picks the branch in Wait24h and LoadLevelActions.
	/// </summary>
	public string mScarecrow = "espantapajarosPutrefacto";

	/// <summary>
	/// MurrayWalkFront moves Murray from mMurrayStart to mMurrayEnd over mMurrayTime seconds while
	/// scaling from mStartScale to mEndScale. MurrayWalkAwayCoroutine runs the same path in
	/// reverse.
	/// </summary>
	public Vector3 mMurrayStart = Vector3.zero;
	public Vector3 mMurrayEnd = Vector3.zero;
	public float mStartScale = 0.34f;
	public float mEndScale = 0.45f;
	public float mMurrayTime = 4.0f;

	public DeathCat mDeathCat;
	public tk2dAnimatedSprite mSmokeSprite;
	public tk2dAnimatedSprite mWaspSprite;
	public tk2dAnimatedSprite mCrow;
	public tk2dAnimatedSprite mCrowTree;
	public Transform mClover;
	public tk2dAnimatedSprite mCat;

	public tk2dAnimatedSprite mMovingCat;
	/// <summary>
	/// Target and tuning values handed to ObjectMovement in GatoCoroutine. The cat reaches
	/// mCatTargetScale exactly on arrival.
	/// </summary>
	public Vector3 mMovingCatDestination = Vector3.zero;
	public float mCatSpeed = 100.0f;
	public float mCatAccel = 10.0f;
	public float mCatTargetScale = 1.0f;
	public tk2dAnimatedSprite mScarecrowCat;
	/// <summary>
	/// Its renderer.enabled works as a flag for whether the cat is already sitting. Wait24h and
	/// RunCheckStartingSounds check it before stopping or restarting its loop.
	/// </summary>
	public tk2dAnimatedSprite mScarecrowCatAnimatedSprite;

	public tk2dAnimatedSprite mSponjaEspantapajaros;

	public tk2dAnimatedSprite mLanzaEsponja;

	public tk2dAnimatedSprite mRandalSembrar;

	public tk2dAnimatedSprite mRandalGrifo;
	public tk2dAnimatedSprite mRandalManguera;
	public tk2dAnimatedSprite mRandalRiega;
	public tk2dAnimatedSprite mGrifo;

	/// <summary>
	/// Point the character is forced to walk to when the level loads, before either crow sequence
	/// starts.
	/// </summary>
	public Vector3 mFirstRandalPosition = Vector3.zero;

	/// <summary>
	/// These zones are only read for their status: in RunCheckStartingSounds to restart loops, and
	/// in EsponjaEvent to choose which stain to show.
	/// </summary>
	public InteractiveZone mAvispas;
	public InteractiveZone mMangueraConPresion;
	public InteractiveZone mManchaEspantapajarosTraje;
	public InteractiveZone mManchaEspantapajarosSinTraje;
	public InteractiveZone mEspantapajarosCompleto;
	public InteractiveZone mEspantapajarosCuerpo;
	public InteractiveZone mEspantapajarosCuerpoCabeza;
	public InteractiveZone mEspantapajarosRenovado;

	/// <summary>
	/// A single callback slot shared by most entry points. Starting another entry point overwrites
	/// it, so each completion handler calls whatever callback was stored last.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback				= null;
	/// <summary>
	/// Kept apart from mvCallback, so a Murray walk started while a longer sequence waits on
	/// mvCallback leaves that callback in place.
	/// </summary>
	private MultiplexedAnimation.Callback mvMurrayCallback			= null;
	/// <summary>
	/// Set by VideoCigarro and cleared in VideoCallback after it is invoked.
	/// </summary>
	private MultiplexedAnimation.Callback mvVideoCallback = null;
	/// <summary>
	/// Passed by ref to every DialogAction.ShowPhrase call, so all phrases in this class share one
	/// audio source slot.
	/// </summary>
	private AudioSource mvAudioSource = null;

	/// <summary>
	/// Hides the character's own renderer and plays mRandalRiega in its place. RegarEvents handles
	/// the frame events, and RegarCallback restores the character when the clip completes.
	/// </summary>
	public void Cortinilla0(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalRiega.renderer.enabled = true;
		mRandalRiega.animationCompleteDelegate = RegarCallback;
		mRandalRiega.animationEventDelegate = RegarEvents;
		mRandalRiega.Play();
	}

	/// <summary>
	/// The pressurized hose zone is hidden while the clip shows the hose in hand and shown again
	/// when the clip puts it down. "regar" and "finRegar" bracket the looping watering sound.
	/// </summary>
	public void RegarEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "desapareceManguera") {
			SoundReference.Play("Coger");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
		}
		else if(frame.eventInfo == "apareceManguera") {
			SoundReference.Play("DejarMangueraSuelo");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", true);
		}
		else if(frame.eventInfo == "regar") {
			SoundReference.Play("Regar");
		}
		else if(frame.eventInfo == "finRegar") {
			SoundReference.Stop("Regar");
		}
	}

	/// <summary>
	/// Picks the closing phrase by zone status, with gato_6 checked before cuervo_6. If both are
	/// active, only the gato_6 branch runs and sets JailBedPending2; Wait24h later reads that flag.
	/// YardUsed is set on every path. Every phrase ends in PhraseEnd, which starts the day-change
	/// coroutine.
	/// </summary>
	public void RegarCallback (tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalRiega.renderer.enabled = false;
		if(IZonesManager.GetIZonesManager().GetZone("gato_6").GetStatus()) {
			DialogAction.ShowPhrase(65910349, true, true, ref mvAudioSource, PhraseEnd);
			GameData.SetVariable("JailBedPending2");
			GameData.SetVariable("NoChicleExitoHuerto");
		}
		else if(IZonesManager.GetIZonesManager().GetZone("cuervo_6").GetStatus()) {
			DialogAction.ShowPhrase(65910337, true, true, ref mvAudioSource, PhraseEnd);
			GameData.SetVariable("JailBedPending");
		}
		else {
			DialogAction.ShowPhrase(65910336, true, true, ref mvAudioSource, PhraseEnd);
			GameData.SetVariable("JailBedPending");
		}

		GameData.SetVariable("YardUsed");
	}

	private void PhraseEnd()
	{
		StartCoroutine("Wait24h");
	}

	/// <summary>
	/// Fades the screen, fades the overlay text in, holds it for mTextDuration and fades it out. It
	/// then resets the yard zones for the next visit and loads the corridor level. Example with
	/// mTextFadeSpeed 2 at 60 fps: alpha rises about 0.033 per frame and reaches 1 after about 30
	/// frames.
	/// </summary>
	System.Collections.IEnumerator Wait24h()
	{
		SoundReference.Stop("MangueraPresion");

		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(this.m24hPhraseID);
		if (ph == null) Debug.Log("Phrase not found");
		mText.text = ph.mText;
		// Unity's renderer.material returns a material instance owned by this renderer, so fading
		// its color affects only this text.
		Material mat = mText.renderer.material;
		Color c = Color.white;
		c.a = 0;
		mat.color = c;
		// Commit rebuilds the text mesh with the new string before the renderer is enabled, so the
		// new text is what appears.
		mText.Commit();
		mText.renderer.enabled = true;

		SecondaryCamera.sInstance.FadeOut(mFadeLength, null);
		yield return new WaitForSeconds(mTextStartTime);
		while (c.a < 1)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			mat.color = c;
			yield return 0;
		}
		// The last loop step can overshoot past 1 (or below 0 further down), so alpha is set to
		// the exact end value after each loop.
		c.a = 1;
		mat.color = c;
		yield return new WaitForSeconds(mTextDuration);
		while (c.a > 0)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			mat.color = c;
			yield return 0;
		}
		c.a = 0;
		mat.color = c;
		mText.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetPosition(new Vector3(525f, -151f, 0f));
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
		IZonesManager.SetZoneStatus("trebol_6", true);
		IZonesManager.SetZoneVisibility("trebol_6", true);
		// JailBedPending2 is set only by the gato_6 branch of RegarCallback. In that case the
		// JakeCuervo_6 zone is hidden and cuervo_6 is left as it is.
		if(!GameData.IsSetVariable("JailBedPending2")) {
			IZonesManager.SetZoneStatus("cuervo_6", false);
			IZonesManager.SetZoneVisibility("cuervo_6", false);
		}
		else {
			IZonesManager.SetZoneStatus("JakeCuervo_6", false);
			IZonesManager.SetZoneVisibility("JakeCuervo_6", false);
		}
		IZonesManager.SetZoneStatus("tierraarada", true);
		IZonesManager.SetZoneVisibility("tierraarada", true);
		IZonesManager.SetZoneStatus("tierraSembrada", false);
		IZonesManager.SetZoneVisibility("tierraSembrada", false);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneStatus("chicles_6", true);
		IZonesManager.SetZoneVisibility("chicles_6", true);
		// Stops the cat's loop and removes its sound event handler before leaving, so no frame
		// event plays a sound during the level change.
		if(mScarecrowCatAnimatedSprite.renderer.enabled)
		{
			mScarecrowCatAnimatedSprite.Stop();
			mScarecrowCatAnimatedSprite.animationEventDelegate = null;
		}
		
		// With the mScarecrow flag set, the cat zone and hooked hose are shown and the wasps
		// hidden. Without it, the wasps and the loose hose are shown instead. Both branches set
		// the two trough zones the same way.
		if(GameData.IsSetVariable(mScarecrow)) {
			IZonesManager.SetZoneStatus("gato_6", true);
			IZonesManager.SetZoneVisibility("gato_6", true);
			IZonesManager.SetZoneStatus("avispas_6", false);
			IZonesManager.SetZoneVisibility("avispas_6", false);
			IZonesManager.SetZoneStatus("mangueraPresurizada_6", false);
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
			IZonesManager.SetZoneStatus("mangueraEnganchada_6", true);
			IZonesManager.SetZoneVisibility("mangueraEnganchada_6", true);
			IZonesManager.SetZoneStatus("manguera_6", false);
			IZonesManager.SetZoneVisibility("manguera_6", false);
			IZonesManager.SetZoneStatus("abrevadero_6", true);
			IZonesManager.SetZoneVisibility("abrevadero_6", true);
			IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
			IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		}
		else {
			IZonesManager.SetZoneStatus("avispas_6", true);
			IZonesManager.SetZoneVisibility("avispas_6", true);
			IZonesManager.SetZoneStatus("mangueraPresurizada_6", false);
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
			IZonesManager.SetZoneStatus("mangueraEnganchada_6", false);
			IZonesManager.SetZoneVisibility("mangueraEnganchada_6", false);
			IZonesManager.SetZoneStatus("manguera_6", true);
			IZonesManager.SetZoneVisibility("manguera_6", true);
			IZonesManager.SetZoneStatus("abrevadero_6", true);
			IZonesManager.SetZoneVisibility("abrevadero_6", true);
			IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
			IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		}
		
		yield return new WaitForSeconds(mAfterTextTime);
		GameData.UnsetVariable("gotCigarette6");
		// LoadLevelActions clears MurrayYardPending again when the yard scene next runs it.
		GameData.SetVariable("MurrayYardPending");
		GameData.ChangeLevel("PasilloCarcel_6");
	}

	/// <summary>
	/// Runs on level load. It places the character at a fixed point and forces a walk to
	/// mFirstRandalPosition. The mScarecrow flag picks the arrival handler: when set, the crow
	/// stays in the tree and the cat plays (NO); when not set, the crow eats the clover (SI). The
	/// stored callback is used later by Finish24hEvent.
	/// </summary>
	public void LoadLevelActions(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		GameData.UnsetVariable("MurrayYardPending");
		CharacterController2D.GetCharacter().SetPosition(new Vector3(622.1278f, -30f, 0f));
		if(GameData.IsSetVariable(mScarecrow)) {
			CharacterController2D.GetCharacter().ForceDestination(mFirstRandalPosition, false, false, FirstRandalPositionNO);
		}
		else {
			CharacterController2D.GetCharacter().ForceDestination(mFirstRandalPosition, false, false, FirstRandalPositionSI);
		}
	}

	/// <summary>
	/// The cancelled flag is ignored, so the sequence plays even if the forced walk was
	/// interrupted. The crow tree clip and the cat clip play at the same time. The gato_6 zone and
	/// the sitting cat loop are hidden and stopped here and brought back by CrowAnimation1End.
	/// </summary>
	public void FirstRandalPositionNO(bool cancelled)
	{
		mCrowTree.renderer.enabled = true;
		mCrowTree.Play("CuervoComeTrebol NO");
		mCrowTree.animationCompleteDelegate = CrowAnimation1End;
		mCrowTree.animationEventDelegate = CrowAnimation0Event;
		SoundReference.Play("AlasCuervo");

		IZonesManager.SetZoneStatus("gato_6", false);
		IZonesManager.SetZoneVisibility("gato_6", false);
		mScarecrowCatAnimatedSprite.Stop();
		mScarecrowCatAnimatedSprite.animationEventDelegate = null;
		mCat.renderer.enabled = true;
		mCat.animationEventDelegate = CatNOEvent;
		mCat.Play("CuervoComeTrebol NO Gato");
	}

	/// <summary>
	/// Plays the cat's jump and landing sounds at their marked frames.
	/// </summary>
	public void CatNOEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("gatoSalto")) {
			SoundReference.Play("GatoSalto");
			SoundReference.Play("GatoSaltoMaullido");			
		}
		else if(frame.eventInfo.Equals("gatoCae")) {
			SoundReference.Play("GatoCae");
		}
	}

	/// <summary>
	/// Shows the clover zone so that the crow clip's "comerTrebol" frame has something to hide.
	/// </summary>
	public void FirstRandalPositionSI(bool cancelled)
	{
		IZonesManager.SetZoneVisibility("trebol_6", true);
		mCrow.renderer.enabled = true;
		mCrow.animationCompleteDelegate = CrowAnimation0End;
		mCrow.animationEventDelegate = CrowAnimation0Event;
		SoundReference.Play("AlasCuervo");
		mCrow.Play("CuervoComeTrebol SI");
	}

	/// <summary>
	/// Only stops the wing sound. The rest of this branch is driven by frame events in
	/// CrowAnimation0Event.
	/// </summary>
	public void CrowAnimation0End(tk2dAnimatedSprite sprite, int id)
	{
		SoundReference.Stop("AlasCuervo");
	}

	/// <summary>
	/// Shared by both crow clips. "entrarRandalNo" and "entrarRandal" send the character to the
	/// same point but choose different arrival handlers: the NO path leads to SuccessMurrayEnd and
	/// the SI path to CrowCallback. Landing events stop the wing loop and play a landing sound, and
	/// flight events restart the loop.
	/// </summary>
	public void CrowAnimation0Event(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "comerTrebol") {
			SoundReference.Play("CuervoCome");
			IZonesManager.SetZoneVisibility("trebol_6", false);
		}
		else if(frame.eventInfo == "entrarRandalNo") {
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(163.84f, -202f, 0f), false, false, DestinationReachedNO);
		}
		else if(frame.eventInfo == "entrarRandal") {
			CharacterController2D.GetCharacter().ForceDestination(new Vector3(163.84f, -202f, 0f), false, false, DestinationReachedSI);
		}
		else if(frame.eventInfo.Equals("aterriza1")) {
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		}
		else if(frame.eventInfo.Equals("vuelo1")) {
			SoundReference.Play("AlasCuervo");
		}
		else if(frame.eventInfo.Equals("aterriza2")) {
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		}
		else if(frame.eventInfo.Equals("vuelo2")) {
			SoundReference.Play("AlasCuervo");
		}
		else if(frame.eventInfo.Equals("aterrizar")) {
			SoundReference.Stop("AlasCuervo");
			SoundReference.Play("AterrizarCuervo");
		}
	}

	/// <summary>
	/// Replaces the crow tree sprite with the interactive cuervo_6 zone. It re-enables gato_6 and
	/// restarts the sitting cat loop with its sound handler, undoing what FirstRandalPositionNO
	/// turned off.
	/// </summary>
	public void CrowAnimation1End(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneStatus("cuervo_6", true);
		IZonesManager.SetZoneVisibility("cuervo_6", true);
		mCrowTree.renderer.enabled = false;
		IZonesManager.SetZoneStatus("gato_6", true);
		IZonesManager.SetZoneVisibility("gato_6", true);
		mScarecrowCatAnimatedSprite.animationEventDelegate = ScarecrowCatEvent;
		mScarecrowCatAnimatedSprite.Play();
		mCat.renderer.enabled = false;
	}

	/// <summary>
	/// Puts the character into talk mode before the crow dialog. The cancelled flag is not checked.
	/// </summary>
	public void DestinationReachedSI(bool cancelled)
	{
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, CrowCallback);
	}

	public void DestinationReachedNO(bool cancelled)
	{
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null, SuccessMurrayEnd);
	}

	/// <summary>
	/// The first run sets CrowPlantsConversation and enables dialog option 1 of dialog 80700, and
	/// later runs skip this. The phrase depends on whether gato_6 is active. Each case has a
	/// first-time phrase, which sets its flag, and a repeat phrase used while that flag is set. All
	/// four end in CrowPhraseEnd.
	/// </summary>
	public void CrowCallback()
	{
		if(!GameData.IsSetVariable("CrowPlantsConversation")) {
			GameData.SetVariable("CrowPlantsConversation");
			DialogManager.SetDialogOptionActiveStatus(80700, 1, true);
		}
		if(IZonesManager.GetIZonesManager().GetZone("gato_6").GetStatus()) {
			if(GameData.IsSetVariable("CrowAppearedScarecrowOn6")) {
				DialogAction.ShowPhrase(65910341, true, true, ref mvAudioSource, CrowPhraseEnd);
			}
			else {
				GameData.SetVariable("CrowAppearedScarecrowOn6");
				DialogAction.ShowPhrase(65910340, true, true, ref mvAudioSource, CrowPhraseEnd);
			}
		}
		else if(GameData.IsSetVariable("CrowAppeared6")) {
			DialogAction.ShowPhrase(65910339, true, true, ref mvAudioSource, CrowPhraseEnd);
		}
		else {
			GameData.SetVariable("CrowAppeared6");
			DialogAction.ShowPhrase(65910338, true, true, ref mvAudioSource, CrowPhraseEnd);
		}
	}

	public void CrowPhraseEnd()
	{
		StartCoroutine("CrowAnimation");
	}

	/// <summary>
	/// Hides the crow on the ground, waits 0.5 s, then has AnimationMux play the Murray walk-in,
	/// which calls CrowMurrayEnd when done.
	/// </summary>
	IEnumerator CrowAnimation()
	{
		IZonesManager.SetZoneStatus("cuervo_suelo6", false);
		IZonesManager.SetZoneVisibility("cuervo_suelo6", false);
		yield return new WaitForSeconds(0.5f);
		AnimationMux.StaticPlay("MurrayWalkIn", CrowMurrayEnd);
	}

	/// <summary>
	/// Turns puppet mode off and faces the character front-right. The conversation then starts from
	/// a coroutine after a 0.1 s delay rather than in this same frame.
	/// </summary>
	public void CrowMurrayEnd()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		StartCoroutine("WaitForDirection");
	}

	IEnumerator WaitForDirection()
	{
		yield return new WaitForSeconds(0.1f);
		Persistence.GetEvent(7011196).ExecuteActions(IEvent.EventMode.NORMAL, CrowMurrayConvEnd, null);
	}

	/// <summary>
	/// After the conversation event, Murray walks away and the whole sequence ends through
	/// Finish24hEvent.
	/// </summary>
	public void CrowMurrayConvEnd(bool cancelled)
	{
		AnimationMux.StaticPlay("MurrayWalkAway", Finish24hEvent);
	}

	/// <summary>
	/// Arrival handler of the NO path. It skips the crow phrase and goes straight to the
	/// conversation event with Murray, whose end is handled by MurrayConversationCallback.
	/// </summary>
	public void SuccessMurrayEnd()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		Persistence.GetEvent(7011204).ExecuteActions(IEvent.EventMode.NORMAL, MurrayConversationCallback, null);
	}

	public void MurrayConversationCallback(bool cancelled)
	{
		// ExitoHuerto marks this branch as completed for other scripts that read GameData.
		GameData.SetVariable("ExitoHuerto");
		SoundReference.Play("Coger");
		SoundReference.Play("Llave");
        Inventory.GetInstance().CarryObject(737, null); // Coger la llave automáticamente al completar la misión
		AnimationMux.StaticPlay("MurrayWalkAway", Finish24hEvent);
	}

	/// <summary>
	/// Ends both crow paths by calling the callback stored by LoadLevelActions. That slot must not
	/// have been replaced by another entry point while the sequence ran.
	/// </summary>
	public void Finish24hEvent()
	{
		mvCallback();
	}

	/// <summary>
	/// The clip, position and scale are set before the coroutine starts, so the first rendered
	/// frame already shows Murray at the start point.
	/// </summary>
	public void MurrayWalkIn(MessageInfo.MessageParameters parameters)
	{
		mvMurrayCallback = parameters.mCallback;
		mMurray.renderer.enabled = true;
		mMurray.Play("MurrayAndaF");
		mMurray.transform.position = mMurrayStart;
		mMurray.transform.localScale = new Vector3(mStartScale, mStartScale, mStartScale);
		StartCoroutine("MurrayWalkFront");
	}

	/// <summary>
	/// Moves at distance/mMurrayTime along a fixed direction. The loop stops once the vector to the
	/// target points back against the start direction (dot below zero), meaning Murray has passed
	/// it, and then snaps to the target. Example: from (0,0) to (100,0) over 4 s gives 25 units/s;
	/// at 4.1 s the position is 102.5, the dot is -1 and the loop ends. At the end the sprite is
	/// swapped for the MurrayHuerto zone before mvMurrayCallback runs.
	/// </summary>
	IEnumerator MurrayWalkFront()
	{
		Vector3 startDirection = (mMurrayEnd - mMurrayStart).normalized;
		Vector3 direction = startDirection;
		float movementSpeed = Vector3.Distance(mMurrayEnd, mMurrayStart)/mMurrayTime;
		float scaleSpeed = Mathf.Abs(mEndScale - mStartScale)/mMurrayTime;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float tmpScale = 1f;
		SoundReference.Play("Pasos");
		while(Vector3.Dot(startDirection, direction) >= 0) {
			mMurray.transform.position = mMurrayStart + elapsedTime * movementSpeed * startDirection;
			tmpScale = mStartScale + elapsedTime * scaleSpeed;
			mMurray.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			yield return 0;
			elapsedTime = Time.time - startTime;
			direction = (mMurrayEnd - mMurray.transform.position).normalized;
		}
		SoundReference.Stop("Pasos");
		mMurray.transform.position = mMurrayEnd;
		mMurray.transform.localScale = new Vector3(mEndScale, mEndScale, 1f);
		mMurray.renderer.enabled = false;
		IZonesManager.SetZoneStatus("MurrayHuerto", true);
		IZonesManager.SetZoneVisibility("MurrayHuerto", true);
		mvMurrayCallback();
	}

	public void MurrayWalkAway(MessageInfo.MessageParameters parameters)
	{
		mvMurrayCallback = parameters.mCallback;
		mMurray.renderer.enabled = true;
		IZonesManager.SetZoneStatus("MurrayHuerto", false);
		IZonesManager.SetZoneVisibility("MurrayHuerto", false);
		mMurray.Play("MurrayAndaE");
		mMurray.transform.position = mMurrayEnd;
		mMurray.transform.localScale = new Vector3(mEndScale, mEndScale, mEndScale);
		StartCoroutine("MurrayWalkAwayCoroutine");
	}

	/// <summary>
	/// Mirror of MurrayWalkFront, starting from the MurrayHuerto zone hidden in MurrayWalkAway.
	/// Here scaleSpeed keeps its sign, so with the defaults (0.34 - 0.45) / 4 = -0.0275 per second
	/// and Murray shrinks back to mStartScale.
	/// </summary>
	IEnumerator MurrayWalkAwayCoroutine()
	{
		Vector3 startDirection = (mMurrayStart - mMurrayEnd).normalized;
		Vector3 direction = startDirection;
		float movementSpeed = Vector3.Distance(mMurrayStart, mMurrayEnd)/mMurrayTime;
		float scaleSpeed = (mStartScale - mEndScale)/mMurrayTime;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float tmpScale = 1f;
		SoundReference.Play("Pasos");
		while(Vector3.Dot(startDirection, direction) >= 0) {
			mMurray.transform.position = mMurrayEnd + elapsedTime * movementSpeed * startDirection;
			tmpScale = mEndScale + elapsedTime * scaleSpeed;
			mMurray.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			yield return 0;
			elapsedTime = Time.time - startTime;
			direction = (mMurrayStart - mMurray.transform.position).normalized;
		}
		SoundReference.Stop("Pasos");
		mMurray.transform.position = mMurrayStart;
		mMurray.transform.localScale = new Vector3(mStartScale, mStartScale, 1f);
		mMurray.renderer.enabled = false;
		mvMurrayCallback();
	}

	/// <summary>
	/// StartCoroutine runs CambiarDiaCoroutine up to its first yield right away. The text setup and
	/// fade therefore begin before the zone and flag changes below. This method stores no callback,
	/// because the coroutine ends with a level change.
	/// </summary>
	public void CambiarDia(MessageInfo.MessageParameters parameters)
	{
		StartCoroutine("CambiarDiaCoroutine");
		IZonesManager.SetZoneVisibility("false", true);
		IZonesManager.SetZoneStatus("portal_patioa_huerto2_6", true);
		IZonesManager.SetZoneVisibility("portal_patioa_huerto2_6", true);
		IZonesManager.SetZoneVisibility("portal_patioa_huerto_6", false);
		IZonesManager.SetZoneStatus("portal_patioa_huerto_6", false);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPatioA6", true);
		IZonesManager.SetZoneVisibility("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_FumandoPuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PatioA6", false);
		IZonesManager.SetZoneVisibility("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneStatus("Sleazy_PuppetPatioA6", false);
		IZonesManager.SetZoneVisibility("fogonElectricoCocinaEncendido_6", false);
		IZonesManager.SetZoneStatus("fogonElectricoCocinaEncendido_6", false);
		IZonesManager.SetZoneVisibility("fogonElectricoCocinaEncendido3_6", true);
		IZonesManager.SetZoneStatus("fogonElectricoCocinaEncendido3_6", true);
		IZonesManager.SetZoneStatus("chicles_6", false);
		IZonesManager.SetZoneVisibility("chicles_6", false);
		IZonesManager.SetZoneStatus("chicles_cama6", true);
		IZonesManager.SetZoneVisibility("chicles_cama6", true);
		IZonesManager.SetZoneStatus("cuervo_6", false);
		IZonesManager.SetZoneVisibility("cuervo_6", false);
		IZonesManager.SetZoneStatus("JakeCuervo_6", true);
		IZonesManager.SetZoneVisibility("JakeCuervo_6", true);
		GameData.UnsetVariable("DeathCatActive");
	}

	/// <summary>
	/// Same text fade timing as Wait24h but with a fixed phrase id. The character's status is
	/// disabled first, and no zones are changed inside the coroutine.
	/// </summary>
	System.Collections.IEnumerator CambiarDiaCoroutine()
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(610018323);
		CharacterController2D.GetCharacter().SetStatus(false);
		if (ph == null) Debug.Log("Phrase not found");
		mText.text = ph.mText;
		Material mat = mText.renderer.material;
		Color c = Color.white;
		c.a = 0;
		mat.color = c;
		mText.Commit();
		mText.renderer.enabled = true;
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength, null);
		yield return new WaitForSeconds(mTextStartTime);
		while (c.a < 1)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			mat.color = c;
			yield return 0;
		}
		c.a = 1;
		mat.color = c;
		yield return new WaitForSeconds(mTextDuration);
		while (c.a > 0)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			mat.color = c;
			yield return 0;
		}
		c.a = 0;
		mat.color = c;
		mText.renderer.enabled = false;
		yield return new WaitForSeconds(mAfterTextTime);
		GameData.ChangeLevel("PasilloCarcel_6");
	}

	/// <summary>
	/// Turns off mDeathCat first, then runs the cat approach with the same parameters, so
	/// GatoAcercar stores and later calls the callback.
	/// </summary>
	public void DeshabilitarGato(MessageInfo.MessageParameters parameters) {
		mDeathCat.DisableDeathCat();
		GatoAcercar(parameters);
	}

	/// <summary>
	/// Plays the smoke clip. Its "avispasHuir" frame starts the wasps leaving, and completion hides
	/// the trough-with-leaves zone. The callback is invoked and then cleared so it cannot fire
	/// twice.
	/// </summary>
	public void BurnLeaves(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mSmokeSprite.animationEventDelegate = AvispasEvents;
		mSmokeSprite.animationCompleteDelegate = SmokeComplete;
		mSmokeSprite.renderer.enabled = true;
		SoundReference.Play("Fuego");
		mSmokeSprite.Play();
	}

	public void AvispasEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo == "avispasHuir") {
			StartCoroutine("WaitForFrame");
		}
	}

	public void SmokeComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("abrevaderoConHojas_6", false);
		IZonesManager.SetZoneStatus("abrevaderoConHojas_6", false);
		mSmokeSprite.renderer.enabled = false;
		mvCallback();
		mvCallback = null;
	}

	/// <summary>
	/// Waits until the wasp loop is at or near its first or last frame before switching to the
	/// fleeing clip. The frame is the clip time times fps, wrapped by the frame count. Example: 10
	/// frames at 10 fps after 2.35 s gives 23.5 % 10 = 3.5, so it keeps waiting.
	/// </summary>
	IEnumerator WaitForFrame()
	{
		float totalFrames = mWaspSprite.CurrentClip.frames.Length;
		float currentFrame = mWaspSprite.ClipTimeSeconds/mWaspSprite.ClipFps;
		while(currentFrame > 1 && currentFrame < totalFrames - 1) {
			yield return null;
			currentFrame = (mWaspSprite.ClipTimeSeconds*mWaspSprite.ClipFps)%totalFrames;
		}
		SoundReference.Stop("Avispas");
		SoundReference.Play("AvispasSeVan");
		mWaspSprite.Play("avispas_huir");
		mWaspSprite.animationCompleteDelegate = AvispasComplete;
	}

	/// <summary>
	/// The fleeing clip ends with the wasps gone, so the sprite is hidden for good.
	/// </summary>
	public void AvispasComplete(tk2dAnimatedSprite sprite, int id)
	{
		mWaspSprite.renderer.enabled = false;
	}

	/// <summary>
	/// The sponge clip stands in for the character, which is hidden until EsponjaComplete.
	/// </summary>
	public void EsponjaEspantapajaros(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mSponjaEspantapajaros.renderer.enabled = true;
		mSponjaEspantapajaros.animationEventDelegate = EsponjaEvent;
		mSponjaEspantapajaros.animationCompleteDelegate = EsponjaComplete;
		mSponjaEspantapajaros.Play();
	}

	/// <summary>
	/// At "finFrotar" the stain zone is chosen by which scarecrow zone is active.
	/// mEspantapajarosCuerpo or mEspantapajarosCuerpoCabeza shows mManchaEspantapajarosSinTraje.
	/// mEspantapajarosCompleto or mEspantapajarosRenovado shows mManchaEspantapajarosTraje. If none
	/// is active, no stain appears.
	/// </summary>
	public void EsponjaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("frotar")) {
			SoundReference.Play("PringarEspantapajaros");
		}
		else if(frame.eventInfo.Equals("finFrotar")) {
			SoundReference.Stop("PringarEspantapajaros");
			if(mEspantapajarosCuerpo.GetStatus() || mEspantapajarosCuerpoCabeza.GetStatus()) {
				mManchaEspantapajarosSinTraje.SetVisibility(true);
			}
			else if(mEspantapajarosCompleto.GetStatus() || mEspantapajarosRenovado.GetStatus()) {
				mManchaEspantapajarosTraje.SetVisibility(true);
			}
		}
	}

	public void EsponjaComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mSponjaEspantapajaros.renderer.enabled = false;
		mvCallback();
	}

	/// <summary>
	/// InputManager.Push(1) here is matched by InputManager.Pop in GatoSentado. Each step of the
	/// chain (stand up clip, walk coroutine, sit clip) must finish for input to be released.
	/// </summary>
	public void GatoAcercar(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		InputManager.Push(1);
		mMovingCat.renderer.enabled = true;
		mMovingCat.animationCompleteDelegate = GatoLevantado;
		mMovingCat.Play("GatoLevantarse");
	}

	public void GatoLevantado(tk2dAnimatedSprite sprite, int id)
	{
		mMovingCat.Play("GatoAndar");
		StartCoroutine("GatoCoroutine");
	}

	/// <summary>
	/// ObjectMovement moves the cat while the scale follows the fraction of the straight-line
	/// distance covered. Example: start scale 0.5, target 1.0, distance 200; after moving 50 the
	/// scale is 0.5 + 0.5 × 0.25 = 0.625. The loop ends when ObjectMovement reports done or the cat
	/// has moved past the original distance. Then the position and scale snap to their targets.
	/// </summary>
	IEnumerator GatoCoroutine()
	{
		ObjectMovement om = new ObjectMovement(mMovingCat.transform, mMovingCatDestination, mCatSpeed, mCatAccel);
		float distance = Vector3.Distance(mMovingCat.transform.position, mMovingCatDestination);
		float startScale = mMovingCat.transform.localScale.x;
		float tmpDistanceMoved = distance;
		float scaleDiff = mCatTargetScale - startScale;
		float tmpScale = startScale;
		Vector3 startPosition = mMovingCat.transform.position;
		bool changedLookingDirection = false;
		CharacterController2D.GetCharacter().mPupilControl.FixedTarget(true, mMovingCat.transform);
		while(om.Update()) {
			mMovingCat.transform.localScale = new Vector3(tmpScale, tmpScale, 1f);
			// Runs once, when the cat first crosses to the left of the character. Puppet mode is
			// switched off, the direction changed and puppet mode switched back on, one frame
			// apart, and the pupils are then aimed at the cat again.
			if(!changedLookingDirection) {
				if(mMovingCat.transform.position.x < CharacterController2D.GetCharacter().transform.position.x) {
					changedLookingDirection = true;
					CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
					yield return 0;
					CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, false);
					yield return 0;
					CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
					yield return 0;
					CharacterController2D.GetCharacter().mPupilControl.FixedTarget(true, mMovingCat.transform);
				}
			}
			yield return 0;
			tmpDistanceMoved = Vector3.Distance(mMovingCat.transform.position, startPosition);
			if(tmpDistanceMoved > distance) {
				break;
			}
			tmpScale = startScale + scaleDiff*(tmpDistanceMoved/distance);
		}
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		mMovingCat.transform.localScale = new Vector3(mCatTargetScale, mCatTargetScale, 1);
		mMovingCat.transform.position = mMovingCatDestination;
		mMovingCat.animationCompleteDelegate = GatoSentado;
		mMovingCat.Play("GatoSentarse");
	}

	/// <summary>
	/// Swaps the walking cat for the sitting cat sprites and releases input. The callback may be
	/// null here, so it is checked before the call.
	/// </summary>
	public void GatoSentado(tk2dAnimatedSprite sprite, int id)
	{
		mScarecrowCat.renderer.enabled = true;
		mScarecrowCatAnimatedSprite.renderer.enabled = true;
		mScarecrowCatAnimatedSprite.animationEventDelegate = ScarecrowCatEvent;
		mScarecrowCatAnimatedSprite.Play();
		mMovingCat.renderer.enabled = false;
		InputManager.Pop();
		if(mvCallback == null) {
			return;
		}
		mvCallback();
	}

	/// <summary>
	/// Each of the three marked frames plays the same sound.
	/// </summary>
	public void ScarecrowCatEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("frotar1")) {
			SoundReference.Play("GatoContentoEspantapajaros");
		}
		else if(frame.eventInfo.Equals("frotar2")) {
			SoundReference.Play("GatoContentoEspantapajaros");
		}
		else if(frame.eventInfo.Equals("frotar3")) {
			SoundReference.Play("GatoContentoEspantapajaros");
		}
	}

	/// <summary>
	/// This clip hides the character with SetVisiblity, not SetRendererStatus, and
	/// LanzarEsponjaComplete undoes it the same way.
	/// </summary>
	public void LanzarEsponja(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mLanzaEsponja.renderer.enabled = true;
		mLanzaEsponja.animationEventDelegate = LanzarEsponjaEvent;
		mLanzaEsponja.animationCompleteDelegate = LanzarEsponjaComplete;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mLanzaEsponja.Play();
	}

	public void LanzarEsponjaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("lanzar")) {
			SoundReference.Play("LanzamientoEsponja");
		}
	}

	public void LanzarEsponjaComplete(tk2dAnimatedSprite sprite, int id)
	{
		mLanzaEsponja.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
	}

	/// <summary>
	/// The sowing clip stands in for the character. SembrarEvent plays sounds at its marked frames,
	/// and SembrarEnd restores the character and invokes the stored callback.
	/// </summary>
	public void Sembrar(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalSembrar.renderer.enabled = true;
		mRandalSembrar.animationEventDelegate = SembrarEvent;
		mRandalSembrar.animationCompleteDelegate = SembrarEnd;
		mRandalSembrar.Play();
		CharacterController2D.GetCharacter().SetRendererStatus(false);
	}

	public void SembrarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("sacarCaja")) {
			SoundReference.Play("SacarCajaSimientes");
		}
		else if(frame.eventInfo.Equals("lanzarSemillas1")) {
			SoundReference.Play("LanzarSimientes");
		}
		else if(frame.eventInfo.Equals("semillasSuelo1")) {
			SoundReference.Play("CaenSimientes");
		}
		else if(frame.eventInfo.Equals("lanzarSemillas2")) {
			SoundReference.Play("LanzarSimientes");
		}
		else if(frame.eventInfo.Equals("semillasSuelo2")) {
			SoundReference.Play("CaenSimientes");
		}
	}

	public void SembrarEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalSembrar.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}

	/// <summary>
	/// Plays the character's tap clip. GrifoEvents decides at its "agua" frame what water effect
	/// follows, and RandalGrifoEnd restores the character and invokes the stored callback.
	/// </summary>
	public void AbrirGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.renderer.enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationEventDelegate = GrifoEvents;
		if(IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada_6").GetStatus()) {
			mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
		}
		else {
			mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
		}
	}

	/// <summary>
	/// Shared by opening and closing the tap. If the hooked hose zone is active, the hose sprite
	/// replaces it and plays the pressure clip, then loops through MangueraEnd. Otherwise, unless
	/// the pressurized hose zone is active, mGrifo.renderer.enabled works as the open state. If
	/// hidden, the tap starts and then loops through GrifoEnd; if visible, the tap plays its
	/// closing clip and GrifoCloseEnd hides it.
	/// </summary>
	public void GrifoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo == "agua") {
			if(IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada_6").GetStatus()) {
				IZonesManager.SetZoneVisibility("mangueraEnganchada_6", false);
				mRandalManguera.renderer.enabled = true;
				mRandalManguera.Play("MangueraPresion");
				SoundReference.Play("IncioMangueraPresion");
				mRandalManguera.animationCompleteDelegate = MangueraEnd;
			}
			else {
				if (!IZonesManager.GetIZonesManager().GetZone("mangueraPresurizada_6").GetStatus()) {
					if(!mGrifo.renderer.enabled) {
						mGrifo.renderer.enabled = true;
						mGrifo.animationEventDelegate = GrifoEvent;
						mGrifo.animationCompleteDelegate = GrifoEnd;
						mGrifo.Play("GrifoAguaInicio");
					}
					else {
						mGrifo.animationEventDelegate = GrifoEvent;
						mGrifo.animationCompleteDelegate = GrifoCloseEnd;
						mGrifo.Play("GrifoAguaFinal");
					}
				}
			}
		}
		else if(frame.eventInfo.Equals("abrirGrifo")) {
			SoundReference.Play("AbrirValvula");
		}
		else if(frame.eventInfo.Equals("finAbrir")) {
			SoundReference.Stop("AbrirValvula");
		}
	}

	public void GrifoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("inicioAgua")) {
			SoundReference.Play("GrifoAgua");
		}
		else if(frame.eventInfo.Equals("aguaFin")) {
			SoundReference.Stop("GrifoAgua");
		}
		else if(frame.eventInfo.Equals("aguaSuelo")) {
			SoundReference.Play("AguaSuelo");
		}
		else if(frame.eventInfo.Equals("aguaSueloFin")) {
			SoundReference.Stop("AguaSuelo");
		}
	}

	public void RandalGrifoEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalGrifo.renderer.enabled = false;
		mvCallback();
	}

	/// <summary>
	/// The complete delegate is cleared before the loop clip starts, so its completion does not run
	/// GrifoEnd again.
	/// </summary>
	public void GrifoEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGrifo.animationCompleteDelegate = null;
		mGrifo.Play("GrifoAguaBucle");
	}

	/// <summary>
	/// Same pattern as GrifoEnd: the delegate is cleared, then the pressure sound and the looping
	/// hose clip start.
	/// </summary>
	public void MangueraEnd(tk2dAnimatedSprite sprite, int id) {
		mRandalManguera.animationCompleteDelegate = null;
		SoundReference.Play("MangueraPresion");
		mRandalManguera.Play("MangueraPresionBucle");
	}

	/// <summary>
	/// Same steps as AbrirGrifo. Whether the tap opens or closes is decided in GrifoEvents from
	/// mGrifo's renderer state.
	/// </summary>
	public void CerrarGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.renderer.enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
		mRandalGrifo.animationEventDelegate = GrifoEvents;
	}
	
	public void GrifoCloseEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGrifo.animationCompleteDelegate = null;
		mGrifo.renderer.enabled = (false);
	}

	/// <summary>
	/// Fades the screen over 1.5 s, then VideoFadeOutDone stops all sound and plays the video. The
	/// stored callback runs in VideoCallback when the video player reports the end.
	/// </summary>
	public void VideoCigarro(MessageInfo.MessageParameters parameters)
	{
		mvVideoCallback = parameters.mCallback;
		SecondaryCamera.sInstance.FadeOut(1.5f, VideoFadeOutDone);
	}
	
	public void VideoFadeOutDone()
	{
		SoundSystem.Stop(true);
		VideoPlayer.PlayVideo("VideoCigarro", VideoCallback, 0.5f, true);
		StartCoroutine("FadeOutBeforeEnd");
	}

	/// <summary>
	/// Fades back in 0.2 s after the video starts. After waiting the length reported by
	/// VideoPlayer.GetVideoLength, it fades out again over 0.5 s.
	/// </summary>
	IEnumerator FadeOutBeforeEnd() 
	{
		yield return new WaitForSeconds(0.2f);
		SecondaryCamera.sInstance.FadeIn(0.9f, null);
		yield return new WaitForSeconds(VideoPlayer.GetVideoLength("VideoCigarro", 15.5f));
		SecondaryCamera.sInstance.FadeOut(0.5f, null);
	}
	
	public void VideoCallback()
	{
		mvVideoCallback();
		mvVideoCallback = null;		
	}

	/// <summary>
	/// Restarts looping sounds and the sitting cat loop for state restored from zones, since sounds
	/// are not kept across loads. The callback is invoked before returning, so callers continue at
	/// once.
	/// </summary>
	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters)
	{
		if(mAvispas.GetStatus()) {
			SoundReference.Play("Avispas");
		}
		if(mMangueraConPresion.GetStatus()) {
			SoundReference.Play("MangueraPresion");
		}
		if(mScarecrowCatAnimatedSprite.renderer.enabled)
		{
			mScarecrowCatAnimatedSprite.animationEventDelegate = ScarecrowCatEvent;
			mScarecrowCatAnimatedSprite.Play();
		}
		parameters.mCallback();
	}
}
