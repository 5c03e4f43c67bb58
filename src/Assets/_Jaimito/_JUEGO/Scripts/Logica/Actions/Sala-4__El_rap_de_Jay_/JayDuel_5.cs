/*
 * Moves the NPC Jay between three poses by hiding the source zone, playing a transition sprite and
 * enabling the target zone in that sprite's completion handler. The poses are still (JayNPC),
 * dancing (JayBailandoNPC with the JayRimasBucle loop) and attacking (JayRimasNPC with
 * JayRimasAtaque). The Run* entry points store the caller's callback and arm
 * mvDoCallbackAfterFinishing, so DoCallback fires it when the transition ends. The duel path sets
 * mvInvokeFromTest, which makes the same transitions chain into phrases, choice dialogs and a win
 * or failure event instead of returning. The component also plays Bob's cigarette sequence,
 * restores radio music on load and toggles the Traficante Silencioso zones.
 */
using UnityEngine;
using System.Collections;
public class JayDuel_5 : MonoBehaviour
{
  public tk2dAnimatedSprite JayRimasBucleInicio;
  public string JayRimasBucleInicioAnimationName = string.Empty;
  public tk2dAnimatedSprite JayRimasInicio;
  public string JayRimasInicioAnimationName = string.Empty;
  public tk2dAnimatedSprite JayRimasVolver;
  public string JayRimasVolverAnimationName = string.Empty;
  public tk2dAnimatedSprite BobCigarro;
  public string BobCigarroAnimationName = string.Empty;
  public tk2dAnimatedSprite BobCigarroCabeza;
  public tk2dAnimatedSprite JayRimasBucle;
  public tk2dAnimatedSprite JayRimasAtaque;

  public InteractiveZone JayNPC;
  public InteractiveZone JayRimasNPC;
  public InteractiveZone JayBailandoNPC;
  public InteractiveZone BobNPC;
  public InteractiveZone BobCigarroNPC;
  public InteractiveZone Cigarro;

  /// <summary>
  /// Parallel arrays indexed by mvCurrentQuestion: for each round, first the headline phrase, then
  /// the choice dialog. The duel ends once the index reaches mDuelQuestionDialogs.Length, so the
  /// headlines array needs at least that many entries.
  /// </summary>
  public int[] mDuelQuestionHeadlines;
  public int[] mDuelQuestionDialogs;
  /// <summary>
  /// Only mDuelWinOption chosen in round mQuestionWithCorrectAnswer wins; every other answer moves
  /// to the next round.
  /// </summary>
  public int mQuestionWithCorrectAnswer;
  public int mDuelRejectFirstTimeEventID;
  public int mDuelRejectEventID;
  public int mDuelWinEventID;
  public int mDuelFailureEventID;
  public int mDuelWinOption;                    

  private int mvCurrentQuestion;
  private Vector2 phraseData;
  private AudioSource audioSource;
  /// <summary>
  /// Plain instance state that starts true, so the first-time reject event plays once per lifetime
  /// of this component.
  /// </summary>
  private bool mvRejectedFirstTime = true;
  private bool mvNotFailed = true;                      
  /// <summary>
  /// Gates DoCallback. RunMusicStart clears it so Jay's dance transition stays silent and Bob's
  /// cigarette end reports completion instead.
  /// </summary>
  private bool mvDoCallbackAfterFinishing;
  /// <summary>
  /// Selects the duel variants of the completion handlers. RunStartDuel sets it, and each
  /// RunChangeJay* entry point clears it.
  /// </summary>
  private bool mvInvokeFromTest;
  /// <summary>
  /// Duel outcome, read when Jay returns to still: true plays ScratchAndMusic and the win event,
  /// false plays the failure event.
  /// </summary>
  private bool mvWinTest;
  private MultiplexedAnimation.Callback mvCallback;

  void Awake()
  {
    StartCoroutine("WaitForGameData");
  }

  /// <summary>
  /// Polls every frame until GameData exists and waits one more frame. Then, if the Radio_5 zone is
  /// visible, it stops the sound system and plays MusicaRadioNueva.
  /// </summary>
  IEnumerator WaitForGameData()
  {
    while (GameData.GetInstance() == null)
      yield return null;
    yield return null;
    if (IZonesManager.GetIZonesManager().GetZone("Radio_5").GetVisibility())
    {
      SoundSystem.Stop(false);
      SoundReference.Play("MusicaRadioNueva", null);
    }
  }

