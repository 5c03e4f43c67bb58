/*
 * Drives a multi-stage alley puzzle whose progress is saved as an integer under kVariableName.
 * Each DropBall call reads that stage, runs one scripted event and advances it. Later stages play
 * a batting clip on mNedBatear while mRandal throws. After a hit, the phrase list chosen by
 * mvChocarConversation plays, then the mForenses loop opens a timed window flagged by
 * kTaserEnabled. UseTaser inside that window leads to the electrocution clip, a closing phrase and
 * a level change; otherwise the loop ends and the scene is restored. Caller callbacks are kept in
 * fields because every step finishes in a later animation, event or coroutine callback.
 */
using UnityEngine;
using System.Collections;

public class BaseballPuzzle : MonoBehaviour
{
	public tk2dAnimatedSprite	mNedBatear;
	public tk2dAnimatedSprite	mTed;
	public tk2dAnimatedSprite	mRandal;
	public tk2dAnimatedSprite	mForenses;
	public tk2dAnimatedSprite	mTaserFrame;
	
	private MultiplexedAnimation.Callback	mvPickupCallback = null;
	/// <summary>
	/// Callback handed in by DropBall; each stage invokes it once to return control, sometimes
	/// before the batting clip starts.
	/// </summary>
	private MultiplexedAnimation.Callback	mvCallback = null;
	public MultiplexedAnimation.Callback	mvAnimCallback = null;
	public MultiplexedAnimation.Callback	mvTaserCallback = null;
	
	public NPC								mTedNPC;
	public NPC								mNedNPC;
	
	public int[]				mTaserConv0;
	public int[]				mTaserConv1;
	public int[]				mTaserConv2;
		
	/// <summary>
	/// Set when stage 3 is reached without the taser; Batear then picks the taser batting clip and
	/// clears it, and TaserPositionReached and TaserEnd read it to pick the voluntary hand-over
	/// path.
	/// </summary>
	private bool				mvTaserEntregarUltimo = false;
	/// <summary>
	/// True only after ChocarBucleWait has run out; UseTaser then just returns control.
	/// </summary>
	private bool				mvBucleFinalizado = false;
	/// <summary>
	/// Selects the phrase list in ForensicsPhrase: 1 gives mTaserConv1, 2 gives mTaserConv2, any
	/// other value keeps mTaserConv0.
	/// </summary>
	private int					mvChocarConversation = 0;
	/// <summary>
	/// Index into the chosen phrase list; Batear resets it and ForensicsPhrase advances it.
	/// </summary>
	private int					mvCurrentPhrase = 0;
	
	public static string		kVariableName = "BaseballPuzzleState";
	public static int			kTaserId = 498;
	public static string		kTaserEnabled = "TaserEnabled";
	
	public Vector3				mTaserPickupPosition = Vector3.zero;
	public Vector3				mThrowPosition = Vector3.zero;
	/// <summary>
	/// Seconds the loop clip keeps the taser window open before the closing clip plays.
	/// </summary>
	public float				mWaitTimeForTaser = 6.0f;
	
	public Vector3				mRandalTaserPosition = new Vector3(22.6f, -277.1f, 0.0f);
	
