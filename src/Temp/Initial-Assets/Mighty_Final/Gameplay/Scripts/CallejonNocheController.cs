/*
 * Runs the night alley scene. The thief sprite plays an intro clip, then the
 * mLadronAnimationString clip. RunCallejonNoche pushes an input lock and starts two loops: one
 * shows random threat lines and the other lets a click make Randal answer with a refusal. Finish
 * stops both loops, pops the lock and runs event 701401, then plays a video and changes level. The
 * koala attack chains three Randal clips through sprite delegates, with a phrase between the
 * second and third. NewSpeaker and StopSpeak keep the talk flags that the click loop reads.
 */
using UnityEngine;
using System.Collections;
using MessageInfo;

public class CallejonNocheController : SpeakingEntityListener 
{
	public	tk2dAnimatedSprite	mLadronSprite;
	public	tk2dAnimatedSprite	mRandalSprite;
	
	public	string				mLadronAnimationString = "LadronPalancaGolpes";
	
	public	Vector2				mRandomRange = new Vector2(3.5f,6.5f);
	
	public	int					mRandalKoalaPhrase = 3357226;
	
	/// <summary>
	/// Candidate threat lines for CicloAmenaza; mLastPhrase indexes into this array, and -1 means
	/// none has been shown yet.
	/// </summary>
	private	int[]				mPhrasesID = new int[]{3354401,3354402,3354403,3354404};
	private	int					mLastPhrase = -1;
	
	/// <summary>
	/// mvParameters serves the thief intro, run and finish steps; mvParameters2 serves only the
	/// koala attack chain.
	/// </summary>
	private	MessageInfo.MessageParameters			mvParameters;
	private MessageInfo.MessageParameters			mvParameters2;
	
	private bool				mvIsRunning = false;
	
	private	bool				mvRandalTalks = false;
	private	bool				mvLadronTalks = false;
	/// <summary>
	/// Set while Randal's refusal line is showing so that repeated clicks cannot start another;
	/// cleared in FinishRandalPhrase.
	/// </summary>
	private	bool				mvRandalNegationPhraseLocked = false;
	
	public void StartLadronAnimation(MessageInfo.MessageParameters parameters)
	{
		mLadronSprite.animationCompleteDelegate = LadronAnimationComplete;
		mLadronSprite.animationEventDelegate = LadronEvents;
		mLadronSprite.Play();
		mvParameters = parameters;
	}
	