  /// <summary>
  /// Starts Bob's cigarette clip and Jay's still-to-dance transition together. Because
  /// mvDoCallbackAfterFinishing is false, only BobCigarroAnimationEndCallback invokes the stored
  /// callback.
  /// </summary>
  public void RunMusicStart(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    mvDoCallbackAfterFinishing = false;
    BobNPC.SetVisibility(false);
    BobNPC.SetStatus(false);
    BobCigarro.animationCompleteDelegate = BobCigarroAnimationEndCallback;
    BobCigarro.animationEventDelegate = BobCigarroAnimationEventCallback;
    BobCigarro.renderer.enabled = true;
    BobCigarro.Play(BobCigarroAnimationName);

    ChangeJayStillToDance();
  }

  public void BobCigarroAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
  {
    // tiraCigarro reveals the Cigarro zone and cigarroSuelo plays the ground sound; other frame
    // events are ignored.
    if (frame.eventInfo.Equals("tiraCigarro"))
    {
      Cigarro.SetVisibility(true);
      Cigarro.SetStatus(true);
    }
    else if(frame.eventInfo == "cigarroSuelo")
    {
      SoundReference.Play("Cigarro suelo", null);
    }
  }

  public void BobCigarroAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    BobCigarro.renderer.enabled = false;
    // The delegates are cleared so later plays of BobCigarro do not rerun these handlers. The
    // callback is then called directly, not through DoCallback.
    BobCigarro.animationCompleteDelegate = null;
    BobCigarro.animationEventDelegate = null;
    BobCigarroNPC.SetStatus(true);
    BobCigarroNPC.SetVisibility(true);
    BobCigarroCabeza.renderer.enabled = true;
    BobCigarroCabeza.Play();    
    mvCallback();
  }

  /// <summary>
  /// Each RunChangeJay* entry point clears mvInvokeFromTest so the normal handlers are chosen, and
  /// arms DoCallback so the end of the transition invokes the stored callback.
  /// </summary>
  public void RunChangeJayDanceToStill(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    mvInvokeFromTest = false;
    mvDoCallbackAfterFinishing = true;
    ChangeJayDanceToStill();
  }

  public void RunChangeJayStillToDance(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    mvInvokeFromTest = false;
    mvDoCallbackAfterFinishing = true;

    ChangeJayStillToDance();
  }

  public void RunChangeJayStillToAttack(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    mvInvokeFromTest = false;
    mvDoCallbackAfterFinishing = true;
    ChangeJayStillToAttack();
  }

  public void RunChangeJayAttackToStill(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    mvInvokeFromTest = false;
    mvDoCallbackAfterFinishing = true;
    ChangeJayAttackToStill();
  }

  /// <summary>
  /// Reverse of ChangeJayStillToDance: it plays the same sprite with "Inv" appended, so a name of
  /// "Rap" plays "RapInv".
  /// </summary>
  public void ChangeJayDanceToStill()
  {
    JayBailandoNPC.SetStatus(false);
    JayBailandoNPC.SetVisibility(false);
    JayRimasBucle.Stop();
    JayRimasBucle.renderer.enabled = false;
    if (mvInvokeFromTest)
    {
      // In a won duel, the scratch and the music restart begin together with the transition.
      if(mvWinTest)
      {
        StartCoroutine("ScratchAndMusic");
      }
      JayRimasBucleInicio.animationCompleteDelegate = JayRimasBucleInicioInvAnimationEndCallbackTest;
    }
    else
    {
      JayRimasBucleInicio.animationCompleteDelegate = JayRimasBucleInicioInvAnimationEndCallback;
    }
    JayRimasBucleInicio.renderer.enabled = true;
    JayRimasBucleInicio.Play(JayRimasBucleInicioAnimationName + "Inv");
  }

  public void JayRimasBucleInicioInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasBucleInicio.animationCompleteDelegate = null;
    JayRimasBucleInicio.renderer.enabled = false;
    JayNPC.SetVisibility(true);
    JayNPC.SetStatus(true);
    DoCallback();
  }

  /// <summary>
  /// Duel ending: Jay is back to still, and mvWinTest selects the win or the failure event.
  /// </summary>
  public void JayRimasBucleInicioInvAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasBucleInicio.animationCompleteDelegate = null;
    JayRimasBucleInicio.renderer.enabled = false;
    JayNPC.SetVisibility(true);
    JayNPC.SetStatus(true);
    if(mvWinTest)
    {
      ShowWinEvent(); 
    }
    else
    {
      ShowFailEvent();
    }
  }

  public void ChangeJayStillToDance()
  {
    JayNPC.SetVisibility(false);
    JayNPC.SetStatus(false);
    JayRimasBucleInicio.animationCompleteDelegate = ChangeJayStillToDanceAnimationEndCallback;
    JayRimasBucleInicio.renderer.enabled = true;
    JayRimasBucleInicio.Play(JayRimasBucleInicioAnimationName);
  }

  public void ChangeJayStillToDanceAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasBucleInicio.animationCompleteDelegate = null;
    JayRimasBucleInicio.renderer.enabled = false;
    JayBailandoNPC.SetStatus(true);
    JayBailandoNPC.SetVisibility(true);
    JayRimasBucle.renderer.enabled = true;
    JayRimasBucle.Play();
    DoCallback();
  }

  /// <summary>
  /// Used for duel rounds after the first, because each round leaves Jay dancing.
  /// </summary>
  public void ChangeJayDanceToAttack()
  {
    JayBailandoNPC.SetStatus(false);
    JayBailandoNPC.SetVisibility(false);
    JayRimasBucle.Stop();
    JayRimasBucle.renderer.enabled = false;
    SetStartAtackCallbackMethod();
    JayRimasInicio.renderer.enabled = true;
    JayRimasInicio.Play(JayRimasInicioAnimationName);
  }

  public void JayStartAttackAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasInicio.animationCompleteDelegate = null;
    JayRimasInicio.renderer.enabled = false;
    JayRimasNPC.SetStatus(true);
    JayRimasNPC.SetVisibility(true);
    JayRimasAtaque.renderer.enabled = true;
    JayRimasAtaque.Play();
    DoCallback();
  }
  
  /// <summary>
  /// Duel variant: once Jay is attacking, the round's headline phrase is shown instead of returning
  /// to the caller.
  /// </summary>
  public void JayStartAttackAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasInicio.animationCompleteDelegate = null;
    JayRimasInicio.renderer.enabled = false;
    JayRimasNPC.SetStatus(true);
    JayRimasNPC.SetVisibility(true);
    JayRimasAtaque.renderer.enabled = true;
    JayRimasAtaque.Play();
    ShowPhraseData();
  }

  /// <summary>
  /// Within this class it is reached from ShowCurrentQuestionCoroutine. The non-duel handler
  /// re-enters the dance loop without calling DoCallback.
  /// </summary>
  public void ChangeJayAttackToDance()
  {
    JayRimasNPC.SetStatus(false);
    JayRimasNPC.SetVisibility(false);
    JayRimasAtaque.Stop();
    JayRimasAtaque.renderer.enabled = false;
    if (mvInvokeFromTest)
    {
      JayRimasVolver.animationCompleteDelegate = ChangeJayAttackToDanceAnimationEndCallbackTest;
    }
    else
    {
      JayRimasVolver.animationCompleteDelegate = ChangeJayAttackToDanceAnimationEndCallback;
    }
    JayRimasVolver.renderer.enabled = true;
    JayRimasVolver.Play(JayRimasVolverAnimationName);
  }

  public void ChangeJayAttackToDanceAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasVolver.renderer.enabled = false;
    JayRimasVolver.animationCompleteDelegate = null;
    JayBailandoNPC.SetStatus(true);
    JayBailandoNPC.SetVisibility(true);
    JayRimasBucle.renderer.enabled = true;
    JayRimasBucle.Play();
  }

  /// <summary>
  /// Duel variant: after Jay is dancing again, the round's choice dialog opens.
  /// </summary>
  public void ChangeJayAttackToDanceAnimationEndCallbackTest(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasVolver.renderer.enabled = false;
    JayRimasVolver.animationCompleteDelegate = null;
    JayBailandoNPC.SetStatus(true);
    JayBailandoNPC.SetVisibility(true);
    JayRimasBucle.renderer.enabled = true;
    JayRimasBucle.Play();

    ShowDialogOptions();
  }

  /// <summary>
  /// Entry transition for the first duel round and for RunChangeJayStillToAttack.
  /// </summary>
  public void ChangeJayStillToAttack()
  {
    JayNPC.SetVisibility(false);
    JayNPC.SetStatus(false);
    SetStartAtackCallbackMethod();
    JayRimasInicio.renderer.enabled = true;
    JayRimasInicio.Play(JayRimasInicioAnimationName);
  }

  /// <summary>
  /// Always uses the non-duel handler, so the transition ends with DoCallback.
  /// </summary>
  public void ChangeJayAttackToStill()
  {
    JayRimasNPC.SetStatus(false);
    JayRimasNPC.SetVisibility(false);
    JayRimasAtaque.Stop();
    JayRimasAtaque.renderer.enabled = false;
    JayRimasVolver.animationCompleteDelegate = ChangeJayAttackToStillAnimationEndCallback;
    JayRimasVolver.renderer.enabled = true;
    JayRimasVolver.Play(JayRimasVolverAnimationName);
  }

  public void ChangeJayAttackToStillAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
  {
    JayRimasVolver.renderer.enabled = false;
    JayRimasVolver.animationCompleteDelegate = null;
    JayNPC.SetVisibility(true);
    JayNPC.SetStatus(true);
    DoCallback();
  }

  /// <summary>
  /// Does nothing when mvDoCallbackAfterFinishing is false. The stored callback is kept, not
  /// cleared.
  /// </summary>
  private void DoCallback()
  {
    if (mvDoCallbackAfterFinishing)
    {
      mvCallback();
    }
  }

  /// <summary>
  /// Shared by both routes into the attack pose, so both pick the duel or the normal completion
  /// handler the same way.
  /// </summary>
  private void SetStartAtackCallbackMethod()
  {
    if (mvInvokeFromTest)
    {
      JayRimasInicio.animationCompleteDelegate = JayStartAttackAnimationEndCallbackTest;
    }
    else
    {
      JayRimasInicio.animationCompleteDelegate = JayStartAttackAnimationEndCallback; 
    }
  }

  #region TEST_CODE

  /// <summary>
  /// No duel-variant handler calls DoCallback. The stored callback therefore fires only after a
  /// closing win, failure or reject sequence arms DoCallback and Jay's still-to-dance transition
  /// ends.
  /// </summary>
  public void RunStartDuel(MessageInfo.MessageParameters parameters)
  {    
    mvCurrentQuestion = 0;
    mvCallback = parameters.mCallback;
    mvInvokeFromTest = true;
    ShowCurrentQuestion(); 
  }

  /// <summary>
  /// Runs after either reject event. It arms DoCallback and sends Jay from still to dancing, and
  /// the end of that transition invokes the callback stored by RunRejectDuel.
  /// </summary>
  private void RejectEventCallback(bool canceled)
  {
    Debug.Log("Esta saliendo");
    CharacterController2D.GetCharacter().SetStatus(false);
    mvDoCallbackAfterFinishing = true;
    ChangeJayStillToDance();
  }

  private void ShowCurrentQuestion()
  {
    // Past the last round without a win, mvWinTest false routes the dance-to-still transition to
    // the failure event. For example, with 3 dialogs, wrong answers in rounds 0, 1 and 2 bring the
    // index to 3 and end here.
    if (mvCurrentQuestion == mDuelQuestionDialogs.Length)
    {
      if (mvNotFailed)
      {
        mvNotFailed = false;
      }
      
      mvWinTest = false;
      ChangeJayDanceToStill();
    }
    else
    {
      // Round 0 starts from the still pose; later rounds start from the dance pose left by the
      // previous round.
      if (mvCurrentQuestion == 0)
      {
        ChangeJayStillToAttack();
      }
      else
      {
        ChangeJayDanceToAttack(); 
      }
    }    
  }

  private void ShowFailEvent()
  {
    Persistence.GetEvent(mDuelFailureEventID).ExecuteActions(IEvent.EventMode.NORMAL, FailureEventCallback);
  }

  private void ShowWinEvent()
  {
    Persistence.GetEvent(mDuelWinEventID).ExecuteActions(IEvent.EventMode.NORMAL, WinEventCallback);
  }

  IEnumerator ScratchAndMusic()
  {
    // Stops the radio music, plays the scratch and restarts the music 1.5 s later.
    SoundReference.Stop("MusicaRadioNueva");
    SoundReference.Play("ScratchTuMadre", null);
    yield return new WaitForSeconds(1.5f);
    SoundReference.Play("MusicaRadioNueva", null);
  }

  private void ShowPhraseData()
  {
    StartCoroutine("RotateRandal");
  }

  IEnumerator RotateRandal()
  {
    // Turns the character, waits a frame before the puppet switch, then shows this round's
    // headline. When the phrase ends, ShowCurrentQuestionCoroutine sends Jay back to dancing.
    CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
    yield return null;
    CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
    phraseData = DialogAction.ShowPhrase(mDuelQuestionHeadlines[mvCurrentQuestion], true, true, ref audioSource, ShowCurrentQuestionCoroutine, true, false, true, false, 0.1f, true);
  }

  public void ShowCurrentQuestionCoroutine()
  {    
    ChangeJayAttackToDance();
  }

  private void ShowDialogOptions()
  {
    CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
    DialogManager.ShowDialog(mDuelQuestionDialogs[mvCurrentQuestion], true, ShowCurrentQuestionDialogCallback);
  }
        
  private void ShowCurrentQuestionDialogCallback(int selectedOption)
  {
    // Input lock 1 is pushed only if it is not already held.
    if (!InputManager.IsLocked(1))
    {
      InputManager.Push(1);
    }

    // Example: with mQuestionWithCorrectAnswer 1 and mDuelWinOption 2, option 2 in round 1 wins,
    // while option 2 in round 0 only advances to round 1.
    if (mvCurrentQuestion == mQuestionWithCorrectAnswer && selectedOption == mDuelWinOption)
    {
      mvWinTest = true;
      ChangeJayDanceToStill();
    }
    else
    {
      mvCurrentQuestion++;
      ShowCurrentQuestion();
    }
  }

  private void WinEventCallback(bool canceled)
  {
    // The win flag is set before Jay returns to dancing.
    GameData.SetVariable("JayEntregaMascara_5");

    StartCoroutine("RotateRandalWin");
    
  }

  IEnumerator RotateRandalWin()
  {
    // The win and failure endings share these steps: the character is turned, the puppet is
    // switched after one frame and DoCallback is armed. Jay then goes from still to dancing, and
    // the end of that transition calls the duel's callback.
    CharacterController2D.GetCharacter().SetStatus(false);
    CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
    yield return null;
    CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);

    mvDoCallbackAfterFinishing = true;
    ChangeJayStillToDance();
  }

  private void FailureEventCallback(bool canceled)
  {
    StartCoroutine("RotateRandalFail");
  }

  IEnumerator RotateRandalFail()
  {
    CharacterController2D.GetCharacter().SetStatus(false);
    CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
    yield return null;
    CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);

    mvDoCallbackAfterFinishing = true;
    ChangeJayStillToDance();
  } 

  public void RunRejectDuel(MessageInfo.MessageParameters parameters)
  {
    mvCallback = parameters.mCallback;
    StartCoroutine("RotateRandalReject");
    
  }

  IEnumerator RotateRandalReject()
  {
    // The first call uses mDuelRejectFirstTimeEventID, and every later call uses
    // mDuelRejectEventID.
    int rejectEventID = mDuelRejectEventID;
    if (mvRejectedFirstTime)
    {
      mvRejectedFirstTime = false;
      rejectEventID = mDuelRejectFirstTimeEventID;
    }
    CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
    yield return null;
    CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
    Persistence.GetEvent(rejectEventID).ExecuteActions(IEvent.EventMode.NORMAL, RejectEventCallback);    
  }
  #endregion

public void SetSilent(MessageInfo.MessageParameters parameters)
{
    // With no parameter, nothing changes and the callback still runs.
    if(parameters.mParameters == null || parameters.mParameters.Length == 0)
    {
        parameters.mCallback();
        return;
    }

    // "0" shows Traficante Silencioso_5 and hides the dancing zone. Any other value does the
    // reverse; for example, "1" enables Traficante Silencioso_Bailando5.
    if(parameters.mParameters[0] == "0")
    {
		IZonesManager.SetZoneStatus ("Traficante Silencioso_Bailando5", false);
		IZonesManager.SetZoneStatus ("Traficante Silencioso_5", true);
		IZonesManager.SetZoneVisibility ("Traficante Silencioso_Bailando5", false);
		IZonesManager.SetZoneVisibility ("Traficante Silencioso_5", true);
    }
    else
    {
		IZonesManager.SetZoneStatus ("Traficante Silencioso_Bailando5", true);
		IZonesManager.SetZoneStatus ("Traficante Silencioso_5", false);
		IZonesManager.SetZoneVisibility ("Traficante Silencioso_Bailando5", true);
		IZonesManager.SetZoneVisibility ("Traficante Silencioso_5", false);
    }

    parameters.mCallback();
}

}
