/*
 * Tracks the doctor's party preparations through saved values and GameData flags, and picks which
 * persisted event to run. Placing components bumps a saved counter: the first sets one flag and
 * the fourth sets the "all placed" flag. Handing over the cake sets the cake flag. When both are
 * done, PartyIsReadyEvent runs. Entering the door or talking to Margaret runs the same four-way
 * check with a different event id and facing. Every entry point stores the caller's callback in
 * the single shared mvCallback. The chain ends in EndEventCallback or EndPhraseCallback, which
 * invokes it, so only one check may be in flight at a time.
 */
using UnityEngine;
public class DoctorPartyChecker_5 : MonoBehaviour {
  public int mPartyIsReadyEventID;
  public int mStartCheckEventID;
  public int mStartCheckTalkMargaretEventID;
  public int mAllComponentsPutEventID;
  public int mGiveCakeEventID;
  public int mRandalNeedsCakeEventID;
  public int mRandalNeedToPrepareComponentsEventID;
  public int mRandalNeedsComponentsAndCakeEventID;
  public int mRandalPhraseHasNothingDoneToTheParty;

  public int mCakeIventoryObjectID;

  /// <summary>
  /// Shared by every entry point; each Run method overwrites it, and the end callbacks invoke it.
  /// </summary>
  private MultiplexedAnimation.Callback mvCallback;

