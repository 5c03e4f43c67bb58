/*
 * Animates the ticket clerk's scripted scenes: a paper-throwing walk that can end glued, answering
 * the phone, reacting when the phone is knocked down, and a pick-up-and-fall scene. Each public
 * entry takes MessageParameters and usually stores its callback in the shared mvCallback. It then
 * swaps the mClerk object for this object's renderer and chains tk2d event and completion
 * delegates or coroutines until the clerk is restored and the callback runs. Progress lives in
 * GameData variables named by the string fields and in IZonesManager zone states. Three flags
 * record which phone scene is running, so OnLevelChangeStart can undo a half-applied one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class TaquilleraHablar : LevelChangeListener
{
	public const float m90Rad = 3.1415927f;
	public float mTargetPosition;
	public float mTarget2Position;
	public float mTargetGluePosition;
	public float mSpeedX = 1f;
	public float mSpeedY = 1f;
	public float mSpeedY2 = 1f;
	/// <summary>
	/// Frequency and amplitude of the vertical sine bob during the walk; with mF at 12, one bob
	/// lasts about 2π/12 ≈ 0.52 s.
	/// </summary>
	public float mF = 12f;
	public float mA = 1f;
	/// <summary>
	/// X offset applied while TaquilleraPapeles1b plays in Fall, then removed before
	/// TaquilleraPegada.
	/// </summary>
	public float mGlueRepositioning = -10f;
	public GameObject mClerk;
	public tk2dAnimatedSprite mSprite;
	public tk2dAnimatedSprite mPapersSprite;
	public string mPapersFullSpriteName = "enteros";
	public float mWaitForPapersFull = 1f;
	
	/// <summary>
	/// Bounds in seconds for Random.Range between replays of the idle clips.
	/// </summary>
	public float mMinRandom = 4f;
	public float mMaxRandom = 10f;
	
	
	public string mPegamentoString = "PapelesPegados";
	public string mBettyPuzzleSolved = "PuzzleBettyPegamento";
	/// <summary>
	/// Set during the MoveRight walk when the glue variable is not set. Also set from the phone
	/// falling in TelefonoCaerCallback until event 8 of the pick-up clip.
	/// </summary>
	public string mBettyGlueAllowedString = "PuzzlePegamentoEnabled";
	public string mLockThrowPapers = "NoPuedeTirarPapeles";
	public string mDespachoVisitado = "despacho_murray_visitado";
	public string mBettyMoving = "BettyIsMoving";
	
	public Renderer mBoli;

	public Transform mBettyTlf;
	public tk2dAnimatedSprite mTlfRing;
	public tk2dAnimatedSprite mTlfCable;
	public InteractiveZone mTlf;
	public InteractiveZone mTlfPegamento;
	public tk2dAnimatedSprite mBoliGameboyAnimation;
	
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Each flag is set by its scene's entry method, cleared by that scene's last handler, and read
	/// by OnLevelChangeStart.
	/// </summary>
	private bool mvCogerTlfStarted;
	private bool mvTirarTlfStarted;
	private bool mvCogerTlfCaerStarted;
	
	#region LevelChangeListener implementation
	/// <summary>
	/// If the level changes mid-scene, hides the gameboy zone. For the thrown-phone scene it also
	/// restores the handset zone and clears the three variables that scene sets, the same cleanup
	/// Startup does when it finds mBettyMoving set.
	/// </summary>
	public override void OnLevelChangeStart ()
	{
		if (mvCogerTlfStarted){
				IZonesManager.SetZoneVisibility("gameboy_betty",false);
		}else if (mvTirarTlfStarted){
			IZonesManager.SetZoneVisibility("gameboy_betty",false);
			IZonesManager.SetZoneStatus("auricular_telefono_metro",true);
			GameData.UnsetVariable(mBettyMoving);
			GameData.UnsetVariable(mBettyGlueAllowedString);
			GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
			
		}else if(mvCogerTlfCaerStarted){
		}
	}
	#endregion
	
	#region LevelChangeListener implementation
	public override void Awake ()
	{
		base.Awake();
		StartCoroutine("Startup");
	}
	
	private IEnumerator Startup()
	{
		yield return new WaitForSeconds(0.1f);
		
		// mBettyMoving still set at startup means the thrown-phone scene did not reach
		// BettyRecogerCallback, so its zone and variable changes are reverted.
		if (GameData.IsSetVariable(mBettyMoving))
		{
			IZonesManager.SetZoneVisibility("gameboy_betty",false);
			IZonesManager.SetZoneStatus("auricular_telefono_metro",true);
			
			GameData.UnsetVariable(mBettyMoving);
			GameData.UnsetVariable(mBettyGlueAllowedString);
			GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
		}
		
		// Only when the puzzle is solved and the office variable is unset does the clerk stay
		// swapped for the idle loop. Any other combination clears the four puzzle variables,
		// including the solved one.
		if (!GameData.IsSetVariable(mDespachoVisitado) && GameData.IsSetVariable(mBettyPuzzleSolved))
		{
			if (mClerk == null)
			{
				yield break;
			}
			Renderer[] renderers = mClerk.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = false;
			}
			this.renderer.enabled = true;
			// Never ends; it replays Patas after a random wait until the GameObject is deactivated
			// or destroyed.
			while(true)
			{
				mSprite.Play("Patas");
				yield return new WaitForSeconds(UnityEngine.Random.Range(mMinRandom,mMaxRandom));
			}
		}
		else
		{
			GameData.UnsetVariable(mLockThrowPapers);
			GameData.UnsetVariable(mBettyGlueAllowedString);
			GameData.UnsetVariable(mBettyPuzzleSolved);
			GameData.UnsetVariable(mPegamentoString);
			
		}
		yield break;
	}
	#endregion
	
	public void PlayTaquillera(MessageInfo.MessageParameters parameters)
	{
		// Once solved, the walk is skipped and the callback, if any, runs at once.
		if (GameData.IsSetVariable(mBettyPuzzleSolved))
		{
			
			if (parameters.mCallback!= null){
				parameters.mCallback();
			}
			return;
		}
		this.mvCallback = parameters.mCallback;
		StartCoroutine("MoveRight");
	}

	private IEnumerator MoveRight()
	{
		// Raised for the whole walk and cleared only at the normal end; the glued path leaves
		// through Fall without clearing it.
		GameData.SetVariable(mLockThrowPapers);
		yield return null;
		// Read one frame after the lock variable is set. If glue is already applied, the walk
		// stops at mTargetGluePosition; otherwise the glue-allowed variable is raised while the
		// walk runs.
		if (GameData.IsSetVariable(mPegamentoString))
		{
			this.mTargetPosition = this.mTargetGluePosition;
		}
		else
		{
			GameData.SetVariable(mBettyGlueAllowedString);
		}
		AudioSource source = null;
		Vector2 phraseValues = DialogAction.ShowPhrase(112608L, true, true, ref source, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseValues.y);
		
		this.mClerk.SetActive(false);
		this.renderer.enabled = true;
		this.mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.BoliCallback);
		this.mSprite.Play("TaquilleraPapeles0");
		while (this.mSprite.Playing)
		{
			yield return null;
		}
		float startTime = Time.time;
		float elapsedTime = 0f;
		Vector3 position = base.transform.position;
		float originalY = position.y;
		float originalX = position.x;
		float offsetY = 0f;
		// Mirror of the target about the start x: from x 2 with target 5, the return leg stops at
		// -1.
		float secondTarget = position.x - (this.mTargetPosition - position.x);
		while (this.mTargetPosition > position.x)
		{
			position.x += Time.deltaTime * this.mSpeedX;
			offsetY -= this.mSpeedY * Time.deltaTime;
			// Adding π to the sine makes it start at zero and dip first, while offsetY sinks by
			// mSpeedY per second. The phase comes from Time.time, not from the frame count.
			position.y = originalY + Mathf.Sin(elapsedTime * this.mF + Mathf.PI) * this.mA + offsetY;
			base.transform.position = position;
			yield return null;
			elapsedTime = Time.time - startTime;
		}
		// If the glue variable is set on arrival, control passes to Fall with the start x and this
		// coroutine ends, skipping the return leg and the restore steps below.
		if (GameData.IsSetVariable(mPegamentoString))
		{
			base.StartCoroutine("Fall", originalX);
			yield break;
		}
		GameData.UnsetVariable(mBettyGlueAllowedString);
		position.x = originalX;
		base.transform.position = position;
		this.mSprite.Play("TaquilleraPapeles1");
		yield return new WaitForSeconds(mWaitForPapersFull);
		mPapersSprite.SetSprite(this.mPapersFullSpriteName);
		while (this.mSprite.Playing)
		{
			yield return null;
		}
		elapsedTime = 0f;
		// Return leg moves left past the start to secondTarget while offsetY rises at mSpeedY2. y
		// follows the sine only while below originalY and is clamped to it, so once it reaches
		// originalY it stays there.
		while (secondTarget < position.x)
		{
			position.x -= Time.deltaTime * this.mSpeedX;
			offsetY += this.mSpeedY2 * Time.deltaTime;
			if (position.y < originalY)
			{
				position.y =  originalY + Mathf.Sin(elapsedTime * this.mF + Mathf.PI) * this.mA + offsetY;
			}
			if (position.y > originalY)
			{
				position.y = originalY;
			}
			this.transform.position = position;
			yield return null;
			elapsedTime = (Time.time - startTime);
		}
		// Snaps back to the start x before the last clip. Afterwards it restores y, shows mClerk,
		// hides this renderer and clears the event delegate before releasing the lock variable and
		// calling back.
		position.x = originalX;
		base.transform.position = position;
		this.mSprite.Play("TaquilleraPapeles2");
		while (this.mSprite.Playing)
		{
			yield return null;
		}
		position.y = originalY;
		this.transform.position = position;
		this.mClerk.SetActive(true);
		this.renderer.enabled = false;
		
		this.mSprite.animationEventDelegate = null;
		GameData.UnsetVariable(mLockThrowPapers);
		this.mvCallback();
		yield break;
	}

	public void BoliCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		
		// Shows the pen only on events whose eventInt is 0 and hides it on any other. Every event,
		// whatever its value, also enables and shows rotulador_seco_metro.
		this.mBoli.enabled = (frame.eventInt == 0);
		IZonesManager.SetZoneStatus("rotulador_seco_metro",true);
		IZonesManager.SetZoneVisibility("rotulador_seco_metro",true);
		
	}

	/// <summary>
	/// Glued ending: plays TaquilleraPapeles1b shifted by mGlueRepositioning, then TaquilleraPegada
	/// at the original x. It then sets the solved variable, frees input and calls back, and loops
	/// TaquilleraPiernas at random intervals from then on.
	/// </summary>
	private IEnumerator Fall(float originalX)
	{
		Vector3 position = this.transform.position;
		position.x = originalX + this.mGlueRepositioning;
		base.transform.position = position;
		this.mSprite.Play("TaquilleraPapeles1b");
		yield return new WaitForSeconds(mWaitForPapersFull);
		mPapersSprite.SetSprite(this.mPapersFullSpriteName);
		IZonesManager.SetZoneVisibility("pegamento_papeles",false);
		while (this.mSprite.Playing)
		{
			yield return null;
		}
		position.x -= this.mGlueRepositioning;
		base.transform.position = position;
		this.mSprite.Play("TaquilleraPegada");
		SoundReference.Play("TaquilleraPegada", null);
		// One frame passes after TaquilleraPegada starts before the solved variable, the lock
		// release and the callback.
		yield return null;
		GameData.SetVariable(mBettyPuzzleSolved);
		InputManager.FreeLock();
		this.mvCallback();
		while (this.mSprite.Playing)
		{
			yield return null;
		}
		yield return new WaitForSeconds(UnityEngine.Random.Range(mMinRandom,mMaxRandom));
		while(true)
		{
			this.mSprite.Play("TaquilleraPiernas");
			yield return new WaitForSeconds(UnityEngine.Random.Range(mMinRandom,mMaxRandom));
		}
	}
	
	/// <summary>
	/// Chain: this method starts the ring and CogerTelefonoCoroutine plays CogerTelefono after 0.9
	/// s. Its completion runs event 80127001, whose DialogoCallback plays the hang-up clips, and
	/// DejarTelefonoCallback restores the clerk and calls back.
	/// </summary>
	public void CogerTelefono(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvCogerTlfStarted = true;
		this.mClerk.SetActive(false);
		this.renderer.enabled = true;
		mTlfRing.Play("TelefonoVibra");
		SoundReference.Play("TelefonoBetty");
		StartCoroutine("CogerTelefonoCoroutine");
	}
	
	private IEnumerator CogerTelefonoCoroutine()
	{
		IZonesManager.SetZoneVisibility("gameboy_betty",true);
		yield return new WaitForSeconds(0.9f);
		this.mSprite.Play("CogerTelefono");
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CogerTelefonoCallback);
		mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CogerTelefonoEventCallback);
		yield break;
	}
	
	public void CogerTelefonoEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// eventInt 0 and 1 show and hide the held handset. 2 stops the ring and switches to the
		// cable clip, and 3 swaps the ring sprite back in with the hang-up sound.
		if (frame.eventInt == 0){
			this.mBettyTlf.gameObject.SetActive(true);
		}else if (frame.eventInt == 1){
			this.mBettyTlf.gameObject.SetActive(false);
		}else if (frame.eventInt == 2){
			mTlfRing.Stop();
			SoundReference.Stop("TelefonoBetty");
			SoundReference.Play("DESCOLGAR TELEFONO");
			mTlfRing.GetComponent<Renderer>().enabled = false;
			mTlfCable.GetComponent<Renderer>().enabled = true;
			mTlfCable.Play("TelefonoCable");
		}else if (frame.eventInt == 3){
			mTlfRing.GetComponent<Renderer>().enabled = true;
			mTlfCable.GetComponent<Renderer>().enabled = false;
			SoundReference.Play("COLGAR TELEFONO");
		}
		
	}
	
	public void CogerTelefonoCallback(tk2dAnimatedSprite sprite, int id)
	{
		
		Persistence.GetEvent(80127001).ExecuteActions(IEvent.EventMode.NORMAL,DialogoCallback, null);
		
		mSprite.animationCompleteDelegate = null;
	}
	
	public void ColgarTelefonoCallback(tk2dAnimatedSprite sprite, int id)
	{
		mSprite.animationCompleteDelegate = null;
	}
		
	public void DialogoCallback(bool cancelled)
	{
		InputManager.FreeLock();
		mSprite.Play("ColgarTelefono");
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DejarTelefonoCallback);
		mTlfCable.Play("TelefonoCableInv");
		
	}
	
	public void DejarTelefonoCallback(tk2dAnimatedSprite sprite, int id)
	{
		mSprite.animationCompleteDelegate = null;
		this.mClerk.SetActive(true);
		this.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("gameboy_betty",false);
		mvCogerTlfStarted = false;
		mvCallback();
	}
	
	/// <summary>
	/// Calls back at once, so the fall and pick-up run on their own afterwards. mBettyMoving stays
	/// set until BettyRecogerCallback, and Startup or OnLevelChangeStart revert it if that never
	/// runs.
	/// </summary>
	public void TirarTelefono(MessageInfo.MessageParameters parameters)
	{
		mvTirarTlfStarted = true;
		mTlfRing.Play("TelefonoCaer");
		SoundReference.Play("RANDAL TIRA TELEFONO");
		mTlfRing.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(TelefonoCaerCallback);
		GameData.SetVariable(mBettyMoving);
		IZonesManager.SetZoneVisibility("gameboy_betty",true);
		IZonesManager.SetZoneStatus("auricular_telefono_metro",false);
		mTlfCable.GetComponent<Renderer>().enabled = false;
		parameters.mCallback();
	}
	
	public void TelefonoCaerCallback(tk2dAnimatedSprite sprite, int id)
	{
		mTlfRing.GetComponent<Renderer>().enabled = false;
		mTlfRing.animationCompleteDelegate = null;
		this.mClerk.SetActive(false);
		this.renderer.enabled = true;
		mSprite.Play("RecogerTelefono");
		mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BettyRecogerEventCallback);
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BettyRecogerCallback);
		// Glue-allowed is raised as the pick-up clip starts; event 8 of that clip clears it again.
		GameData.SetVariable(mBettyGlueAllowedString);
	}
	
	public void BettyRecogerEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Numbered events are tested before labels. 0 puts the phone back and clears
		// telefonoBettyDemasiadoTarde; 8 clears glue-allowed and sets that same variable.
		if (frame.eventInt == 0){
			mTlfRing.GetComponent<Renderer>().enabled = true;
			mTlfRing.SetFrame(0);
			GameData.UnsetVariable("telefonoBettyDemasiadoTarde");
			mTlfCable.GetComponent<Renderer>().enabled = true;
			SoundReference.Play("COLGAR TELEFONO");
		}else if (frame.eventInt == 8){
			GameData.UnsetVariable(mBettyGlueAllowedString);
			GameData.SetVariable("telefonoBettyDemasiadoTarde");
		}else if (frame.eventInfo == "boligrafo"){
			SoundReference.Play("rebuscar", null);
			mBoliGameboyAnimation.gameObject.SetActive(true);
		}else if (frame.eventInfo == "boligrafo_back"){
			mBoliGameboyAnimation.gameObject.SetActive(false);
		}
		
	}
	
	public void BettyRecogerCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mClerk.SetActive(true);
		this.renderer.enabled = false;
		GameData.UnsetVariable(mBettyMoving);
		IZonesManager.SetZoneVisibility("gameboy_betty",false);
		IZonesManager.SetZoneStatus("auricular_telefono_metro",true);
		mvTirarTlfStarted = false;
	}
		
	/// <summary>
	/// Phone scene that ends with the puzzle solved. It sets HINT_1_2 and shows the gameboy zone up
	/// front, then plays CogerTelefonoYCaer after 0.9 s.
	/// </summary>
	public void CogerTelefonoYCaer(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		GameData.SetVariable("HINT_1_2");
		mvCogerTlfCaerStarted = true;
		this.mClerk.SetActive(false);
		this.renderer.enabled = true;
		mTlfRing.Play("TelefonoVibra");
		SoundReference.Play("TelefonoBetty");
		IZonesManager.SetZoneVisibility("gameboy_betty",true);
		StartCoroutine("CogerTelefonoYCaerCoroutine");
	}
	
	private IEnumerator CogerTelefonoYCaerCoroutine()
	{
		yield return new WaitForSeconds(0.9f);
		mSprite.Play("CogerTelefonoYCaer");
		mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CogerYCaerEventCallback);
		mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CogerYCaerCallback);
		yield break;
	}
	
	public void CogerYCaerEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Labels are tested before eventInt, so a frame with eventInt 0 takes the last branch only
		// when its label matches none of the three.
		if (frame.eventInfo == "boligrafo_aparece")
		{
			mBoliGameboyAnimation.gameObject.SetActive(true);
		}
		else if (frame.eventInfo == "boligrafo_animacion")
		{
			mBoliGameboyAnimation.Play();
			IZonesManager.SetZoneVisibility("gameboy_betty", false);
			IZonesManager.SetZoneVisibility("rotulador_betty", false);
			// BoligrafoCallback shows the two zones hidden here again once the pen clip ends, and
			// also enables rotulador_betty.
			mBoliGameboyAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BoligrafoCallback);
			SoundReference.Play("CosasCayendo", null);
			SoundReference.Play("GOLPE CONTRA EL SUELO");
		}
		else if (frame.eventInfo == "sound")
		{
			SoundReference.Play("TaquilleraPegada", null);
		}
		else if (frame.eventInt == 0)
		{
			mTlfRing.Stop();
			SoundReference.Stop("TelefonoBetty");
			mTlfRing.GetComponent<InteractiveZone>().SetVisibility(false);
			mTlfCable.GetComponent<InteractiveZone>().SetVisibility(false);
			mTlf.SetVisibility(false);
			mTlfPegamento.SetVisibility(false);
			// Turns off and hides every phone zone, so none of them stays usable after the fall.
			IZonesManager.GetIZonesManager().GetZone("telefono_metro").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("telefono_metro").SetVisibility(false);
			IZonesManager.GetIZonesManager().GetZone("auricular_telefono_metro").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("auricular_telefono_metro").SetVisibility(false);			
		}
	}

	public void BoligrafoCallback(tk2dAnimatedSprite sprite, int id)
	{
		mBoliGameboyAnimation.animationCompleteDelegate = null;
		mBoliGameboyAnimation.gameObject.SetActive(false);
		IZonesManager.SetZoneVisibility("gameboy_betty", true);
		IZonesManager.SetZoneVisibility("rotulador_betty", true);
		IZonesManager.SetZoneStatus("rotulador_betty", true);
	}
	
	/// <summary>
	/// Frees input, marks the puzzle solved and starts the endless Patas loop, the same idle that
	/// Startup resumes when the level loads in the solved state.
	/// </summary>
	public void CogerYCaerCallback(tk2dAnimatedSprite sprite, int id)
	{
		InputManager.FreeLock();
		GameData.SetVariable(mBettyPuzzleSolved);
		mSprite.animationCompleteDelegate = null;
		mSprite.animationEventDelegate = null;
		StartCoroutine("PiernasCoroutine");
		mvCogerTlfCaerStarted = false;
		mvCallback();
	}
	
	private IEnumerator PiernasCoroutine()
	{
		while(true)
		{
			mSprite.Play("Patas");
			yield return new WaitForSeconds(UnityEngine.Random.Range(mMinRandom,mMaxRandom));
		}
	}
}
