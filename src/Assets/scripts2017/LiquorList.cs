/*
 * Runs a bar minigame where the player picks liquors. Clicking an option chains a foreground
 * phrase, a serving animation, a drinking animation and then a second phrase or an event, and
 * afterwards hands control back to Update. PlayAnimationClass sets up texts, cursor, input and
 * sprites, then starts SetRandal, which turns Update on once the character is placed. Clicking a
 * screen edge leaves through Exit. Choices persist as GameData variables Licor_<index>, and the
 * option colliders record what is left to pick. ZoomChupitos and RandalEscupir share mvZoomDone
 * and mvCallback with Exit.
 */
using UnityEngine;
using System.Collections;
public class LiquorList : AnimationClass 
{
	public enum ColorEnum { AZUL, NARANJA, VERDE }
	/// <summary>
	/// Indexed by (int)ColorEnum and appended to animation names, e.g. NARANJA gives
	/// "ChupitoElaineServirNaranja", so its order must match the enum.
	/// </summary>
	public static string[] ColorArray = { "Azul", "Naranja", "Verde" };

    [System.Serializable]
    public class TextConfig	
	{
		public tk2dTextMesh mMesh;
		public int mID = -1;
		public tk2dSprite mSprite;
		public ColorEnum mColor;
		public int mFirstPhraseID = -1;
		/// <summary>
		/// A positive value is a phrase shown after the drink; otherwise its negation is the ID of
		/// an event run instead.
		/// </summary>
		public int mSecondPhraseID = -1;
		public int mHover = -1;
		public string mHoverText = "test";
	};
	public TextConfig[] mConfigs;
	
	public CharacterCinematicControl.Callback mpCallback;

	public tk2dTextMesh mHover;
	public int mHoverID = -1;
		
	public tk2dTextMesh mTitle;
	public int mTitleID = -1;
	
	public Texture2D mLeftExit;
	public Texture2D mRightExit;

	/// <summary>
	/// Fractions of Screen.width: a mouse x left of x or right of y is an exit zone.
	/// </summary>
	public Vector2 mRelativeBounds = new Vector2(0.3f, 0.7f);
	private Vector2 mvExitBounds = Vector2.zero;

	private Camera mvCamera;

	/// <summary>
	/// Set by ChoseCoroutine3 while it waits for the drinking animation; UnlockPhrases clears it.
	/// </summary>
	private bool mvLock=false;
	/// <summary>
	/// Message callback kept by RandalEscupir and called by FinishElaineEscupitajo.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	public tk2dAnimatedSprite mRandalChupitos;
	public tk2dAnimatedSprite mElaineChupitos;
	
	public static string sAnimationServirString = "ChupitoElaineServir";
	public static string sAnimationInicioString = "ChupitoElaineServirInicio";
	public static string sBeberString = "ChupitoRandalBeber";
	public static string sEscupirString = "ChupitoRandalEscupir";
	
	/// <summary>
	/// The option being served; ChoseCoroutine3 and AnimationEvents read its color and second
	/// phrase.
	/// </summary>
	TextConfig mvCurrentConfig;
	
	// This is the position that poor randal is going to take.
	public Vector3 mRandalPosition = Vector3.zero;
	// This is the poor randal's original position before he's moved for this
	// scene
	private Vector3 mvRandalOriginalPosition = Vector3.zero;
	
	// The elaine token :_)
	public NPC mElaineMarioneta1;
	public NPC mElaineMarioneta2;
	
	// This is the main cinematic camera position.
	Vector3 mvOriginalCamPosition = new Vector3(945.4f, 0, -10);
	
	// The glass.
	public tk2dSprite mChupito;
	
	void Awake()
	{
		// Update stays off until SetRandal has placed the character.
		enabled = false;
		mHover.text = string.Empty;
		mHover.Commit();
	}

