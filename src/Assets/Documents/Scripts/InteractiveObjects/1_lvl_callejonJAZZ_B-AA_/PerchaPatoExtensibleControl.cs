/*
 * Runs the alley scene in which dropping inventory object 1 on this zone plays a five-clip
 * sequence that releases the ladder. Each animation-complete callback starts the next clip,
 * alternating between a full-body sprite and a torso-plus-legs pair. An event in the fourth clip
 * fires LadderFreeFall.Play. The last callback records kExecutedString, enables the street portal
 * and runs a follow-up event under an input lock. Plain clicks only start a short dialog chain,
 * and Startup restores the finished state when the variable is already set.
 */
using UnityEngine;

public class PerchaPatoExtensibleControl : InteractiveZone
{
	public const string kExecutedString = "PerchaPatoExtensibleControl";
	
	public tk2dAnimatedSprite mRandalFull;
	public tk2dAnimatedSprite mRandalPerchaPatoTorso;
	public tk2dAnimatedSprite mRandalPerchaPatoPiernas;
	public LadderFreeFall mLadderFreeFall;
	public GoToStreetControl mGoToStreetControl;
	public CharacterController2D mCharacterController2D;
	public int mCode;
	public int mTalkCode;
	public int mUseCode;
	public AudioClip mAudioHook;
	
	public string mFirstAnim = "PrePerchaPato";
	public string mSecondAnim = "PerchaPato";
	public string mThirdAnim = "PerchaPatoPlay";
	public string mFourthAnim = "PerchaPatoInv";
	public string mFifthAnim = "PerchaPatoAEstatico";
	
	public string mPhraseID = string.Empty;
	public string mTalkPhraseID = string.Empty;
	public string mUsePhraseID = string.Empty;
	
	// Use this for initialization
	void Awake () 
	{
		// All three sequence sprites start hidden; the character's own renderer is shown until the
		// sequence begins.
		mRandalFull.renderer.enabled = false;
		mRandalPerchaPatoTorso.renderer.enabled = false;
		mRandalPerchaPatoPiernas.renderer.enabled = false;
	}
	
	public override void Startup()
	{
		base.Startup ();
		if(GameData.IsSetVariable(kExecutedString))
		{
			mLadderFreeFall.SetExecuted();
			SetStatus(false);
		}
	}
	
	public override bool LeftClickDown(IEvent.EventMode eventMode)
	{
		if(mStatus == false)
			return false;
		
		// The default mode uses mCode and mPhraseID; USE and TALK modes swap in their own code and
		// phrase.
		int code = mCode;
		string phrase = mPhraseID;
		if(eventMode == IEvent.EventMode.USE)
		{
			code = mUseCode;
			phrase = mUsePhraseID;
		}
		else if(eventMode == IEvent.EventMode.TALK)
		{
			code = mTalkCode;
			phrase = mTalkPhraseID;
		}
		
		// The chain locks input and switches to talk. It then runs the dialog and a "gancho"
		// character action, switches to talk again after the dialog, and finally unlocks input.
		InputAction input = new InputAction(true);
		CharacterAction charAction1 = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		DialogAction dialog = new DialogAction(code, phrase);
		CharacterAction charAction2 = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
		InputAction input2 = new InputAction(false);
		
		input.mNextActions = new IAction[]{charAction1};
		charAction1.mNextActions = new IAction[]{dialog, new CharacterAction("gancho")};
		dialog.mNextActions = new IAction[]{charAction2};
		charAction2.mNextActions = new IAction[]{input2};
		
		input.Execute(eventMode, -1);
		
		return true;
	}
	
