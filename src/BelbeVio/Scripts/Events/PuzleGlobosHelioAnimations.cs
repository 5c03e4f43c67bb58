/*
 * Drives the helium-breathing and nail-shooting cutscenes with tk2d animated sprites, hiding the
 * interactive zones while a sprite stands in for them. Each public Run method stores the message
 * callback, hides zones, assigns keyframe and completion delegates and plays a clip; those
 * delegates chain into further clips, persisted events and finally mvCallback. The breathing flow
 * branches on GameData flags: VendedorPerritosValvulaAct5 decides first-time versus repeat, and
 * VendedorPerritosVaMorir_5 decides whether the vendor dies. The repeat path also pushes an input
 * lock at a keyframe and waits for running actions before closing the inventory, drop mode or
 * action menu.
 */
using UnityEngine;

public class PuzleGlobosHelioAnimations : MonoBehaviour
{
	/// <summary>
	/// One sprite carries the whole breathing sequence; its delegates are reassigned between the
	/// breathe clip and the follow-up clips.
	/// </summary>
	public tk2dAnimatedSprite mHotDogsVendorBreathsHelliumAnimatedSprite;
	public tk2dAnimatedSprite mPistolasNinyoDisparoClavoRandal;
	public tk2dAnimatedSprite mPistolasRandalRecibeClavo;
    public tk2dAnimatedSprite mPistolasRandalRecibeClavoGlobos;
	
	/// <summary>
	/// Clip names set in the inspector; the non-death branch of CheckValve plays this name with Inv
	/// appended.
	/// </summary>
	public string mHotDogsVendorBreathsHeliumAnimationName = string.Empty;
	public string mHotDogsVendorBreathsHeliumAnDiesAnimationName = string.Empty;
	public string mPistolasNinyoDisparoClavoRandalAnimationName = string.Empty;
	public string mPistolasRandalRecibeClavoAnimationName = string.Empty;
	

	public InteractiveZone mVendedorHotDogsNPC;
	public InteractiveZone mVendedorPerritosMuerto;
	public InteractiveZone mNinyoOdiosoNPC;
	public InteractiveZone mManguera;
	
	/// <summary>
	/// Persistence event IDs, run after a repeat breathing and after the death clip respectively.
	/// </summary>
	public int HotDogsVendorAfterBreathingEventID;
	public int HotDogsVendorAfterBreathingAndDiesEventID;

	/// <summary>
	/// Holds only the latest Run call's callback; each sequence calls it once, at its end.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	/// <summary>
	/// Overwritten on each breathing run from VendedorPerritosValvulaAct5, and set false when the
	/// first run completes.
	/// </summary>
	private bool mvFirstTimeEvent = true;

	void Awake()
	{
		StartCoroutine("WaitForStartup");
	}

	private System.Collections.IEnumerator WaitForStartup()
	{
		//Wait for persistence & data to be up
		while(GameData.sInstance == null)
		{
			yield return null;
		}
		
		//Wait one more frame to put some time between initialization and startup logic
		yield return null;

		// If the vendor is dead, the scene's zone state is left as it is; otherwise the timer flag
		// is cleared and the vendor and mManguera zones are enabled.
		if(GameData.IsSetVariable("VendedorPerritosMuerto_5"))
		{
			yield break;
		}

		GameData.UnsetVariable("TiempoEsperaValvulaActivo_5");
		mVendedorHotDogsNPC.SetStatus(true);
		mVendedorHotDogsNPC.SetVisibility(true);
		mManguera.SetStatus(true);
		mManguera.SetVisibility(true);
	}

	public void RunHotDogsVendorBreathsHellium(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		// First time means VendedorPerritosValvulaAct5 is unset; the first run sets it when it
		// completes, so later runs take the repeat branches.
		mvFirstTimeEvent = !GameData.IsSetVariable("VendedorPerritosValvulaAct5");

		DialogManager.SetDialogOptionActiveStatus(63100,4,false);
		
		// These zones stay hidden until a completion callback shows them again.
		mVendedorHotDogsNPC.SetStatus(false);
		mVendedorHotDogsNPC.SetVisibility(false);
		mManguera.SetStatus(false);
		mManguera.SetVisibility(false);

		mHotDogsVendorBreathsHelliumAnimatedSprite.animationCompleteDelegate = HotDogsVendorBreathsHelliumAnimationEndCallback;
		mHotDogsVendorBreathsHelliumAnimatedSprite.animationEventDelegate = HotDogsVendorBreathsHelliumAnimationKeyframeCallback;
		mHotDogsVendorBreathsHelliumAnimatedSprite.renderer.enabled = true;
		mHotDogsVendorBreathsHelliumAnimatedSprite.Play(mHotDogsVendorBreathsHeliumAnimationName);
	}