	/// <summary>
	/// True only after an edge-click exit, so that ExitCallback runs its follow-up event once.
	/// </summary>
	bool mvExitPressed = false;
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{

		mvExitPressed = false;
		
		// Input context 4 is the one Update polls for clicks; Exit pops it and locks the theater
		// again.
		InputManager.FreeSuperLock("Theater");
		InputManager.Push(4);
		mvExitBounds.x = mRelativeBounds.x * Screen.width;
		// Both bounds scale by width because they are compared with the mouse x.
		mvExitBounds.y = mRelativeBounds.y * Screen.width;
		
		mpCallback = callback;
		
		mvCamera = CinematicsTheater.GetInstance().camera;
		XMLTextReader.Phrase lvPhrase = XMLTextReader.GetPhrase(mTitleID);
	    mTitle.text = lvPhrase.mText;
	    mTitle.Commit();
		
		for(int i = 0; i < mConfigs.Length; i ++)
		{
			lvPhrase = XMLTextReader.GetPhrase(mConfigs[i].mID);
	        mConfigs[i].mMesh.text = lvPhrase.mText;
	        mConfigs[i].mMesh.Commit();
			
			lvPhrase = XMLTextReader.GetPhrase(mConfigs[i].mID);
			
			mConfigs[i].mHoverText = HoverTextReader.GetHoverPhrase(mConfigs[i].mHover);
	        // Options chosen in an earlier run stay revealed and lose their collider, so they
	        // can't be picked again and count as selected.
	        if( GameData.IsSetVariable("Licor_" + i) )
			{
				mConfigs[i].mMesh.collider.enabled = false;
				mConfigs[i].mSprite.renderer.enabled = true;
			}
		}
		
		// The casual cursor is swapped for the normal one, and mvWasCasualCursor lets Exit switch
		// it back.
		if( Cursor.IsCasualCursorActive() )
		{
			mvWasCasualCursor = true;
			Cursor.SetCasualCursorActive(false);
			Cursor.SetCurrentCursor(true);
			Cursor.SetInstanceLockedStatus(true,true);
			
		}
		else
		{
			mvWasCasualCursor = false;
		}
		Cursor.SetInstanceStatus(false);
		Cursor.SetVisibility(true, true);
		
		ActionMenu.GetInstance().SetStatus(false);
		
		mRandalChupitos.renderer.enabled = true;
        // Kept so that Exit can restore the character's z.
        mvRandalOriginalPosition = CharacterController2D.GetCharacter().transform.position;
        StartCoroutine("SetRandal");

        mElaineChupitos.renderer.enabled = true;

		IZonesManager.SetZoneVisibility("Elaine_2",false);
		IZonesManager.SetZoneStatus("Elaine_2",false);
	}