  /// <summary>
  /// The count survives saves because it is kept in SaveGameManager. For example, with no saved key
  /// the count goes 0 → 1, so it is stored as 1, the first-component flag is set, and the caller
  /// resumes at once.
  /// </summary>
  public void RunCheckPartyComponents (MessageInfo.MessageParameters parameters) {
    mvCallback = parameters.mCallback;

    int lComponentsCounter = 0;
    if (SaveGameManager.ContainsKey ("doctorPartyComponentsCount")) {
      lComponentsCounter = SaveGameManager.GetInt ("doctorPartyComponentsCount");
    }

    lComponentsCounter++;

    SaveGameManager.SetInt ("doctorPartyComponentsCount", lComponentsCounter);

    // Counts 2 and 3, and any count above 4, only return control; only counts 1 and 4 change
    // flags.
    if (lComponentsCounter == 1) {
      GameData.SetVariable ("ColocadoPrimerComponenteFiesta_5");
      mvCallback.Invoke();
    } else if (lComponentsCounter == 4) {
      GameData.SetVariable ("ColocadosTodosComponentesFiesta_5");
      // At the fourth component, the cake flag decides between the "all components placed" event
      // and the finished-party event.
      bool lHasCake = GameData.IsSetVariable ("TartaCumpleanyosEntregada_5");
      if (!lHasCake) {
        CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
        Persistence.GetEvent (mAllComponentsPutEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
      } else {
        PartyIsReadyEvent ();
      }
    } else {
      mvCallback.Invoke();
    }
  }

  /// <summary>
  /// The cake flag is set before the check, so a later fourth component finds the cake already
  /// delivered and goes straight to PartyIsReadyEvent.
  /// </summary>
  public void RunCheckPartyCake (MessageInfo.MessageParameters parameters) {
    mvCallback = parameters.mCallback;
    GameData.SetVariable ("TartaCumpleanyosEntregada_5");
    bool lCheckAllComponentsPut = GameData.IsSetVariable ("ColocadosTodosComponentesFiesta_5");
    if (!lCheckAllComponentsPut) {
      Persistence.GetEvent (mGiveCakeEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
    } else {
      // The fixed nav-mesh polygon is enabled only on this path. The path through
      // RunCheckPartyComponents does not enable it.
      NavMeshStructure.SetPolygonStatus (2, true);
      PartyIsReadyEvent ();
    }
  }

  /// <summary>
  /// Entry for the door trigger; the Margaret entry runs the same decision with its own event id
  /// and facing.
  /// </summary>
  public void RunCheckWhatHasDoneRandalToThePartyEnterDoor (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    CheckWhatHasDoneRandalToThePartyEnterDoor ();
  }

  public void RunCheckWhatHasDoneRandalToThePartyTalkMargaret (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    CheckWhatHasDoneRandalToThePartyTalkMargaret ();
  }

  public void CheckWhatHasDoneRandalToThePartyEnterDoor(){
    bool lCheckAllComponentsPut = GameData.IsSetVariable ("ColocadosTodosComponentesFiesta_5");
    bool lHasCake = GameData.IsSetVariable ("TartaCumpleanyosEntregada_5");
    bool lCompPutOne = GameData.IsSetVariable ("ColocadoPrimerComponenteFiesta_5");

    // The cases are tried in order: both done, components only, cake only, at least one component
    // but no cake, and finally nothing done. The last case is reached only when no flag is set.
    if (lCheckAllComponentsPut && lHasCake) {
      PartyIsReadyEvent ();
    }else if(lCheckAllComponentsPut && !lHasCake){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
      // The start-check event runs first; its callback then chains to the specific follow-up
      // event, which finally returns through EndEventCallback.
      Persistence.GetEvent (mStartCheckEventID).ExecuteActions (IEvent.EventMode.NORMAL, PartyComponentsPutButNotCakeEventCallback, null);
    }else if(!lCheckAllComponentsPut && lHasCake){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
      Persistence.GetEvent (mStartCheckEventID).ExecuteActions (IEvent.EventMode.NORMAL, NotPartyComponentsPutButCakeEventCallback, null);
    }else if(!lCheckAllComponentsPut && !lHasCake && lCompPutOne){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
      Persistence.GetEvent (mStartCheckEventID).ExecuteActions (IEvent.EventMode.NORMAL, NotPartyComponentsPutAndNotCakeEventCallback, null);
    } else {
      // When nothing is done, the player is disabled and puppeted while a phrase plays;
      // EndPhraseCallback undoes both before returning control.
      CharacterController2D.GetCharacter ().SetStatus (false);
      CharacterController2D.GetCharacter ().FastPuppetSwitch (true, IEvent.EventMode.NORMAL, null);
      AudioSource aSource = new AudioSource ();
      Vector2 temp = DialogAction.ShowPhrase (mRandalPhraseHasNothingDoneToTheParty,false,false,ref aSource, EndPhraseCallback, true, true, true, false, 0.1f);
    }
  }

  /// <summary>
  /// Same table as the door check, but the player faces BACK_RIGHT and the Margaret start event is
  /// used. The chained follow-ups still turn the player to FRONT_RIGHT.
  /// </summary>
  public void CheckWhatHasDoneRandalToThePartyTalkMargaret(){
    bool lCheckAllComponentsPut = GameData.IsSetVariable ("ColocadosTodosComponentesFiesta_5");
    bool lHasCake = GameData.IsSetVariable ("TartaCumpleanyosEntregada_5");
    bool lCompPutOne = GameData.IsSetVariable ("ColocadoPrimerComponenteFiesta_5");

    if (lCheckAllComponentsPut && lHasCake) {
      PartyIsReadyEvent ();
    }else if(lCheckAllComponentsPut && !lHasCake){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.BACK_RIGHT, true);
      Persistence.GetEvent (mStartCheckTalkMargaretEventID).ExecuteActions (IEvent.EventMode.NORMAL, PartyComponentsPutButNotCakeEventCallback, null);
    }else if(!lCheckAllComponentsPut && lHasCake){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.BACK_RIGHT, true);
      Persistence.GetEvent (mStartCheckTalkMargaretEventID).ExecuteActions (IEvent.EventMode.NORMAL, NotPartyComponentsPutButCakeEventCallback, null);
    }else if(!lCheckAllComponentsPut && !lHasCake && lCompPutOne){
      CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.BACK_RIGHT, true);
      Persistence.GetEvent (mStartCheckTalkMargaretEventID).ExecuteActions (IEvent.EventMode.NORMAL, NotPartyComponentsPutAndNotCakeEventCallback, null);
    } else {
      CharacterController2D.GetCharacter ().SetStatus (false);
      CharacterController2D.GetCharacter ().FastPuppetSwitch (true, IEvent.EventMode.NORMAL, null);
      AudioSource aSource = new AudioSource ();
      Vector2 temp = DialogAction.ShowPhrase (mRandalPhraseHasNothingDoneToTheParty,false,false,ref aSource, EndPhraseCallback, true, true, true, false, 0.1f);
    }
  }

  /// <summary>
  /// Chained after a start-check event; the canceled flag is ignored and the follow-up always runs.
  /// </summary>
  public void PartyComponentsPutButNotCakeEventCallback(bool canceled) {
    CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
    Persistence.GetEvent (mRandalNeedsCakeEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
  }
  public void NotPartyComponentsPutButCakeEventCallback(bool canceled) {
    CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
    Persistence.GetEvent (mRandalNeedToPrepareComponentsEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
  }
  public void NotPartyComponentsPutAndNotCakeEventCallback(bool canceled) {
    CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
    Persistence.GetEvent (mRandalNeedsComponentsAndCakeEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
  }

  /// <summary>
  /// Sets "FiestaDoctorPreparada_5" before the event runs, so the event's actions can already see
  /// it.
  /// </summary>
  public void PartyIsReadyEvent () {
    GameData.SetVariable ("FiestaDoctorPreparada_5");
    CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, true);
    Persistence.GetEvent (mPartyIsReadyEventID).ExecuteActions (IEvent.EventMode.NORMAL, EndEventCallback, null);
  }

  public void EndEventCallback (bool canceled) {
    mvCallback.Invoke();
  }

  /// <summary>
  /// Reverses the puppet switch and status change of the "nothing done" branch, in the opposite
  /// order, before resuming the caller.
  /// </summary>
  public void EndPhraseCallback () {
    CharacterController2D.GetCharacter ().FastPuppetSwitch (false, IEvent.EventMode.NORMAL, null);
    CharacterController2D.GetCharacter ().SetStatus (true);
    mvCallback.Invoke();
  }
}