	//
	// Launched from event to DropBall
	//
	public void DropBall(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// A missing key counts as stage 0; an existing key is read with -1 as the fallback, which
		// matches no case, so no event runs and mvCallback is not called.
		int		varValue = 0;
		
		if(SaveGameManager.ContainsKey(kVariableName))
		{
			varValue = SaveGameManager.GetInt(kVariableName, -1);
		}
		
		// Stage trace: 0 goes to 1 and 1 goes to 2, each playing one phrase event; 2 plays the
		// choice event and Callback2 then stores 3 or 4; 3 goes to 4 through Option3; 4 goes to 5;
		// 5 is never advanced, so later calls replay the stage-5 event.
		switch(varValue)
		{
			case 0: // Speech phrase 1
				SaveGameManager.SetInt(kVariableName, 1);
				Persistence.GetEvent(706651).ExecuteActions(IEvent.EventMode.NORMAL, Callback0);
				break;
			case 1: // Speech phrase 2
				SaveGameManager.SetInt(kVariableName, 2);
				Persistence.GetEvent(80165201).ExecuteActions(IEvent.EventMode.NORMAL, Callback1);
				break;
			case 2: // 3 Options
				Persistence.GetEvent(706653).ExecuteActions(IEvent.EventMode.NORMAL, Callback2);	
				break;
			case 3: // Taser conversation
				Option3();
				break;
			case 4: // Trigger event
				SaveGameManager.SetInt(kVariableName, 5);
				Persistence.GetEvent(706657).ExecuteActions(IEvent.EventMode.NORMAL, Callback4);
				break;
			case 5: // Ted ball drop
				Persistence.GetEvent(706658).ExecuteActions(IEvent.EventMode.NORMAL, Callback5);
				break;
		}
	}
	
	/// <summary>
	/// Stages 0 and 1 only return control to the caller of DropBall.
	/// </summary>
	public void Callback0(bool cancelled)
	{
		mvCallback();	
	}
	
	public void Callback1(bool cancelled)
	{
		mvCallback();	
	}
	
	/// <summary>
	/// Holding the taser skips stage 3: the stage becomes 4 and a hit plays with phrase list 0.
	/// Without it, the stage becomes 3 and a miss plays; when the miss completes, Callback2_2 runs
	/// one more event before control returns.
	/// </summary>
	public void Callback2(bool cancelled)
	{
		if(Inventory.GetInstance().GotObject(kTaserId))
		{
			SaveGameManager.SetInt(kVariableName, 4);
			string[]	parameters = new string[1];
			parameters[0] = "0";
			mvCallback();
			// Control was already returned on the line above, so Callback2_1 has nothing left to
			// do.
			Batear (new MessageInfo.MessageParameters(parameters, Callback2_1));
		}
		else
		{
			SaveGameManager.SetInt(kVariableName, 3);
			BatearFallo(new MessageInfo.MessageParameters(new string[0], Callback2_2));
		}
	}
		
	public void Callback2_1()
	{
	}
	
	public void Callback2_2()
	{
		Persistence.GetEvent(80165501).ExecuteActions(IEvent.EventMode.NORMAL, Callback2_2_1);
	}
	
	public void Callback2_2_1(bool cancelled)
	{
		mvCallback();
	}
	
	/// <summary>
	/// Same taser check as Callback2. Without the taser, the flag is set before the event, so the
	/// player is walked to mThrowPosition and the hit that follows uses the taser clip.
	/// </summary>
	public void Option3()
	{
		if(Inventory.GetInstance().GotObject(kTaserId))
		{
			mvCallback();
			SaveGameManager.SetInt(kVariableName, 4);
			string[]	parameters = new string[1];
			parameters[0] = "0";		
			Batear (new MessageInfo.MessageParameters(parameters, Callback3_1));	
		}
		else
		{
			mvTaserEntregarUltimo = true;
			SaveGameManager.SetInt(kVariableName, 4);
			Persistence.GetEvent(706656).ExecuteActions(IEvent.EventMode.NORMAL, Callback3_2);
		}
	}

	public void Callback3_1()
	{
	}
	
	public void Callback3_2(bool cancelled)
	{
		CharacterController2D.GetCharacter().ForceDestination(mThrowPosition, false, false, ThrowPositionReached);
	}
	
	public void ThrowPositionReached(bool cancelled)
	{
		StartCoroutine("ThrowPositionReachedCoroutine");
	}
	
	/// <summary>
	/// Turns the player, waits half a second, then returns control and starts a hit with phrase
	/// list 0.
	/// </summary>
	IEnumerator ThrowPositionReachedCoroutine()
	{
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
	
		yield return new WaitForSeconds(0.5f);
	
		string[]	parameters = new string[1];
		parameters[0] = "0";
		mvCallback();
		Batear (new MessageInfo.MessageParameters(parameters, Callback3_2_1));
	}
	