    IEnumerator SetRandal()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        // The frame waits let the puppet switch and the facing take effect before the position and
        // the sorting are updated.
        yield return null;
        CharacterController2D.GetCharacter().transform.position =
            new Vector3(mRandalPosition.x, mRandalPosition.y, 0);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
        yield return null;
        CharacterController2D.GetCharacter().UpdateZAndScale();
        yield return new WaitForSeconds(0.5f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true);
        // With the puppet back on, the character goes to z 1000; Exit puts the original z back.
        CharacterController2D.GetCharacter().transform.position =
            new Vector3(mRandalPosition.x, mRandalPosition.y, 1000);
        enabled = true;
    }


	// Update is called once per frame
	void Update() 
	{
		// With no camera set yet, it runs the setup with no callback and skips this frame.
		if(!mvCamera)
		{
			PlayAnimationClass();
			return;
		}

		RaycastHit lvHit;

		// The ray is cast from the cinematic camera through the mouse, against colliders within
		// 200 units.
		Ray lvRay = mvCamera.ScreenPointToRay(InputManager.GetMousePosition3());

		if( Physics.Raycast(lvRay, out lvHit, 200.0f) ) 
		{
			for(int i = 0; i < mConfigs.Length; i ++)
			{
				if( lvHit.transform == mConfigs[i].mMesh.transform) 
				{
					Cursor.GetCursor().FixHover();
					Cursor.SetText(mConfigs[i].mHoverText);
					// A click reveals the glass and starts the serving chain, and Update stays off
					// until ActionsFinished; the variable and the disabled collider mark the
					// option as taken.
					if( InputManager.IsLeftButtonPressed(4) )
					{
						mConfigs[i].mSprite.renderer.enabled = true;
						StartCoroutine("ChoseCoroutine", mConfigs[i]);
						enabled = false;
						GameData.SetVariable("Licor_" + i);
						mConfigs[i].mMesh.collider.enabled = false;
						return;
					}
					// Only the first matching option counts.
					break;
				}
			}

		}
		else
		{
			Cursor.GetCursor().RestoreTexture();
			mHover.text = string.Empty;
			mHover.Commit();
		}
		if(InputManager.GetMousePosition3().x < mvExitBounds.x)
		{
			Cursor.GetCursor().FixDoor(0);
			if( InputManager.IsLeftButtonPressed(4) )
			{
				IZonesManager.SetZoneVisibility("Elaine_2",true);
				IZonesManager.SetZoneStatus("Elaine_2",true);
				mvExitPressed = true;
				// Either edge makes Elaine_2 visible and active again, undoing PlayAnimationClass.
				Exit();
			}
		}
		else if(InputManager.GetMousePosition3().x > mvExitBounds.y)
		{
			Cursor.GetCursor().FixDoor(180);
			if( InputManager.IsLeftButtonPressed(4) )
			{
				IZonesManager.SetZoneVisibility("Elaine_2",true);
				IZonesManager.SetZoneStatus("Elaine_2",true);
				mvExitPressed = true;
				Exit();
			}
		}
	}
	public void Exit()
	{
		enabled = false;
		ActionMenu.GetInstance().SetStatus(true);
		Cursor.GetCursor().RestoreTexture();
		InputManager.Pop();

		InputManager.SuperLock("Theater");

        mRandalChupitos.renderer.enabled = false;
        // This line is needed reeeaal hard to avoid poor randal from being stuck halfway below
        // the z sorting plane :-)
        Vector3 lvPos = CharacterController2D.GetCharacter().transform.position;
        lvPos.z = mvRandalOriginalPosition.z;
        CharacterController2D.GetCharacter().transform.position = lvPos;
        
		mElaineChupitos.renderer.enabled = false;

		if(mvWasCasualCursor)
		{
			Cursor.SetCasualCursorActive(true);
			ActionMenu.SetCasualCursorStatus(true);
			Cursor.StartCursors();
		}

		// Without a finished ZoomChupitos zoom the camera snaps back at once; otherwise it eases
		// back over 2 seconds. Either way ExitCallback runs at the end of the move and pops the
		// context 1 pushed here.
		if(mvZoomDone == false)
		{
			mpCallback();
			InputManager.Push(1);

			CinematicCamera.sInstance.RestoreZoomEasing(0,0,0);
			CinematicCamera.sInstance.MoveWithEasing(mvOriginalCamPosition, 0, Vector2.zero, 0,0, ExitCallback);
		}
		else
		{
			CinematicCamera.sInstance.RestoreZoomEasing(2.0f, 0.1f, 0.4f);
			CinematicCamera.sInstance.MoveWithEasing(mvOriginalCamPosition, 2.0f, Vector2.zero, 0.1f, 0.4f, ExitCallback);
			mpCallback();
			InputManager.Push(1);
		}


	}
	
	private bool mvWasCasualCursor = false;
	private bool mvZoomDone = false;

	public void ExitCallback()
	{
		InputManager.Pop();
		Camera2D.sInstance.SwitchToCamera2D();
		
		if( mvExitPressed )
		{
			mvExitPressed = false;
			// Runs only after an edge-click exit, not after the spit ending.
			Persistence.GetEvent( 701820 ).ExecuteActions( IEvent.EventMode.NORMAL, null );
		}
	}
	
	
	IEnumerator ChoseCoroutine(TextConfig config)
	{
		yield return null;
		// Input context 1 is held while the phrase and the animations play.
		InputManager.Push(1);
		mvCurrentConfig = config;
		DialogAction.ShowForegroundPhrase(config.mFirstPhraseID, 
			ChosePhraseCallback);
		
		
	}
	public void ChosePhraseCallback()
	{
		StartCoroutine("ChoseCoroutine2");
	}

	IEnumerator ChoseCoroutine2()
	{
		mvCamera.enabled = false;
		yield return new WaitForSeconds(0.1f);
		// The end of the start animation continues the chain in ChoseCoroutine3.
		mElaineChupitos.animationCompleteDelegate = CompleteServirInicio;
		mElaineChupitos.Play(sAnimationInicioString);
	}
	
	public void CompleteServirInicio(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("ChoseCoroutine3");
	}

	IEnumerator ChoseCoroutine3()
	{
		// The complete delegate is cleared so that the end of the serving animation doesn't start
		// this coroutine again; its frame events drive the drink instead.
		mElaineChupitos.animationCompleteDelegate = null;
		mElaineChupitos.animationEventDelegate = AnimationEvents;
		mElaineChupitos.Play(sAnimationServirString + ColorArray[(int)mvCurrentConfig.mColor]);
		
		// For the last option, the spit sequence started by the "RandalBeber" frame event takes
		// over, so no second phrase or ActionsFinished follows.
		if( AllOptionsSelected() )
		{
			yield break;
		}
		
		mvLock = true;
		// Waits for UnlockPhrases, which the end of the drinking animation calls.
		while(mvLock) { yield return null; }



	    
		if(mvCurrentConfig.mSecondPhraseID > 0)
		{
			AudioSource lvAudio = null;
			DialogAction.ShowPhrase(mvCurrentConfig.mSecondPhraseID, 
				true, true, ref lvAudio,
				ReturnPhraseCallback, true, false, true, false, 0.1f, true);
			
		}
		else
		{
			Persistence.GetEvent( - mvCurrentConfig.mSecondPhraseID ).ExecuteActions( IEvent.EventMode.NORMAL, ActionsFinished );
		}

			
	}
	
	public void ReturnPhraseCallback()
	{
		InputManager.Pop();
		ActionsFinished(false);
	}
	
	/// <summary>
	/// Dispatches frame events by their eventInfo text; it is hooked to both mElaineChupitos and
	/// mRandalChupitos.
	/// </summary>
	public void AnimationEvents(tk2dAnimatedSprite sprite,
		tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "dejaChupito")
		{
			SoundReference.Play("CHUPITO mesa");
		}
		else if(frame.eventInfo == "chorroChupito")
		{
			SoundReference.Play("llenar chupito");
		}
		else if(frame.eventInfo == "RandalBebeChupito")
		{
			SoundReference.Play("beber chupito");
		}
		else if(frame.eventInfo == "RandalBeber")
		{
			// The serving frame of mElaineChupitos starts mRandalChupitos: the last option plays
			// spit variant 1 in its color, and the other options play the drink, which unlocks
			// ChoseCoroutine3 when it completes.
			mRandalChupitos.animationEventDelegate = AnimationEvents;
			if( AllOptionsSelected() )
			{
				mRandalChupitos.Play(sEscupirString + "1" + ColorArray[(int)mvCurrentConfig.mColor]);
			}
			else
			{
				mRandalChupitos.animationCompleteDelegate = UnlockPhrases;
				mRandalChupitos.Play(sBeberString + ColorArray[(int)mvCurrentConfig.mColor]);
			}
		}
		else if(frame.eventInfo == "RandalEscupir")
		{
			SoundReference.Play("Escupir");
			
			// The reaction animation's completion runs FinishElaineEscupitajo, which ends the
			// minigame.
			mElaineChupitos.animationCompleteDelegate = FinishElaineEscupitajo;
			mElaineChupitos.renderer.enabled = true;
			mElaineChupitos.Play("ChupitoElaineEscupitajo");
			IZonesManager.SetZoneVisibility("Elaine_EscupirAntes2",false);
			IZonesManager.SetZoneStatus("Elaine_EscupirAntes2",false);
		}
		else if(frame.eventInfo == "ElaineSusto")
		{
			mElaineChupitos.renderer.enabled = false;
			IZonesManager.SetZoneVisibility("Elaine_EscupirAntes2",true);
			IZonesManager.SetZoneStatus("Elaine_EscupirAntes2",true);
			InputManager.Pop();
			Persistence.GetEvent(701195).ExecuteActions(IEvent.EventMode.NORMAL, null, null);
			
		}
		else if(frame.eventInfo == "DejarChupitoRandal")
		{
			SoundReference.Play("CHUPITO mesa");
			IZonesManager.SetZoneVisibility("Chupito_Bar_2",true);
			
		}

	}
	
	public void UnlockPhrases(tk2dAnimatedSprite sprite, int id)
	{
		mvLock = false;
	}
	
	public void ActionsFinished(bool cancelled)
	{
		// Playing, stopping and setting frame 0 leave mElaineChupitos on the first frame of its
		// start animation, ready for the next choice.
		mElaineChupitos.Play(sAnimationInicioString);
		mElaineChupitos.Stop();
		mElaineChupitos.SetFrame(0);
		mRandalChupitos.SetFrame(0);

		IZonesManager.SetZoneVisibility("Chupito_Bar_2",false);
		mvCamera.enabled = true;
		enabled = true;
	}
	
	/// <summary>
	/// Update disables the picked option's collider before the chain starts, so the current pick
	/// already counts here.
	/// </summary>
	protected bool AllOptionsSelected()
	{
		for(int i = 0; i < mConfigs.Length; i ++)
		{
			if(mConfigs[i].mMesh.collider.enabled)
				return false;
		}
		return true;
	}


	IEnumerator FinishEvent()
	{
		InputManager.Push(1);
		yield return new WaitForSeconds(1);
		Persistence.GetEvent(701195).ExecuteActions(IEvent.EventMode.NORMAL, FreeInputCallback);
	}
	
	public void FreeInputCallback(bool cancelled)
	{
		InputManager.Pop();
	}
	
	/*
	*This makes randal spit the drink
	*/
		
	public void RandalEscupir (MessageInfo.MessageParameters parameters)
	{
		// Kept until FinishElaineEscupitajo calls it after the spit reaction.
		mvCallback = parameters.mCallback;
		mRandalChupitos.animationCompleteDelegate = FinishRandalEscupir;
		mRandalChupitos.animationEventDelegate = AnimationEvents;
		Debug.Log(sEscupirString + "2");
		mRandalChupitos.Play(sEscupirString + "2");
		
		GameData.SetVariable("licoresTomados");
		GameData.SetVariable ("vejigaLlena");
		
		DialogManager.SetDialogOptionActiveStatus(19400, 5,false);
		
		NavMeshStructure.SetPolygonStatus(13, false);
		NavMeshStructure.SetPolygonStatus(15, false);
		
		
	}
	
	public void FinishRandalEscupir(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Chupito_Bar_2",true);
		// Puts the glass sprite at a fixed spot and scale once the spit animation ends.
		mChupito.transform.position = new Vector3(1416.236f,-112.6808f,800);
		mChupito.transform.localScale = new Vector3(0.36f,0.36f,1);
			
	}
	
	public void FinishElaineEscupitajo(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Elaine_EscupirDespues2", true);
		IZonesManager.SetZoneStatus("Elaine_EscupirDespues2", true);
		Exit();
		mvCallback();
	}

	/*
	 *This zooms in order to do a close up to the drinks 
	 */
	public void ZoomChupitos(MessageInfo.MessageParameters parameters) 
	{
		mvZoomDone = false;
		
		Camera2D.sInstance.SwitchToCinematic();
		// EndZoomCallback runs when the 2-second zoom ends; Exit uses it to choose between an
		// eased and an instant return.
		CinematicCamera.sInstance.ZoomEasing(181.0f, 2.0f, 0.2f, 0.8f, EndZoomCallback);
		CinematicCamera.sInstance.MoveWithEasing(
			new Vector3(1057.47f, 82.1f, -10),
			2.0f, Vector2.zero, 0.2f, 0.8f );
		// The message callback is called at once, without waiting for the zoom.
		parameters.mCallback();
		
	}
	
	public void EndZoomCallback()
	{
		mvZoomDone = true;
	}
	
}