	public override bool DropInventoryObject(InventoryObject inventoryObject, int objectIndex)
	{
		// Only object index 1 starts the sequence; any other object gets the base behaviour.
		if(objectIndex != 1)
			return base.DropInventoryObject (inventoryObject, objectIndex);
		
		// Silences the cat sounds; setting KilledCat_1 below also stops LadderCat's ambient loop.
		SoundReference.Stop("GatoAmbiente1");
		SoundReference.Stop("GatoAmbiente2");
		SoundReference.Stop("GATO 2");
		SoundReference.Stop("GATO 3");
		SoundReference.Stop("GATO SALTA");
		SoundReference.Stop("GATO 1");
		SoundReference.Stop("GATO 4");
		SoundReference.Stop("GATO 5");
		SoundReference.Stop("Golpe gato");
		SoundReference.Stop("ronroneo");
		SoundReference.Stop("Gato3Normal");
		SoundReference.Stop("Golpe gato Maullar");
		SoundReference.Stop("Gato cae");
		
		GameData.SetVariable("HINT_1_1");
		GameData.SetVariable("KilledCat_1");
		
		// This super lock is freed only in FifthCallback, so input stays blocked through all five
		// clips.
		InputManager.SuperLock("PerchaPato");
		
		mCharacterController2D.SetRendererStatus(false);
		mRandalFull.renderer.enabled = true;
		mRandalPerchaPatoTorso.renderer.enabled = false;
		mRandalPerchaPatoPiernas.renderer.enabled = false;
		
		mRandalFull.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(FirstCallback);
		mRandalFull.Play(mFirstAnim);
		
		return true;
	}
	
	public void FireEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Set as the event handler of the fourth clip, so it fires on that clip's event frames;
		// the ladder fall it starts also makes the cat jump.
		mLadderFreeFall.Play();
		
		audio.volume *= SoundReference.GetVolume(SoundReference.SourceType.FX);
		audio.PlayOneShot(mAudioHook);
	}
	
	public void FirstCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalFull.renderer.enabled = false;
		mRandalPerchaPatoTorso.renderer.enabled = true;
		mRandalPerchaPatoPiernas.renderer.enabled = true;
		
		mRandalPerchaPatoTorso.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SecondCallback);
		mRandalPerchaPatoTorso.Play(mSecondAnim);
	}
	
	public void SecondCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalFull.renderer.enabled = true;
		mRandalPerchaPatoTorso.renderer.enabled = false;
		mRandalPerchaPatoPiernas.renderer.enabled = false;
		
		mRandalFull.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ThirdCallback);
		mRandalFull.Play(mThirdAnim);
	}
	
	public void ThirdCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalFull.renderer.enabled = false;
		mRandalPerchaPatoTorso.renderer.enabled = true;
		mRandalPerchaPatoPiernas.renderer.enabled = true;
		
		mRandalPerchaPatoTorso.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(FourthCallback);
		mRandalPerchaPatoTorso.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(FireEventCallback);
		mRandalPerchaPatoTorso.Play(mFourthAnim);
	}
	
	public void FourthCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalFull.renderer.enabled = true;
		mRandalPerchaPatoTorso.renderer.enabled = false;
		mRandalPerchaPatoPiernas.renderer.enabled = false;
		
		mRandalFull.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(FifthCallback);
		mRandalFull.Play(mFifthAnim);
	}
	
	public void FifthCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Recording the variable first makes Startup skip the sequence and place the ladder at its
		// end on later loads.
		GameData.SetVariable(kExecutedString);
		
		mCharacterController2D.SetRendererStatus(true);
		mRandalFull.renderer.enabled = false;
		mGoToStreetControl.SetStatus(true);
		SetStatus(false);
		SetVisibility(false);
		
		InputManager.FreeSuperLock("PerchaPato");
		
		// A normal lock replaces the super lock while the follow-up event runs; EventCallback
		// frees it and disables this zone.
		InputManager.Lock(1);
		
		Persistence.GetEvent(70369).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(EventCallback), null);
	}

	public void EventCallback(bool aborted)
	{
		InputManager.FreeLock();
		
		mStatus = false;
	}
	
	public override int GetPossibleActions(int droppedObject)
	{
		// Returns the same value whatever object is dropped.
		return 7;
	}
}
