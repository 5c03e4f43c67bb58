/*
 * Handles message-driven cinematic steps in the salon. Kramer's door clips swap zone visibility
 * and then call the message callback. In the beer pickup, the player walks to mRandalTarget and
 * back while Ned and Ted play their clips. The seated pair also run a repeating dialogue. That
 * dialogue coroutine shows each phrase in an ID range and, after chosen IDs, plays a toast or
 * toast-and-drink clip, waiting on mvLock until Unlock runs from that clip's completion. Each
 * callback field keeps only its latest caller, so overlapping steps that share one overwrite it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SalonEpisode3Animations : MonoBehaviour {
	
	public tk2dAnimatedSprite KramerAnimationCocina;
	public tk2dAnimatedSprite KramerAnimationSalon;
	
	public tk2dAnimatedSprite mNedBrindisAnimation;
	public tk2dAnimatedSprite mTedBrindisAnimation;
	public tk2dAnimatedSprite mSentadosAnimaciones;
	
	public InteractiveZone NedNPCParado;
	public InteractiveZone TedNPCParado;
	public InteractiveZone TedNPCBebiendo;
	public InteractiveZone NedNPCBebiendo;
	public int NedTedStartPhraseID;
	public int NedTedEndPhraseID;
	
	/// <summary>
	/// Phrase IDs after which the toast clip plays. mBeber is checked first, so an ID listed in
	/// both plays toast and drink.
	/// </summary>
	public int[] mChocar;
	public int mBeber;
	
	/// <summary>
	/// mCallback serves the Kramer door steps. mvCallback is shared by IniciarBrindis, Brindar and
	/// BrindarYBeber. mvCallback2 is used by WaitUntilBrindisFinishes.
	/// </summary>
	MultiplexedAnimation.Callback mCallback;
	MultiplexedAnimation.Callback mvCallback;
	MultiplexedAnimation.Callback mvCallback2;
	
	public Vector3 mRandalTarget = new Vector3(-114.5605f, 43.45f, 0.0f);
	
	public NPC NedBirras;
	public NPC TedBirras;
	
	/// <summary>
	/// Cleared by IniciarBrindis and set by RandalPositionRestored; WaitForRandal polls it.
	/// </summary>
	bool mvRandalBackAtPreviousPosition = false;
	Vector3 mvPreviousRandalPosition = Vector3.zero;
	
	public string mTedCogerCervezas = string.Empty;
	public string mNedCogerCervezas = string.Empty;
	
	public string mTedBrindar = string.Empty;
	public string mNedBrindar = string.Empty;
	
	public string mTedBeber = string.Empty;
	public string mNedBeber = string.Empty;
	
	/// <summary>
	/// If set, FinalizarBucleBrindar stops it and cancels any MouthControl under it.
	/// </summary>
	AudioSource mvAudioSource;
	
	/// <summary>
	/// True while a toast clip started by the dialogue loop is playing. Unlock clears it from that
	/// clip's completion.
	/// </summary>
	bool mvLock = false;
	
	bool continueExecution = true;
	
	public void RunKramerSaleSalon(MessageInfo.MessageParameters parameters) {
		mCallback = parameters.mCallback;
		// The callback is only invoked by the completion delegate, so with no sprite assigned this
		// step does nothing at all.
		if(KramerAnimationSalon!=null){
			IZonesManager.SetZoneVisibility("Sargento Kramer_Llamadas_3", false);
			IZonesManager.SetZoneStatus("Sargento Kramer_Llamadas_3", false);
			KramerAnimationSalon.renderer.enabled = true;
			KramerAnimationSalon.animationEventDelegate = EventDelegateKramerAnimationSalon;
			KramerAnimationSalon.animationCompleteDelegate = CompleteDelegateKramerAnimationSalon;
			KramerAnimationSalon.Play ("KramerSaleSalonMatt");
			SoundReference.Play("PuertaAbrir");
		}
	}
	
	public void EventDelegateKramerAnimationSalon(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		// pasosEmpieza starts the footstep sound and pasosAcaba stops it; other events are
		// ignored.
		if(frame.eventInfo.Equals("pasosEmpieza")){
			SoundReference.Play("pasos");
			
		}else{
			if(frame.eventInfo.Equals("pasosAcaba")){
				SoundReference.Stop("pasos");
			}
		}
		
	}
	
	public void CompleteDelegateKramerAnimationSalon(tk2dAnimatedSprite sprite, int id) {
		// Hides the portal zone once Kramer has gone through it.
		IZonesManager.SetZoneVisibility("portal_matt_salon_rellano_3", false);
		IZonesManager.SetZoneStatus("portal_matt_salon_rellano_3", false);
		KramerAnimationSalon.renderer.enabled = false;
		
		SoundReference.Play ("PuertaCerrar");
		
		mCallback();
	}
	
	public void RunKramerEntraCocina(MessageInfo.MessageParameters parameters) {
		mCallback = parameters.mCallback;
		if(KramerAnimationCocina!=null){
			// The standing-Kramer and open-door zones are hidden so only the reversed door clip
			// shows.
			IZonesManager.SetZoneVisibility("Sargento Kramer_SaleCocina_3", false);
			IZonesManager.SetZoneStatus("Sargento Kramer_SaleCocina_3", false);
			
			IZonesManager.SetZoneVisibility("PuertaAbiertaCocina_3", false);
			IZonesManager.SetZoneStatus("PuertaAbiertaCocina_3", false);
			
			
			KramerAnimationCocina.renderer.enabled = true;
			KramerAnimationCocina.animationCompleteDelegate = CompleteDelegateKramerAnimationEntraCocina;
			KramerAnimationCocina.Play ("KramerPuertaCocinaInv");
			
			
		}
	}
	
	public void CompleteDelegateKramerAnimationEntraCocina(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneVisibility("FondoCocina_3", false);
		IZonesManager.SetZoneStatus("FondoCocina_3", false);
		
		SoundReference.Play ("PuertaCerrar");
		
		KramerAnimationCocina.renderer.enabled = false;
		
		mCallback();
	}
	
	public void RunKramerSaleCocina(MessageInfo.MessageParameters parameters) {
		mCallback = parameters.mCallback;
		if(KramerAnimationCocina!=null){
			// The kitchen background is shown before the door opens. The completion below restores
			// the zones that RunKramerEntraCocina hid.
			IZonesManager.SetZoneVisibility("FondoCocina_3", true);
			IZonesManager.SetZoneStatus("FondoCocina_3", true);
			
			KramerAnimationCocina.renderer.enabled = true;
			KramerAnimationCocina.animationCompleteDelegate = CompleteDelegateKramerAnimationSaleCocina;
			KramerAnimationCocina.Play ("KramerPuertaCocina");
			
			SoundReference.Play("PuertaAbrir");
		}
	}
	
	public void CompleteDelegateKramerAnimationSaleCocina(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneVisibility("Sargento Kramer_SaleCocina_3", true);
		IZonesManager.SetZoneStatus("Sargento Kramer_SaleCocina_3", true);
		
		IZonesManager.SetZoneVisibility("PuertaAbiertaCocina_3", true);
		IZonesManager.SetZoneStatus("PuertaAbiertaCocina_3", true);
		
		KramerAnimationCocina.renderer.enabled = false;
		
		mCallback();
	}
	
	public void RunNedTedBrindis(MessageInfo.MessageParameters parameters) {
		// Completes at once; the dialogue loop is started through IniciarBucleBrindis.
		parameters.mCallback();
	}
	
	/// <summary>
	/// Each pass shows phrases NedTedStartPhraseID through NedTedEndPhraseID inclusive, so 10 to 12
	/// gives 10, 11 and 12. Each phrase is held for phraseData.y seconds. After the last one the
	/// loop pauses 1 to 3 s and starts over.
	/// </summary>
	IEnumerator NedTedBrindisLoop() {
		
		AudioSource aSource = null;
		Vector2 phraseData = Vector2.zero;
		
		while( continueExecution ) {
			for(int i=NedTedStartPhraseID; i<=NedTedEndPhraseID; i++){
				phraseData = DialogAction.ShowPhrase( i, true, false, ref aSource, null, false, false, false, true );
				// When the inventory is already open, the text is closed straight away but the
				// full duration still passes.
				if(Inventory.IsOpen())
				{
					TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
					yield return new WaitForSeconds(phraseData.y);
				}else{
					float startTime = Time.time;
					// Ensures the text is closed once per phrase: as soon as the inventory opens,
					// or else when the duration ends.
					bool alreadyClosed = false;
					while(Time.time - startTime < phraseData.y)
					{
						yield return null;
						
						if(Inventory.IsOpen() && !alreadyClosed){
							TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
							alreadyClosed = true;
						}
					}
					
					if(!alreadyClosed){
						TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x, true, true);
					}
				} 
				
				// mvLock is set before the call because the clip's completion calls Unlock. The
				// wait below holds the next phrase until then.
				if( i == mBeber ) {
					mvLock = true;
					BrindarYBeber( new MessageInfo.MessageParameters( null, Unlock ) );
				}
				else if( IsBrindis( i ) ) {
					mvLock = true;
					Brindar( new MessageInfo.MessageParameters( null, Unlock ) );
				}

				while( mvLock ) {
					yield return null;	
				}
			}
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}
	
	public void Unlock() {
		mvLock = false;	
	}
	
	/// <summary>
	/// Linear search of mChocar; an empty array means no phrase triggers a toast.
	/// </summary>
	protected bool IsBrindis( int index ) {
		for( int a = 0; a < mChocar.Length; ++a ) {
			if( index == mChocar[a] ) {
				return true;	
			}
		}
		return false;
	}
	
	/// <summary>
	/// Game variable that gates both starting and stopping the dialogue loop.
	/// </summary>
	public string mNedTedBrindisVaribaleName = string.Empty;
	
	public int BrindisEvent = 701357;

	/// <summary>
	/// StartCoroutine runs up to the first yield at once, so the callback fires immediately when no
	/// toast is playing.
	/// </summary>
	public void WaitUntilBrindisFinishes ( MessageInfo.MessageParameters parameters ) {
		mvCallback2 = parameters.mCallback;
		StartCoroutine("WaitUntilBrindisFinishesCoroutine");
	}
	
	IEnumerator WaitUntilBrindisFinishesCoroutine() {
		while( mvLock ) {
			yield return null;	
		}
		mvCallback2();
	}
	
	/// <summary>
	/// Saves the player's position, calls FastPuppetSwitch(false) and walks the player to
	/// mRandalTarget; TargetReached continues.
	/// </summary>
	public void IniciarBrindis( MessageInfo.MessageParameters parameters ) {
		mvCallback = parameters.mCallback;
		mvRandalBackAtPreviousPosition = false;
		
		mvPreviousRandalPosition = CharacterController2D.GetCharacter().transform.position;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL );
		
		CharacterController2D.GetCharacter().ForceDestination(mRandalTarget, false, false, TargetReached);
	}
	
	/// <summary>
	/// Runs the same whether or not the walk was cancelled. Two branches then run in parallel: Ned
	/// and Ted pick up beers, while the player picks up and walks back. WaitForRandal joins the two
	/// branches.
	/// </summary>
	public void TargetReached( bool cancelled ) {
		IZonesManager.SetZoneVisibility("Ned_SalonMatt_3", false);
		IZonesManager.SetZoneStatus("Ned_SalonMatt_3", false);
			
		IZonesManager.SetZoneVisibility("Ted_SalonMatt_3", false);
		IZonesManager.SetZoneStatus("Ted_SalonMatt_3", false);
			
		mNedBrindisAnimation.renderer.enabled = true;
		mTedBrindisAnimation.renderer.enabled = true;
		mNedBrindisAnimation.Play (  mNedCogerCervezas );
		mTedBrindisAnimation.Play(  mTedCogerCervezas );
		// Only Ned's clip completion drives the next step.
		mNedBrindisAnimation.animationCompleteDelegate = NedReady;
		
		CharacterController2D.GetCharacter().PickUp( CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, PickupCallback );
	}
	public void PickupCallback() {
		CharacterController2D.GetCharacter().ForceDestination(mvPreviousRandalPosition, false, false, RandalPositionRestored);
	}
	
	public void RandalPositionRestored( bool cancelled ) {
		mvRandalBackAtPreviousPosition = true;
	}
	
	public void NedReady(tk2dAnimatedSprite sprite, int id) {
		StartCoroutine("WaitForRandal");
	}
	
	IEnumerator WaitForRandal() {
		// Polls each frame, so the callback waits for whichever branch finishes last.
		while( !mvRandalBackAtPreviousPosition ) {
			yield return null;	
		}
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
		
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL );
		
		
		// The standing zones hidden in TargetReached are replaced by the beer-holding ones.
		IZonesManager.SetZoneVisibility("Ned_SalonMattBirras_3", true);
		IZonesManager.SetZoneStatus("Ned_SalonMattBirras_3", true);
			
		IZonesManager.SetZoneVisibility("Ted_SalonMattBirras_3", true);
		IZonesManager.SetZoneStatus("Ted_SalonMattBirras_3", true);
			
		mNedBrindisAnimation.renderer.enabled = false;
		mTedBrindisAnimation.renderer.enabled = false;
		mvCallback();
	}
	
	public void FinalizarBucleBrindar( MessageInfo.MessageParameters parameters ) {
		// Without the variable set, this only calls the callback. Otherwise StopAllCoroutines
		// halts every coroutine on this component, including the dialogue loop and any pending
		// BrindisDelay or WaitForRandal, before speech and text are cleared.
		if(GameData.IsSetVariable(mNedTedBrindisVaribaleName)){
			StopAllCoroutines();
			
			NedBirras.CancelSpeak();
			TedBirras.CancelSpeak();
			
			TextUI.sInstance.SetStatus(false);
			
			if(mvAudioSource == null) {
				parameters.mCallback();	
				// Returning here keeps the callback from being called twice.
				return;
			}
			mvAudioSource.Stop();
			
			if( mvAudioSource.GetComponentInChildren<MouthControl>() != null ) {
				mvAudioSource.GetComponentInChildren<MouthControl>().Cancel();
			}
			
			mvAudioSource = null;
		}
		parameters.mCallback();	
	}
	
	public void IniciarBucleBrindis( MessageInfo.MessageParameters parameters ) {
		// The callback runs before the loop starts, so the caller does not wait for the dialogue.
		parameters.mCallback();	
		
		if(GameData.IsSetVariable(mNedTedBrindisVaribaleName)){
			StartCoroutine("BrindisDelay");	
		}
	}
	
	IEnumerator BrindisDelay() {
		// These casts throw InvalidCastException if the zones are not NPCs.
		NPC ned = (NPC)IZonesManager.GetIZonesManager().GetZone("Ned_SalonMattSentado3");
		NPC ted = (NPC)IZonesManager.GetIZonesManager().GetZone("Ted_SalonMattSentado3");
		
		// On the first run, the camera fades out for 0.9 s, all standing and beer zones are
		// swapped for the seated pair, the player turns, and the camera fades back in. Later runs
		// just enable the seated pair.
		if(!GameData.IsSetVariable("Brindis3Started")){
			
			GameData.SetVariable("Brindis3Started");
			
			SecondaryCamera.sInstance.FadeOut(0.9f);
			
			yield return new WaitForSeconds(0.9f);
			
			IZonesManager.SetZoneStatus("Ned_SalonMatt_3", false);
			IZonesManager.SetZoneVisibility("Ned_SalonMatt_3", false);
			
			IZonesManager.SetZoneStatus("Ted_SalonMatt_3", false);
			IZonesManager.SetZoneVisibility("Ted_SalonMatt_3", false);
			
			IZonesManager.SetZoneVisibility("Ned_SalonMattBirras_3", false);
			IZonesManager.SetZoneStatus("Ned_SalonMattBirras_3", false);
			
			IZonesManager.SetZoneVisibility("Ted_SalonMattBirras_3", false);
			IZonesManager.SetZoneStatus("Ted_SalonMattBirras_3", false);
			
			ned.SetStatus(true);
			ned.SetVisibility(true);
			
			ted.SetStatus(true);
			ted.SetVisibility(true);
			
			CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
			
			yield return null;
			
			SecondaryCamera.sInstance.FadeIn(0.9f);
			
			yield return new WaitForSeconds(0.9f);
			
		}else{
			ned.SetStatus(true);
			ned.SetVisibility(true);
			
			ted.SetStatus(true);
			ted.SetVisibility(true);
		}
		
		// Each seated NPC looks at the other's eyes; the loop starts after a 1 to 3 s pause.
		ned.FixedTarget(ted.GetEyeTransform(), true);
		ted.FixedTarget(ned.GetEyeTransform(), true);
		
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		
		
		StartCoroutine( "NedTedBrindisLoop" );
	}
	
	/// <summary>
	/// Static, so every instance shares this clip name.
	/// </summary>
	public static string mAnimBrindar = "ForensesBrindar";
	public void Brindar( MessageInfo.MessageParameters parameters ) {
		mvCallback = parameters.mCallback;
		
		SwitchBirras( true );
		
		mSentadosAnimaciones.Play( mAnimBrindar );
		// Both toast paths route frame events to BrindisSound, which also handles the drink clip's
		// trago event.
		mSentadosAnimaciones.animationEventDelegate = BrindisSound;
		mSentadosAnimaciones.animationCompleteDelegate = FinishBrindar;
	}
	
	public void BrindisSound(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo.Equals("brindar")){
			SoundReference.Play("brindis");
		}else{
			if(frame.eventInfo.Equals("trago")){
				SoundReference.Play("beber");
			}
		}
	}
	
	public void FinishBrindar(tk2dAnimatedSprite sprite, int id) {
		SwitchBirras( false );
		
		mvCallback();
	}
	
	public static string mAnimBeber = "ForensesBeber";
	public void BrindarYBeber( MessageInfo.MessageParameters parameters ) {
		mvCallback = parameters.mCallback;
		
		SwitchBirras( true );
		
		mSentadosAnimaciones.Play( mAnimBrindar );
		mSentadosAnimaciones.animationEventDelegate = BrindisSound;
		mSentadosAnimaciones.animationCompleteDelegate = BrindarBeberFirstCallback;
	}
	
	/// <summary>
	/// Chains the drink clip after the toast; the event delegate stays on BrindisSound across both
	/// clips.
	/// </summary>
	public  void BrindarBeberFirstCallback(tk2dAnimatedSprite sprite, int id) {
		mSentadosAnimaciones.Play( mAnimBeber );
		mSentadosAnimaciones.animationCompleteDelegate = FinishBeber;
	}
		
	public void FinishBeber(tk2dAnimatedSprite sprite, int id) {
		SwitchBirras( false );
		
		mvCallback();
	}
	
	public void IniciarConversacionBrindis ( MessageInfo.MessageParameters parameters ) {
		parameters.mCallback();
		// The callback runs before the event's actions execute.
		Persistence.GetEvent( BrindisEvent ).ExecuteActions( IEvent.EventMode.NORMAL );
	}
	
	/// <summary>
	/// true hides the seated NPC zones and shows the shared animation sprite; false restores them.
	/// </summary>
	protected void SwitchBirras( bool sprite ) {
		IZonesManager.SetZoneVisibility("Ned_SalonMattSentado3", !sprite);
		IZonesManager.SetZoneStatus("Ned_SalonMattSentado3", !sprite);
			
		IZonesManager.SetZoneVisibility("Ted_SalonMattSentado3", !sprite);
		IZonesManager.SetZoneStatus("Ted_SalonMattSentado3", !sprite);
		
		mSentadosAnimaciones.renderer.enabled = sprite;
	}

}
