/*
 * Runs the scripted moments around Bruno: a check that all three of his tests have passed, two
 * hand-over scenes where Randal gives him an item, and a video. Each public Run method stores the
 * sequencer's callback in the shared mvCallback and invokes it once its work ends, so two runs
 * must not overlap or the first callback is replaced. In a hand-over, Randal's combined sprite
 * fires a frame event that starts Bruno's own clip in parallel. Randal's clip then ends into
 * RotateRandal. The callback fires only when both Bruno's clip end and RotateRandal have counted
 * in mvAnimationsEnded.
 */
using UnityEngine;
using System.Collections;

public class BrunosTest : MonoBehaviour
{
	public string mBrunoReceivesMeasureTapeAnimationName = string.Empty;
	public string mBrunoReceivesLuckSoupAnimationName = string.Empty;
	public string mRandalGivesMeasureTapeAnimationName = string.Empty;
	public string mRandalGivesLuckPotionAnimationName = string.Empty;

	public tk2dAnimatedSprite mBrunoAnimatedSprite;
	public tk2dAnimatedSprite mBrunoRandalAnimatedSprite;
	public InteractiveZone mBrunoNPC;
	
	/// <summary>
	/// Run by RunCheckBrunoTests only when all three test variables below are set.
	/// </summary>
	public int mBrunoTestsPassedOKEventID; // Evento que se ejecuta cuando se han superado los tres tests de Bruno (fuerza, inteligencia, suerte)
	
	public string mBruteForceTestVariableName;
	public string mWisdomTestVariableName;
	public string mLuckTestVariableName;

	private bool mvBruteForceTestVariableValue; // Si true, el test se ha superado
	private bool mvWisdomTestVariableValue; // Si true, el test se ha superado
	private bool mvLuckTestVariableValue; // Si true, el test se ha superado

	/// <summary>
	/// Stored by every Run method and invoked exactly once when that run's work ends; each new run
	/// overwrites it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	private int mvAnimationsEnded; // Randal's and Bruno's clips in a hand-over: the event goes on when both have ended

	/// <summary>
	/// Reads the three pass flags from GameData on each call, so results set since the last check
	/// count. With all three set it runs the success event; otherwise it calls back at once and
	/// nothing else changes.
	/// </summary>
	public void RunCheckBrunoTests(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mvBruteForceTestVariableValue = GameData.IsSetVariable(mBruteForceTestVariableName);
		mvWisdomTestVariableValue = GameData.IsSetVariable(mWisdomTestVariableName);
        mvLuckTestVariableValue = GameData.IsSetVariable(mLuckTestVariableName);

		if(mvBruteForceTestVariableValue && mvWisdomTestVariableValue && mvLuckTestVariableValue)
		{
			TestOKExecuteActions();
		}
		else
		{
			EndExecution();
		}
	}

	private void TestOKExecuteActions()
	{
		// Switched off for the length of the event and switched back on in TestOKEventEndCallback.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		Persistence.GetEvent(mBrunoTestsPassedOKEventID).ExecuteActions(IEvent.EventMode.NORMAL, TestOKEventEndCallback);
	}

	/// <summary>
	/// Runs whether or not the event was canceled: it restores the puppet switch, sets the two
	/// progress variables and then returns control to the sequencer.
	/// </summary>
	private void TestOKEventEndCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		// Se incluyen en este punto las siguientes líneas:
		GameData.SetVariable("TestBrunoSuperado_6");
		GameData.SetVariable("HINT_6_7");