	// CALLBACKS PARA ASPIRAR HELIO
	private void HotDogsVendorBreathsHelliumAnimationKeyframeCallback(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame, int id)
	{
		// Only repeat runs enable the character, set the timer flag, push LOCK_ACTION and switch
		// the puppet off here; the end callback pops that lock unless VendedorPerritosVaMorir_5 is
		// set.
		if(frame.eventInfo == "VendedorAspiraAire")
		{
            SoundReference.Play("AspirarHelio");

			if(!mvFirstTimeEvent)
			{
				GameData.SetVariable("TiempoEsperaValvulaActivo_5"); //como la variable VendedorPerritosValvulaAct5 no está seteada todavía, se borran los estilos de valvula y de inventario
				CharacterController2D.GetCharacter().SetStatus(true);
				InputManager.Push(InputManager.LOCK_ACTION);
				CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
			}
		}
        else if (frame.eventInfo == "valvula")
        {
            SoundReference.Play("Valvula");
        }
	}

    private System.Collections.IEnumerator WaitForActionsFinish()
    {
        float startTime = Time.time;

        // Polls every frame; if actions are still running after 15 s, it calls HardReset and
        // CleanInputLocks and stops waiting.
        while (ActionManager.GetActionManager().CountRunningActions() > 0)
        {
            if (Time.time - startTime > 15f)
            {
                ActionManager.GetActionManager().HardReset(true);
                InputManager.CleanInputLocks();
                break;
            }
            yield return null;
        }

        // Re-enters the end callback with a null sprite, which that method doesn't read; if
        // actions are still reported as executing there, another wait starts.
        HotDogsVendorBreathsHelliumAnimationEndCallback(null, 0);
    }
	
	/// <summary>
	///  KEY FRAME APARECE CIERRAS EL INVENTORIO/ CIERRAS LAS ACCIONES/ CIERRAS EL DROPMODE, EN VERDAD CIERRAS TODO
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="id">Identifier.</param>
	private void HotDogsVendorBreathsHelliumAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
		// Clears only the keyframe delegate; CheckValve replaces the completion delegate before
		// the next clip.
		mHotDogsVendorBreathsHelliumAnimatedSprite.animationEventDelegate  = null;

