/*
 * Plays a scripted chimney puzzle in which the player character is swapped for a puppet sprite
 * that lowers a statue wing and turns the fireplace log to expose a rotating base and a dagger.
 * Animation frame events drive the wing, log and gum sprites and their sounds, and completion
 * delegates move the puzzle along. Once the log has turned, this object receives cursor events.
 * Dropping the ceremonial dagger on the base solves the puzzle, while any other drop or most
 * clicks play the reverse animations and a failure line. Both paths restore the character and
 * invoke the callback stored by StartWing.
 */
using System.Collections;
using UnityEngine;

public class MortimersRoom7 : CursorEventListener
{
	/// <summary>
	/// Once this flag is set, the first-time dagger line is skipped on later attempts.
	/// </summary>
	public static string kChimneyVariable = "Mortimer7ChimneyPuzzleExecuted";
	/// <summary>
	/// Set while the turned log waits for input, and cleared on both the solved and the failed
	/// path.
	/// </summary>
	public static string kChimneyActive = "Mortimer7ChimneyPuzzleActive";

	public tk2dAnimatedSprite mRandalSprite;
	public tk2dAnimatedSprite mWingSprite;
	public tk2dAnimatedSprite mLogSprite;
	public tk2dAnimatedSprite mGum;
	public  tk2dAnimatedSprite mDaggerSprite;
	
	/// <summary>
	/// Stored by StartWing and invoked by FailPhraseSaid or RandalPuzzleSolved to hand control
	/// back.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	// LOG FORWARD
	private bool mvIsFirst;

	// LOG BACKWARD
	private int mvBackwardAnimationsFinished;
	
	public void StartWing(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Reset so LogBackwardFinish counts this attempt's two completions from zero.
		mvBackwardAnimationsFinished = 0;

		// Swaps in the puppet sprite; LogBackwardFinish or RandalPuzzleSolved switches back.
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mRandalSprite.renderer.enabled = true;

		mRandalSprite.Play("RandalMueveAla");
		mRandalSprite.animationCompleteDelegate = RandalBajaAla;
		mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;

		IZonesManager.SetZoneVisibility("madero_7", false);
		IZonesManager.SetZoneStatus("madero_7", false);
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", true);
	}

	/// <summary>
	/// Clears the delegate so that the end of RandalMueveAla triggers nothing further. The forward
	/// path continues from the log clip's completion instead.
	/// </summary>
	public void RandalBajaAla (tk2dAnimatedSprite sprite, int id)
	{
		mRandalSprite.animationCompleteDelegate = null;
	}