		EndExecution();
	}

	private void EndExecution()
	{
		mvCallback();
	}

	/// <summary>
	/// The counter is reset before playing, since the callback fires when it reaches exactly 2.
	/// Randal's normal renderer is hidden while the combined sprite plays the hand-over.
	/// </summary>
	public void RunRandalGivesMeasureTapeToBruno(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvAnimationsEnded = 0;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mBrunoRandalAnimatedSprite.animationEventDelegate = RandalGivesMeasureTapeToBrunoAnimationEventCallback;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = RandalGivesMeasureTapeToBrunoAnimationEndCallback;
		mBrunoRandalAnimatedSprite.renderer.enabled = true;
		mBrunoRandalAnimatedSprite.Play(mRandalGivesMeasureTapeAnimationName);
	}

	/// <summary>
	/// The callback depends on the "brunoMetro" frame event firing, because only that event starts
	/// Bruno's clip and adds his half of the count.
	/// </summary>
	public void RandalGivesMeasureTapeToBrunoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("brunoMetro"))
		{
			BrunoReceivesMeasureTape();
		}
		else if(frame.eventInfo.Equals("coger"))
		{
			SoundReference.Play("Coger");
		}	
	}
	
	/// <summary>
	/// Detaches both delegates so later clips on the shared sprite do not re-enter this flow, then
	/// hands back to the regular character through RotateRandal.
	/// </summary>
	public void RandalGivesMeasureTapeToBrunoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mBrunoRandalAnimatedSprite.animationEventDelegate = null;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = null;
		mBrunoRandalAnimatedSprite.renderer.enabled =false;
		StartCoroutine("RotateRandal");
	}

	/// <summary>
	/// Bruno's interactive zone is turned off and hidden while his animated sprite stands in for
	/// him, and it is restored when the clip ends.
	/// </summary>
	public void BrunoReceivesMeasureTape()
	{
		mBrunoNPC.SetStatus(false);
		mBrunoNPC.SetVisibility (false);

		mBrunoAnimatedSprite.animationCompleteDelegate = BrunoReceivesMeasureTapeAnimationEndCallback;
		mBrunoAnimatedSprite.renderer.enabled = true;
		mBrunoAnimatedSprite.Play(mBrunoReceivesMeasureTapeAnimationName);
	}

	public void BrunoReceivesMeasureTapeAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mBrunoAnimatedSprite.animationCompleteDelegate = null;
		mBrunoAnimatedSprite.renderer.enabled = false;

		mBrunoNPC.SetStatus(true);
		mBrunoNPC.SetVisibility (true);

		// Example: if Bruno's clip ends first the count becomes 1, and RotateRandal makes it 2 and
		// fires the callback; whichever finishes second triggers it.
		if(++mvAnimationsEnded == 2)
			mvCallback();
	}
	
	/// <summary>
	/// Same two-part hand-over as the measure tape, using the luck potion clip and its own event
	/// and end callbacks.
	/// </summary>
	public void RunRandalGivesLuckSoupToBruno(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvAnimationsEnded = 0;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mBrunoRandalAnimatedSprite.animationEventDelegate = RandalGivesLuckSoupToBrunoAnimationEventCallback;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = RandalGivesLuckSoupToBrunoAnimationEndCallback;
		mBrunoRandalAnimatedSprite.renderer.enabled = true;
		mBrunoRandalAnimatedSprite.Play(mRandalGivesLuckPotionAnimationName);
	}

	public void RandalGivesLuckSoupToBrunoAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("brunoBrebaje"))
		{
			BrunoReceivesLuckSoup();
		}
	}
	
	public void RandalGivesLuckSoupToBrunoAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mBrunoRandalAnimatedSprite.animationEventDelegate = null;
		mBrunoRandalAnimatedSprite.animationCompleteDelegate = null;
		mBrunoRandalAnimatedSprite.renderer.enabled =false;
		StartCoroutine("RotateRandal");
	}
	
	public void BrunoReceivesLuckSoup()
	{
		mBrunoNPC.SetStatus(false);
		mBrunoNPC.SetVisibility (false);
		
		mBrunoAnimatedSprite.animationEventDelegate = BrunoReceivesLuckSoupAnimationEventCallback;
		mBrunoAnimatedSprite.animationCompleteDelegate = BrunoReceivesLuckSoupAnimationEndCallback;
		mBrunoAnimatedSprite.renderer.enabled = true;
		mBrunoAnimatedSprite.Play(mBrunoReceivesLuckSoupAnimationName);
	}

	public void BrunoReceivesLuckSoupAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("bebe"))
		{
			SoundReference.Play("BeberSopa");
		}
		else if(frame.eventInfo.Equals("lanzaVaso"))
		{
			SoundReference.Play("LanzarVaso");
		}
		else if(frame.eventInfo.Equals("golpeVaso"))
		{
			SoundReference.Play("GolpeVaso");
		}
		else if(frame.eventInfo.Equals("coger"))
		{
			SoundReference.Play("BrunoCogeVaso");
		}
	}
	
	/// <summary>
	/// Only the complete delegate is cleared here; the event delegate set in BrunoReceivesLuckSoup
	/// stays attached.
	/// </summary>
	public void BrunoReceivesLuckSoupAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mBrunoAnimatedSprite.animationCompleteDelegate = null;
		mBrunoAnimatedSprite.renderer.enabled = false;

		mBrunoNPC.SetStatus(true);
		mBrunoNPC.SetVisibility (true);

		if(++mvAnimationsEnded == 2)
			mvCallback();
	}

	/// <summary>
	/// Shows the character again facing front-left and waits 0.1 s before restoring the puppet
	/// switch, then adds Randal's half of the hand-over count.
	/// </summary>
	private IEnumerator RotateRandal()
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, false);

		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		if(++mvAnimationsEnded == 2)
			mvCallback();
	}

    /// <summary>
    /// Plays the named video; VideoFinished returns control to the sequencer once playback ends.
    /// </summary>
    public void VideoRocky(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        VideoPlayer.PlayVideo("VideoRocky", VideoFinished);
    }

    public void VideoFinished()
    {
        mvCallback();
    }
}