		if(!mvFirstTimeEvent && !GameData.IsSetVariable("VendedorPerritosVaMorir_5"))
		{
            // Defers the lock pop and the UI closing until running actions finish; the coroutine
            // then calls this method again.
            if (ActionManager.ActiveActionsExecuting())
            {
                StartCoroutine("WaitForActionsFinish");
                return;
            }
			
			InputManager.Pop();
		}
		// Every branch ends in CheckValve, either directly or as the inventory's close callback,
		// so the next clip starts only after the inventory closes.
		if(Inventory.IsOpen())
		{
			Inventory.CloseInventory(CheckValve);
		}
		else
		{
			if(Inventory.GetInstance().IsInDropMode())
			{
				Inventory.GetInstance().SetSceneDropObjectMode(false);
			}
			else if(ActionMenu.IsOpen())
			{
				ActionMenu.GetInstance().Close();
			}
			
			CheckValve();
		}
	}

	/// <summary>
	///  CHECKS IF THE VALVE IS OPEN AND THE VENDOR KILLS HIMSELF
	/// </summary>
	public void CheckValve()
	{
		// AQUI EL VENDEDOR MUERE O NO EN FUNCION DE SI  VendedorPerritosVaMorir_5 ESTA SETEADO O NO
		if(GameData.IsSetVariable("VendedorPerritosVaMorir_5")) //Para la primera vez no esta setada
		{
			// Clearing the flag first keeps a later CheckValve from replaying the death clip.
			GameData.UnsetVariable("VendedorPerritosVaMorir_5"); 
			mHotDogsVendorBreathsHelliumAnimatedSprite.animationCompleteDelegate =  HotDogsVendorFinishesBreathingHelliumAndDiesAnimationEndCallback;
			mHotDogsVendorBreathsHelliumAnimatedSprite.animationEventDelegate = HotDogsVendorFinishesBreathingHelliumAnimationEventCallback;
			mHotDogsVendorBreathsHelliumAnimatedSprite.Play(mHotDogsVendorBreathsHeliumAnDiesAnimationName);
		}
		else
		{
			// The non-death branch clears the timer flag set by the repeat keyframe and plays the
			// breathing clip name with Inv appended.
			GameData.UnsetVariable("TiempoEsperaValvulaActivo_5");
			mHotDogsVendorBreathsHelliumAnimatedSprite.animationEventDelegate = HotDogsVendorFinishesBreathingHelliumAnimationEventCallback;
			mHotDogsVendorBreathsHelliumAnimatedSprite.animationCompleteDelegate =  HotDogsVendorFinishesBreathingHelliumAnimationEndCallback;
			mHotDogsVendorBreathsHelliumAnimatedSprite.Play(mHotDogsVendorBreathsHeliumAnimationName+"Inv");
		}
	}
	
	/// <summary>
	/// Hots the dogs vendor finishes breathing helium animation event callback.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="clip">Clip.</param>
	/// <param name="frame">Frame.</param>
	/// <param name="id">Identifier.</param>
	private void HotDogsVendorFinishesBreathingHelliumAnimationEventCallback(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,tk2dSpriteAnimationFrame frame, int id)
	{
        // Only plays or stops sounds, chosen by keyframe name; any other event name does nothing.
        if (frame.eventInfo == "golpeMuerto")
        {
            SoundReference.Play("Golpe muerto");
        }
        else if (frame.eventInfo == "valvula")
        {
            SoundReference.Play("Valvula");
        }
		else if(frame.eventInfo.Equals("finAspirar"))
		{
			SoundReference.Stop("AspirarHelio");
		}
		else if(frame.eventInfo.Equals("finAspirarMuerte"))
		{
			SoundReference.Play("AsfixiaPerritos");
		}
	}

	/// <summary>
	/// Hots the dogs vendor finishes breathing helium animation end callback.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="id">Identifier.</param>
	private void HotDogsVendorFinishesBreathingHelliumAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
		mHotDogsVendorBreathsHelliumAnimatedSprite.animationCompleteDelegate = null;
		mHotDogsVendorBreathsHelliumAnimatedSprite.renderer.enabled = false;
		
		mManguera.SetStatus(true);
		mManguera.SetVisibility(true);
		mVendedorHotDogsNPC.SetStatus(true);
		mVendedorHotDogsNPC.SetVisibility(true);
		
		// A first run ends here by setting VendedorPerritosValvulaAct5 and calling back; a repeat
		// run goes through the persisted event first.
		if(mvFirstTimeEvent)
		{
			mvFirstTimeEvent = false;
			GameData.SetVariable("VendedorPerritosValvulaAct5");
			mvCallback();
		}
		else
		{
			HotDogsVendorAfterBreathingHeliumEvent();
		}
	}
	
	/// <summary>
	/// Hots the dogs vendor finishes breathing helium and dies animation end callback.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="id">Identifier.</param>
	private void HotDogsVendorFinishesBreathingHelliumAndDiesAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
		// Set before the event runs, so a later WaitForStartup skips re-enabling the vendor and
		// mManguera.
		GameData.SetVariable("VendedorPerritosMuerto_5");
		
		mHotDogsVendorBreathsHelliumAnimatedSprite.animationCompleteDelegate = null;
		mHotDogsVendorBreathsHelliumAnimatedSprite.renderer.enabled = false;
		
		mVendedorPerritosMuerto.SetStatus(true);
		mVendedorPerritosMuerto.SetVisibility(true);
		
		// Runs the stored event by ID; its end callback finishes the sequence.
		Persistence.GetEvent(HotDogsVendorAfterBreathingAndDiesEventID).ExecuteActions(IEvent.EventMode.NORMAL,HotDogsVendorAfterBreathingHeliumAndDiesEventEndCallback);
	}

	private void HotDogsVendorAfterBreathingHeliumAndDiesEventEndCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		// Pops three input locks; in a repeat run one of them is the keyframe's LOCK_ACTION, which
		// the end callback left pushed because the vendor was to die.
		InputManager.Pop();
        InputManager.Pop();
        InputManager.Pop();
		mvCallback();
	}
	
	/// <summary>
	///  LANZA EVENTO DESPUES DE HABERSE DESVANECIDO EL DIALOGO DEL PRIMER ASPIRADO
	/// </summary>
	private void HotDogsVendorAfterBreathingHeliumEvent()
	{
		Persistence.GetEvent(HotDogsVendorAfterBreathingEventID).ExecuteActions(IEvent.EventMode.NORMAL,HotDogsVendorAfterBreathingHeliumEventEndCallback);
	}
	
	private void HotDogsVendorAfterBreathingHeliumEventEndCallback(bool canceled)
	{
		// If the event left the character in talk mode, only the lock pop and the callback run.
		if(!CharacterController2D.GetCharacter().IsInTalkMode())
		{
            CharacterController2D.GetCharacter().SetStatus(false);
            CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		}
		
		InputManager.Pop();
        mvCallback();
	}
	
	/// <summary>
	/// mvCallback fires only when Randal's hit clip ends, so this clip must raise a DisparoARandal
	/// keyframe.
	/// </summary>
	public void RunBoyShootsRandalANail(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalAnimationEndCallback;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = BoyShootsNailToRandalAnimationKeyFrameCallback;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = true;
		
		mPistolasNinyoDisparoClavoRandal.Play(mPistolasNinyoDisparoClavoRandalAnimationName);
	}
	
	private void BoyShootsNailToRandalAnimationKeyFrameCallback(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		
		if(frame.eventInfo.Equals("DisparoARandal"))
		{
            SoundReference.Play("Disparo");

			// Hides the character and starts the hit clip in its place while the shooter clip
			// keeps playing.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
            CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);

			mPistolasRandalRecibeClavo.animationCompleteDelegate = RandalReceivesNailAnimationEndCallback;
			mPistolasRandalRecibeClavo.renderer.enabled = true;
			
			mPistolasRandalRecibeClavo.Play(mPistolasRandalRecibeClavoAnimationName);
		}
	}

	private void BoyShootsNailToRandalAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
		// Ends only the shooter's part by restoring mNinyoOdiosoNPC; it doesn't call mvCallback.
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = null;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = null;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = false;
		
		mNinyoOdiosoNPC.SetStatus(true);
		mNinyoOdiosoNPC.SetVisibility(true);
	}

	private void RandalReceivesNailAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
		mPistolasRandalRecibeClavo.animationCompleteDelegate = null;
		mPistolasRandalRecibeClavo.renderer.enabled = false;
		
        // Undoes the keyframe's three changes, then finishes the sequence.
        CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		
		mvCallback();
	}
	
	/// <summary>
	/// Same as RunBoyShootsRandalANail, except the keyframe plays the hit on
	/// mPistolasRandalRecibeClavoGlobos; the shooter's end callback is shared.
	/// </summary>
	public void RunBoyShootsRandalANailBallon(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mNinyoOdiosoNPC.SetStatus(false);
		mNinyoOdiosoNPC.SetVisibility(false);
		
		mPistolasNinyoDisparoClavoRandal.animationCompleteDelegate = BoyShootsNailToRandalAnimationEndCallback;
		mPistolasNinyoDisparoClavoRandal.animationEventDelegate = BoyShootsNailToRandalBallonAnimationKeyFrameCallback;
		mPistolasNinyoDisparoClavoRandal.renderer.enabled = true;
		
		mPistolasNinyoDisparoClavoRandal.Play(mPistolasNinyoDisparoClavoRandalAnimationName);
	}

	private void BoyShootsNailToRandalBallonAnimationKeyFrameCallback(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("DisparoARandal"))
		{
            SoundReference.Play("Disparo");

			CharacterController2D.GetCharacter().FastPuppetSwitch(false,IEvent.EventMode.NORMAL,null);
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);

            mPistolasRandalRecibeClavoGlobos.animationCompleteDelegate = RandalReceivesNailBallonAnimationEndCallback;
            mPistolasRandalRecibeClavoGlobos.renderer.enabled = true;
			
            // Plays the same clip name as the plain hit, but on the balloon sprite.
            mPistolasRandalRecibeClavoGlobos.Play(mPistolasRandalRecibeClavoAnimationName);
		}
	}
	
	private void RandalReceivesNailBallonAnimationEndCallback(tk2dAnimatedSprite sprite,int id)
	{
        mPistolasRandalRecibeClavoGlobos.animationCompleteDelegate = null;
        mPistolasRandalRecibeClavoGlobos.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		
		mvCallback();
	}
}