	/// <summary>
	/// Shared frame-event handler for every Randal clip, dispatching on the event string.
	/// "girarIda" starts the forward log turn, "girarVuelta" the reverse turn with the wing raised
	/// and the dagger zone hidden, and "chicle" the gum throw. Unknown strings do nothing.
	/// </summary>
	public void RandalBajaAlaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "bajaAla") {
			mWingSprite.animationEventDelegate = WingEvents;
			mWingSprite.Play ("AlaBajar");

		} else if (frame.eventInfo == "girarIda") {

			mLogSprite.renderer.enabled = true;
			mLogSprite.animationEventDelegate = LogEvents;
			mLogSprite.animationCompleteDelegate = LogForwardFinish;
			mLogSprite.Play("ChimeneaGirarIda");
			IZonesManager.SetZoneStatus("EmptyChimney_7", true);
			IZonesManager.SetZoneVisibility("EmptyChimney_7", true);

		} else if (frame.eventInfo == "girarVuelta") {

			mLogSprite.renderer.enabled = true;
			mLogSprite.animationEventDelegate = LogEvents;
			// Both this log clip and the RandalSueltaAla clip report to LogBackwardFinish, which
			// waits for the two of them.
			mLogSprite.animationCompleteDelegate = LogBackwardFinish;

			mLogSprite.Play("ChimeneaGirarVuelta");
			mWingSprite.animationEventDelegate = WingEvents;
			mWingSprite.Play("AlaSubir");

			IZonesManager.SetZoneVisibility("DagaCeremonial_7", false);
			IZonesManager.SetZoneStatus("DagaCeremonial_7", false);

		} else if (frame.eventInfo == "chicle") {

			SoundReference.Play("RandalEscupe");
			mGum.renderer.enabled = true;
			mGum.animationEventDelegate = GumEvents;
			mGum.Play();

		} else if (frame.eventInfo == "comeChicle") {
			SoundReference.Play("RandalComeChicle");

		} else if (frame.eventInfo == "masticarChicle") {
			SoundReference.Play("RandalMascarChicle");
		
		} else if (frame.eventInfo == "finMasticar") {
			SoundReference.Stop("RandalMascarChicle");
		}
	}

	public void WingEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "alaBajar")
			SoundReference.Play("AlaBaja");
		else if (frame.eventInfo == "alaSubir")
			SoundReference.Play("AlaSube");
	}

	public void GumEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "chicleImpacto") {
			SoundReference.Play ("ChicleSePega");
		}
	}

	public void LogEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "girar") {
			SoundReference.Play("MecanismoChimeneaGirar");
		}
		else if (frame.eventInfo == "giroCompletado") {
			SoundReference.Play ("MecanismoChimeneaFin");
		}
	}
	
	/// <summary>
	/// Runs when the forward log clip ends. It shows the base and dagger zones, registers this
	/// object as the cursor listener and pushes the input lock, either at once on repeat attempts
	/// or after the first-time line.
	/// </summary>
	public void LogForwardFinish(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", true);
		IZonesManager.SetZoneVisibility("madero_7", false);
		IZonesManager.SetZoneStatus("madero_7", false);
		
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);
	
		mvIsFirst = false;
		Cursor.SetCursorEventListener(this);
		GameData.SetVariable(kChimneyActive);

		// Si ya se ha ejecutado antes no dice el diálogo.
		if (GameData.IsSetVariable(kChimneyVariable))
		{
			DaggerPhraseEnd();
		}
		else
		{
			mvIsFirst = true;
			GameData.SetVariable(kChimneyVariable);
			AudioSource source = null;
			DialogAction.ShowPhrase((long)TextConstants.MORTIMER7_PHRASE_1, true, true, ref source, DaggerPhraseEnd, true, true);
		}
	}
	
	/// <summary>
	/// Pushes the lock that NotifyEvent or NotifyDropEvent pops when the player acts.
	/// </summary>
	public void DaggerPhraseEnd()
	{
		InputManager.Push(InputManager.LOCK_IZONE_STATIC_CONV);
	}

	/// <summary>
	/// Called once by the log's reverse clip and once by RandalSueltaAla's completion, and only the
	/// second call proceeds. For example, if the log ends first the count becomes 1 and the call
	/// returns; the Randal end then makes it 2 and the teardown runs.
	/// </summary>
	public void LogBackwardFinish(tk2dAnimatedSprite sprite, int id)
	{
		mvBackwardAnimationsFinished++;

		if (mvBackwardAnimationsFinished < 2)
			return;

		GameData.UnsetVariable(kChimneyActive);
		mvBackwardAnimationsFinished = 0;
		// Cleared so that later Randal clips do not re-enter these handlers.
		mRandalSprite.animationCompleteDelegate = null;
		mRandalSprite.animationEventDelegate = null;

		CharacterController2D.GetCharacter().SetVisiblity(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		mRandalSprite.renderer.enabled = false;
		StartCoroutine("WaitForLog");
	}
	
	/// <summary>
	/// Waits half a second, sets the character to face back-left, yields one frame, then starts the
	/// talk. RandalReadyToTalkFail runs once the character is ready to speak.
	/// </summary>
	IEnumerator WaitForLog()
	{
		yield return new WaitForSeconds(0.5f);

		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, true);
		yield return null;

		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL, null,  RandalReadyToTalkFail);
	}
	
	public void RandalReadyToTalkFail()
	{
		AudioSource source = null;
		DialogAction.ShowPhrase((long)TextConstants.MORTIMER7_PHRASE_6, true, true, ref source, FailPhraseSaid, true, true);
	}
	
	/// <summary>
	/// Puts the fireplace back as it was: the log sprite is hidden, the empty chimney, base and
	/// dagger zones are turned off, the wooden log zone returns and the cursor listener is removed.
	/// Control then goes back to the caller.
	/// </summary>
	public void FailPhraseSaid()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		Cursor.RemoveCursorEventListener();
		
		mLogSprite.renderer.enabled = false;
		IZonesManager.SetZoneStatus("EmptyChimney_7", false);
		IZonesManager.SetZoneVisibility("EmptyChimney_7", false);
		
		IZonesManager.SetZoneVisibility("madero_7", true);
		IZonesManager.SetZoneStatus("madero_7", true);

		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", false);
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", false);
		
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", false);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", false);
		
		mvCallback();
	}
	
	/// <summary>
	/// A click on any zone whose mID is not "aladeestatua" pops the lock and starts the reverse
	/// path, which ends in failure. A click on that zone leaves the lock and the puzzle as they
	/// are.
	/// </summary>
	public override bool NotifyEvent(InteractiveZone zone, IEvent.EventMode mode)
	{
		base.NotifyEvent(zone, mode);
		
		if (zone.mID != "aladeestatua")
		{
			InputManager.Pop();
			mRandalSprite.Play("RandalSueltaAla");
			mRandalSprite.animationCompleteDelegate = LogBackwardFinish;
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		return true;
	}
	
	/// <summary>
	/// Every drop pops the lock. Only the ceremonial dagger dropped on BaseGiratoriaChimenea_7
	/// solves the puzzle; any other object or zone takes the same reverse path as a click.
	/// </summary>
	public override bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject)
	{
		base.NotifyDropEvent(zone, inventoryObject);
		InputManager.Pop();
		
		if (zone.mID != "BaseGiratoriaChimenea_7" || inventoryObject.mID != (int)InventoryData.eInventory.DAGA_CEREMONIAL)
		{
			mRandalSprite.Play("RandalSueltaAla");
			mRandalSprite.animationCompleteDelegate = LogBackwardFinish;
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		else
		{
			Inventory.GetInstance().DropObject((int)InventoryData.eInventory.DAGA_CEREMONIAL);
		
			mRandalSprite.Play("RandalChicle");
			mRandalSprite.animationCompleteDelegate = RandalPuzzleSolved;
			// Reuses the Randal event handler so that the "chicle" frame throws the gum during
			// this clip.
			mRandalSprite.animationEventDelegate = RandalBajaAlaEvents;
		}
		return true;
	}
	
	/// <summary>
	/// Ends the solved path. It records completion, restores the character, hides the three sprites
	/// and drops the cursor listener. It also keeps the dagger zone shown, disables the base, and
	/// swaps the raised wing zone for the lowered one plus the gum zone.
	/// </summary>
	public void RandalPuzzleSolved(tk2dAnimatedSprite sprite, int id)
	{
		GameData.UnsetVariable(kChimneyActive);

		GameData.SetVariable("PuzleChimeneaDagaCompletado_7");
		CharacterController2D.GetCharacter().SetVisiblity(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		
		mRandalSprite.renderer.enabled = false;
		mGum.renderer.enabled = false;
		mLogSprite.renderer.enabled = false;
		
		Cursor.RemoveCursorEventListener();
		
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("BaseGiratoriaChimenea_7", false);
		IZonesManager.SetZoneVisibility("BaseGiratoriaChimenea_7", false);

		IZonesManager.SetZoneStatus("ChimneyGum_7", true);
		IZonesManager.SetZoneVisibility("ChimneyGum_7", true);
		IZonesManager.SetZoneStatus("aladeestatua_7", false);
		IZonesManager.SetZoneVisibility("aladeestatua_7", false);
		IZonesManager.SetZoneStatus("aladeestatuaAbajo_7", true);
		IZonesManager.SetZoneVisibility("aladeestatuaAbajo_7", true);
		
		mvCallback();
	}
	
	public void GumSuccess()
	{
		IZonesManager.SetZoneVisibility("DagaCeremonial_7", true);
		IZonesManager.SetZoneStatus("DagaCeremonial_7", true);
	}
}