	public void Callback3_2_1()
	{
	}
	
	/// <summary>
	/// The stage-4 and stage-5 events end in a hit with phrase list 1 or 2 respectively.
	/// </summary>
	public void Callback4(bool cancelled)
	{
		mvCallback();
		
		string[]	parameters = new string[1];
		parameters[0] = "1";		
		Batear (new MessageInfo.MessageParameters(parameters, Callback3_1));
	}
	
	public void Callback5(bool cancelled)
	{
		mvCallback();		
		string[]	parameters = new string[1];
		parameters[0] = "2";		
		Batear (new MessageInfo.MessageParameters(parameters, Callback3_1));
	}
	
	/// <summary>
	/// Locks action input, which FinishForensicsPhrase releases, and parses the first parameter as
	/// the phrase-list index. No parameters means 0, and non-numeric text makes int.Parse throw.
	/// The hit clip's completion runs BatearAciertoComplete.
	/// </summary>
	public void Batear(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push(InputManager.LOCK_ACTION);

		mvCurrentPhrase = 0;
		mvChocarConversation = 0;
		if(parameters.mParameters != null && parameters.mParameters.Length > 0)
		{
			mvChocarConversation = int.Parse(parameters.mParameters[0]);	
		}
		
		mvAnimCallback = parameters.mCallback;
		
		mNedBatear.animationEventDelegate = BatearEvent;
		mNedBatear.animationCompleteDelegate = BatearAciertoComplete;

		// The flag is consumed here, so only the next hit uses the taser clip.
		if(!mvTaserEntregarUltimo)
		{
			mNedBatear.Play("ForensesBatearAcierto");	
		}
		else
		{
			mvTaserEntregarUltimo = false;
			mNedBatear.Play("ForensesTaserBatearAcierto");
		}
		
		mNedBatear.renderer.enabled = true;
		
		SetNedNPCStatus(false);
	}
	
	/// <summary>
	/// When true, re-enables Ned's zones and shows the taser zones and mTaserFrame only while the
	/// inventory lacks the taser; with the taser it hides the zones and leaves mTaserFrame as it
	/// is. When false, it hides all of them.
	/// </summary>
	void SetNedNPCStatus(bool status)
	{
		if(status)
		{
			if(!Inventory.GetInstance().GotObject(kTaserId))
			{
				mTaserFrame.renderer.enabled = true;
				IZonesManager.SetZoneVisibility("taser_callejon_5", true);
				IZonesManager.SetZoneStatus("taser_callejon_5", true);
				IZonesManager.SetZoneVisibility("NedSpriteTaser_5", true);
				IZonesManager.SetZoneStatus("NedSpriteTaser_5", true);
			}
			else
			{
				IZonesManager.SetZoneVisibility("taser_callejon_5", false);
				IZonesManager.SetZoneStatus("taser_callejon_5", false);
				IZonesManager.SetZoneVisibility("NedSpriteTaser_5", false);
				IZonesManager.SetZoneStatus("NedSpriteTaser_5", false);
			}
		}
		else
		{
			mTaserFrame.renderer.enabled = status;
			IZonesManager.SetZoneVisibility("taser_callejon_5", status);
			IZonesManager.SetZoneStatus("taser_callejon_5", status);
			IZonesManager.SetZoneVisibility("NedSpriteTaser_5", status);
			IZonesManager.SetZoneStatus("NedSpriteTaser_5", status);
		}
		
		IZonesManager.SetZoneVisibility("Ned_5callejon", status);
		IZonesManager.SetZoneStatus("Ned_5callejon", status);
	}
	