	public void LadronAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the complete delegate stops this method from running again when the follow-up
		// clip finishes.
		mLadronSprite.animationCompleteDelegate = null;
		mLadronSprite.animationEventDelegate = LadronEvents;
		mLadronSprite.Play(mLadronAnimationString);
		mvParameters.mCallback();
		mvParameters = new MessageInfo.MessageParameters(null,null);
	}
	
	public void LadronEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("golpePalancaMano"))
		{
			SoundReference.Play("GolpePalancaMano");
		}
	}
	
	public void RunCallejonNoche(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push(InputManager.LOCK_IZONE_STATIC_CONV);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvParameters = parameters;
		StartCoroutine("CicloAmenaza");
		StartCoroutine("ClickCheck");
		mvIsRunning = true;
	}
	
	private IEnumerator ClickCheck()
	{
		AudioSource source = null;
		
		while(true)
		{
			// A click starts the refusal only when Randal is not speaking and no refusal is
			// pending; the action lock pushed here is popped by FinishRandalPhrase when the phrase
			// ends.
			if(InputManager.IsLeftButtonPressed(InputManager.LOCK_IZONE) && !mvRandalTalks && !mvRandalNegationPhraseLocked)
			{
				mvRandalNegationPhraseLocked = true;
				InputManager.Push(InputManager.LOCK_ACTION);
				Vector2 phraseData = DialogAction.ShowPhrase(3354399, true, true, ref source, FinishRandalPhrase, true);
				
			}
			yield return null;
		}
	}
	
	public void FinishRandalPhrase()
	{
		InputManager.Pop();
		mvRandalNegationPhraseLocked = false;
	}
	
	private IEnumerator CicloAmenaza()
	{
		Vector2	phraseData = new Vector2(-1,-1);
		
		// The first wait and every later gap are drawn between mRandomRange.x and mRandomRange.y
		// seconds, 3.5 to 6.5 by default.
		yield return new WaitForSeconds(Random.Range(mRandomRange.x, mRandomRange.y));
	
		while(true)
		{
			if(!InputManager.IsLocked(InputManager.LOCK_IZONE))
			{
				AudioSource source = null;
				// The integer Random.Range excludes its upper bound, so with four IDs the draw is
				// 0 to 2. A repeat of the last index is bumped by one modulo the length, so a draw
				// of 2 after 2 becomes 3.
				int randomPhrase = Random.Range(0, mPhrasesID.Length - 1);
				
				if(randomPhrase == mLastPhrase)
				{
					randomPhrase = (randomPhrase + 1) % mPhrasesID.Length;
				}
				
				mLastPhrase = randomPhrase;
				
				phraseData = DialogAction.ShowPhrase(mPhrasesID[mLastPhrase], true, true, ref source, null, false, false, false, true);
				// phraseData.y is waited on as seconds, and phraseData.x is then passed to TextUI
				// to turn the shown text off.
				yield return new WaitForSeconds(phraseData.y);
				TextUI.sInstance.SetStatusSingle(false, (int)phraseData.x);
			}
			
			yield return new WaitForSeconds(Random.Range(mRandomRange.x, mRandomRange.y));
		}
	}
	
	public void Finish(MessageInfo.MessageParameters parameters)
	{
		// Stopping all coroutines ends both loops started by RunCallejonNoche before the lock it
		// pushed is popped.
		StopAllCoroutines();
		mvParameters = parameters;
		InputManager.Pop();
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		Persistence.GetEvent(701401).ExecuteActions(IEvent.EventMode.NORMAL, FinishCallback);
	}
	
	public void FinishCallback(bool cancelled)
	{
		VideoPlayer.PlayVideo("Golpe", FinishVideo);
		
		SecondaryCamera.sInstance.FadeOut();
	}
	
	public void FinishVideo()
	{
		SecondaryCamera.sInstance.FadeOut();
		GameData.IncreaseMondayNumber();
		GameData.ChangeLevel("transicion3a4");
	}
	
	public void KoalaAtaca(MessageInfo.MessageParameters parameters)
	{
		mvParameters2 = parameters;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mRandalSprite.renderer.enabled = true;
		mRandalSprite.animationEventDelegate = AttackEvents;
		
		mRandalSprite.animationCompleteDelegate = Attack1;
		
		mRandalSprite.Play("KoalaAtaca1");
	}
	
	public void Attack1(tk2dAnimatedSprite sprite, int id)
	{
		AudioSource a =null;
		// The complete delegate is cleared after the second clip starts, so only KoalaPhraseEnd,
		// run when this phrase ends, moves on to the third clip.
		DialogAction.ShowPhrase(mRandalKoalaPhrase, true, true, ref a, KoalaPhraseEnd, false, true, true);
		mRandalSprite.Play("KoalaAtaca2");
		mRandalSprite.animationCompleteDelegate = null;
	}
	
	public void KoalaPhraseEnd()
	{
		mRandalSprite.animationEventDelegate = AttackEvents;
		
		mRandalSprite.animationCompleteDelegate = AttackCompleted;
		
		mRandalSprite.Play("KoalaAtaca3");
	}
	
	public void AttackEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("saleKoala"))
		{
			SoundReference.Stop("AtaqueKoala");
			SoundReference.Play("SaleKoala");
		}
		else if(frame.eventInfo.Equals("koalaEntra"))
		{
			SoundReference.Play("KoalaEntra");
			SoundReference.Play("AtaqueKoala");
		}
	}
	
	public void AttackCompleted(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalSprite.renderer.enabled = false;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		Persistence.GetEvent(701724).ExecuteActions(IEvent.EventMode.NORMAL, LastActionFinish);
	}
	
	public void LastActionFinish(bool cancelled)
	{
		mLadronSprite.Stop();
		SoundReference.Stop("GolpePalancaMano");
		mvParameters2.mCallback();
		mvParameters2 = new MessageInfo.MessageParameters(null,null);
	}
	
	public override void NewSpeaker (CharacterInterface ci)
	{
		if(ci.GetName() == "Randal")
		{
			mvRandalTalks = true;
		}
		else if(ci.GetName() == "Ladron")
		{
			mvLadronTalks = true;
		}
	}
	
	public override void StopSpeak (CharacterInterface ci)
	{
		// A null speaker changes no flag.
		if(ci == null)
		{
			return;
		}
		
		if(ci.GetName() == "Randal")
		{
			mvRandalTalks = false;
		}
		else if(ci.GetName() == "Ladron")
		{
			mvLadronTalks = false;
		}
	}
}