	/// <summary>
	/// Hides the thrower, shows the player again and returns control through mvAnimCallback, then
	/// enables the fake Ned zone while the phrases play.
	/// </summary>
	public void BatearAciertoComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandal.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);

		mvAnimCallback();
		
		IZonesManager.SetZoneVisibility("Ned_5CallejonFake", true);
		IZonesManager.SetZoneStatus("Ned_5CallejonFake", true);
		StartCoroutine("ForensicsPhrase");
	}
	
	/// <summary>
	/// Shows each phrase id in turn and waits phraseInfo.y seconds, as returned by ShowPhrase,
	/// before the next; three phrases lasting 2, 3 and 1.5 s take 6.5 s in all. An empty list goes
	/// straight to finishing.
	/// </summary>
	IEnumerator ForensicsPhrase()
	{
		int[]					ids = mTaserConv0;
		AudioSource				audioSource = null;
		Vector2					phraseInfo = Vector2.zero;
	
		if(mvChocarConversation == 1)
			ids = mTaserConv1;
		else if(mvChocarConversation == 2)
			ids = mTaserConv2;
		
		GameData.SetVariable("Chocando");
	
		// Second input push, matched by the first Pop in FinishForensicsPhrase.
		InputManager.Push(10000);
	
		while(mvCurrentPhrase < ids.Length)
		{
			phraseInfo	= DialogAction.ShowPhrase(ids[mvCurrentPhrase], true, true,
												  ref audioSource, null, false, false, false, true);
		
			yield return new WaitForSeconds(phraseInfo.y);
		
			mvCurrentPhrase++;
		}
		
		// An open inventory is closed first, and finishing waits for its close callback.
		if(Inventory.IsOpen())
		{
			Inventory.CloseInventory(FinishForensicsPhrase);
		}
		else
		{
			FinishForensicsPhrase();
		}
	}

	/// <summary>
	/// Pops the two input entries pushed by Batear and ForensicsPhrase, hides the batting sprite
	/// and starts ChocarManos with no callback.
	/// </summary>
	public void FinishForensicsPhrase()
	{
		InputManager.Pop();

		mNedBatear.renderer.enabled = false;	
		IZonesManager.SetZoneVisibility("Ned_5CallejonFake", false);
		IZonesManager.SetZoneStatus("Ned_5CallejonFake", false);

		InputManager.Pop();
		ChocarManos(new MessageInfo.MessageParameters(new string[0], null));	
	}
	
	/// <summary>
	/// A miss takes no input lock; its completion handler, BatearFalloComplete, restores Ned's
	/// zones and returns control.
	/// </summary>
	public void BatearFallo(MessageInfo.MessageParameters parameters)
	{
		mvAnimCallback = parameters.mCallback;
		
		mNedBatear.animationEventDelegate = BatearEvent;
		mNedBatear.animationCompleteDelegate = BatearFalloComplete;
		

		mNedBatear.Play("ForensesBatearFallo");

		mNedBatear.renderer.enabled = true;
		
		SetNedNPCStatus(false);
	}

	/// <summary>
	/// Shared by mNedBatear and, after "randalLanza", by mRandal. That frame hides the player and
	/// starts the throw; hooking mRandal lets its "lanza" frame play the throw sound, and the hook
	/// is then removed so the sound plays once.
	/// </summary>
	public void BatearEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "randalLanza")
		{
			CharacterController2D.GetCharacter().SetVisiblity(false);
			mRandal.Play();
			mRandal.renderer.enabled = true;
			mRandal.animationEventDelegate = BatearEvent;
		}
		else if(frame.eventInfo == "lanza")
		{
			SoundReference.Play("Lanzar bola");
			mRandal.animationEventDelegate = null;
		}
		else if(frame.eventInfo == "bateaAcierto")
		{
			SoundReference.Play("Batear");
			SoundReference.Play("Batear acierto");
		}
		else if(frame.eventInfo == "bateaFallo")
		{
			SoundReference.Play("Batear");
			SoundReference.Play("Batear fallo");
		}
	}

	public void BatearFalloComplete(tk2dAnimatedSprite sprite, int id)
	{
		SetNedNPCStatus(true);
		
		mNedBatear.renderer.enabled = false;
		mRandal.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);

		mvAnimCallback();
	}
	
	/// <summary>
	/// Switches the puppet off and walks to mTaserPickupPosition, where TaserPositionReached plays
	/// the hand-over. Its "entregarTaser" frame triggers the pickup, and PickupCallback switches
	/// the puppet back and adds the taser.
	/// </summary>
	public void DarTaser(MessageInfo.MessageParameters parameters)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().ForceDestination(mTaserPickupPosition, false, false, TaserPositionReached);
		mvTaserCallback = parameters.mCallback;
	}

	public void TaserPositionReached(bool cancelled)
	{
		SetNedNPCStatus(false);
		
		mNedBatear.animationEventDelegate = TaserEvent;
		mNedBatear.animationCompleteDelegate = TaserEnd;
		
		if(mvTaserEntregarUltimo)
		{
			mNedBatear.Play("ForensesTaserEntregarVoluntariamente");
		}
		else
		{
			mNedBatear.Play("ForensesTaserEntregar");
		}
		
		mNedBatear.renderer.enabled = true;
	}
	
	public void TaserEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "entregarTaser")
		{
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, PickupCallback, PickupSoundCallback);
		}
	}
	
	/// <summary>
	/// After a voluntary hand-over the batting sprite stays visible and Ned's zones stay off. Both
	/// delegates are cleared so later clips on mNedBatear skip these handlers.
	/// </summary>
	public void TaserEnd(tk2dAnimatedSprite sprite, int id)
	{
		if(!mvTaserEntregarUltimo)
		{
			SetNedNPCStatus(true);
			mNedBatear.renderer.enabled = false;
		}
		mNedBatear.animationEventDelegate = null;
		mNedBatear.animationCompleteDelegate = null;
		
		mvTaserCallback();
	}
	
	public void PickupCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		Inventory.GetInstance().CarryObject(kTaserId);
	}
	
	public void PickupSoundCallback()
	{
		SoundReference.Play("Coger");
	}
	
	/// <summary>
	/// Shows mForenses and plays the intro clip, and ChocarBucle runs when it completes. The
	/// callback is optional because FinishForensicsPhrase passes null.
	/// </summary>
	public void ChocarManos(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneVisibility("Ted_5callejon", false);
		SetNedNPCStatus(false);
		mNedNPC.SetStatus(true);
		mTedNPC.SetStatus(true);
		mForenses.renderer.enabled = true;
		
		mForenses.Play("ForensesElectrocutarV2Inicio");
		
		mForenses.animationEventDelegate = ChocarEvent;
		mForenses.animationCompleteDelegate = ChocarBucle;
		
		if(parameters.mCallback != null)
		{
			parameters.mCallback();
		}
	}
	
	public void ChocarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "chocarManos")
		{
			SoundReference.Play("Chocar5");
		}
	}

	/// <summary>
	/// Opens the taser window: kTaserEnabled stays set while the loop clip plays for
	/// mWaitTimeForTaser seconds. Clearing the completion delegate keeps ChocarBucle from running
	/// again when the loop clip completes.
	/// </summary>
	public void ChocarBucle(tk2dAnimatedSprite sprite, int id)
	{
		GameData.SetVariable(kTaserEnabled);
	
		mForenses.Play("ForensesElectrocutarV2Bucle");
		mForenses.animationCompleteDelegate = null;
		
		mvBucleFinalizado = false;
		
		StartCoroutine("ChocarBucleWait");
	}

	/// <summary>
	/// When the wait runs out without UseTaser, the flag is cleared, mvBucleFinalizado is set, and
	/// the closing clip leads to Chocarcomplete, which restores the Ted and Ned zones and clears
	/// "Chocando".
	/// </summary>
	IEnumerator ChocarBucleWait()
	{
		yield return new WaitForSeconds(mWaitTimeForTaser);
		
		GameData.UnsetVariable(kTaserEnabled);
		mvBucleFinalizado = true;
		
		mForenses.animationCompleteDelegate = Chocarcomplete;
		mForenses.Play("ForensesElectrocutarV2Agacharse");
	}
	
	public void Chocarcomplete(tk2dAnimatedSprite sprite, int id)
	{
		mForenses.renderer.enabled = false;	
		IZonesManager.SetZoneVisibility("Ted_5callejon", true);
		IZonesManager.SetZoneStatus("Ted_5callejon", true);
		SetNedNPCStatus(true);
		
		GameData.UnsetVariable("Chocando");
	}
	
	/// <summary>
	/// Inside the window it stops the timer so the closing clip never plays, sets "ForensesKO_5"
	/// and walks the player to mRandalTaserPosition, where RandalAtTaserPosition starts the
	/// electrocution.
	/// </summary>
	public void UseTaser(MessageInfo.MessageParameters parameters)
	{
		if(mvBucleFinalizado)
		{
			parameters.mCallback();
		}
		else
		{
			GameData.UnsetVariable(kTaserEnabled);
			StopCoroutine("ChocarBucleWait");
			
			parameters.mCallback();
		
			GameData.SetVariable("ForensesKO_5");
		
			CharacterController2D.GetCharacter().ForceDestination(mRandalTaserPosition, false, false, RandalAtTaserPosition);
		}
	}

	public void RandalAtTaserPosition(bool cancelled)
	{
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP);
		StartCoroutine("Electrocutar");
	}
	
	/// <summary>
	/// After a quarter second, hides the Ted and Ned zones and plays the final clip with its sound;
	/// ElectrocutarEvent stops that sound at "finElectricidad".
	/// </summary>
	IEnumerator Electrocutar()
	{
		yield return new WaitForSeconds(0.25f);
		
		IZonesManager.SetZoneVisibility("Ted_5callejon", false);
		IZonesManager.SetZoneStatus("Ted_5callejon", false);
		SetNedNPCStatus(false);
		
		mForenses.renderer.enabled = true;	
		mForenses.Play("ForensesElectrocutarV2Final");
		SoundReference.Play("Electrocutar");
	
		mForenses.animationCompleteDelegate = ElectrocutarComplete;
		mForenses.animationEventDelegate = ElectrocutarEvent;
	}
	
	public void ElectrocutarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "finElectricidad")
		{
			SoundReference.Stop("Electrocutar");
		}
		else if(frame.eventInfo == "caerSuelo")
		{
			SoundReference.Play("ForensesCaenSuelo");
		}
		else if(frame.eventInfo == "caerCamara")
		{
			SoundReference.Play("CamaraCaeSuelo");
		}
	}
	
	/// <summary>
	/// Keeps a loop clip playing while the player says the closing phrase; EndPhraseCallback then
	/// waits 2.5 s, pops one input entry and loads "CalleMatt_5".
	/// </summary>
	public void ElectrocutarComplete(tk2dAnimatedSprite sprite, int id)
	{
		mForenses.Play("ForensesElectrocutarBucle");

		StartCoroutine("WaitForEndPhrase");
	}
	
	IEnumerator WaitForEndPhrase()
	{
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL);

		yield return new WaitForSeconds(0.5f);
		
		AudioSource		audioSource = null;
	
		DialogAction.ShowPhrase(5316956, true, true,
								ref audioSource, EndPhraseCallback, true, true, true, false);
	}

	public void EndPhraseCallback()
	{
		StartCoroutine("WaitForLevelChange");
	}		
	
	IEnumerator WaitForLevelChange()
	{
		yield return new WaitForSeconds(2.5f);	
		
		InputManager.Pop();
		
		GameData.ChangeLevel("CalleMatt_5", false);	
	}
	
	/// <summary>
	/// Draws a wire sphere of radius 40 at the pickup position in the editor while the object is
	/// selected.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mTaserPickupPosition, 40);
	}
}
