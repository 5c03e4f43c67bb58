/*
 * Runs a shuffled multiple-choice test and, once the player passes, sets HALCanBeBroken_4 and
 * shows sparks. RunHALTest stores the caller's callback and asks questions in order: a headline
 * phrase, then a dialog whose chosen option is compared to the expected one and answered by a game
 * event, whose completion asks the next question or, after enough consecutive correct answers,
 * starts the sparks sequence. Running out of questions plays the failure event.
 * ContinueBrokeHALTimeLapse then restarts the test from a fixed spot or, if HALIsBroken_4 is set,
 * ends it.
 */
using UnityEngine;
using System;
using System.Collections;

public class HALTest : MonoBehaviour {
	/// <summary>
	/// Parallel per-question arrays: entry i of correctAnswersList is the option expected for
	/// dialog dialogList[i], whose headline phrase is questionHeadlineList[i]; ArraysShuffle keeps
	/// the three aligned.
	/// </summary>
	public int[] correctAnswersList;
	public int[] dialogList;
	public int[] questionHeadlineList;
	/// <summary>
	/// correctResponseList is indexed by the running count of correct answers; wrongResponseList is
	/// used in turn, wrapping after maxWrongAnswers entries. Neither is shuffled.
	/// </summary>
	public int[] correctResponseList;
	public int[] wrongResponseList;
	public int endWrongTestEventID;
	public int newTestStartEventID;
	/// <summary>
	/// numberOfQuestions caps how many questions are asked; maxCorrectAnswers is how many correct
	/// answers in a row pass the test.
	/// </summary>
	public int numberOfQuestions;
	public int maxCorrectAnswers;
	public int maxWrongAnswers;
	public int wrongEndDialogRestartOption;
	public int mRestartHALTestPhraseID;
	public float HALCanBeBrokenTimeLapseSeconds;
	public Vector3 mRandalGoesToPosition;
	public tk2dAnimatedSprite HALCanBeBrokenSparksAnimation;
	
	int correctAnswersSelected = 0;
	int wrongAnswersSelected = 0;
	int currentQuestion = 0;
	
	AudioSource audioSource;
	Vector2 phraseData;
	
	MultiplexedAnimation.Callback mCallback;	
	/// <summary>
	/// Set once the sparks sequence starts; CancelCallback does nothing until then.
	/// </summary>
	bool mvStartedProcess;
	
	//------------------------------------------
	public void	ArraysShuffle() {
		// Fisher–Yates shuffle applied with the same j to three arrays so their entries stay
		// paired; the loop length comes from correctAnswersList. With length 3, i=3 swaps index 2
		// with a random j in 0..2, i=2 swaps index 1 with j in 0..1, and i=1 ends the loop.
		System.Random r = new System.Random();
		
    	for (int i = correctAnswersList.Length; i > 1; i--) {
			int j = r.Next(i);
			int tmp1 = correctAnswersList[j];
			correctAnswersList[j] = correctAnswersList[i - 1];
			correctAnswersList[i - 1] = tmp1;
			
			int tmp2 = dialogList[j];
			dialogList[j] = dialogList[i - 1];
			dialogList[i - 1] = tmp2;
			
			int tmp3 = questionHeadlineList[j];
			questionHeadlineList[j] = questionHeadlineList[i - 1];
			questionHeadlineList[i - 1] = tmp3;
		}
	}
	
	void Awake() {
		StartCoroutine("WaitForGameData");
	}
	
	IEnumerator WaitForGameData() {
		while(GameData.GetInstance() == null) {
			yield return null;
		}
		
		// Starting the scene clears any leftover pass, and if HAL_Test4 was left active it is
		// swapped back for HAL_4, the same swap CancelCallback makes.
		GameData.UnsetVariable("HALCanBeBroken_4");

		if(IZonesManager.GetIZonesManager().GetZone("HAL_Test4") != null && 
			IZonesManager.GetIZonesManager().GetZone("HAL_Test4").GetStatus()){
			IZonesManager.SetZoneStatus("HAL_Test4", false);
			IZonesManager.SetZoneVisibility("HAL_Test4", false);
			IZonesManager.SetZoneStatus("HAL_4", true);
		}
	}
	
	//------------------------------------------	
	public void RunHALTest(MessageInfo.MessageParameters parameters) {
		mCallback = parameters.mCallback;
		
		ArraysShuffle();
		
		Debug.Log("HALTest.RunHALTest");
		StartTest();
	}
	
	//------------------------------------------	
	public void StopHALTest(MessageInfo.MessageParameters parameters) {
		// Also stops a running sparks sequence; the callback invoked is the one passed here, not
		// the stored one.
		StopAllCoroutines();
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		parameters.mCallback();
	}
	
	//------------------------------------------	
	public void StartTest() {
		correctAnswersSelected = 0;
		wrongAnswersSelected = 0;
		currentQuestion = 0;
		
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		ShowCurrentQuestion();
	}
	
	//------------------------------------------
	public void ShowCurrentQuestion() {
		// Each question pushes an input lock that EndHALTestEventCallback pops. When
		// currentQuestion reaches numberOfQuestions without a pass, the failure event ends the
		// test instead.
		if(currentQuestion < numberOfQuestions) {
			InputManager.Push(InputManager.LOCK_ACTION);
			phraseData = DialogAction.ShowPhrase(questionHeadlineList[currentQuestion], true, true, ref audioSource, ShowCurrentQuestionCoroutine, true);
		} else {
			Persistence.GetEvent(endWrongTestEventID).ExecuteActions(IEvent.EventMode.NORMAL, WrongEndHALTestEventCallback);
		}
	}
	
	//------------------------------------------
	public void ShowCurrentQuestionCoroutine() {
		DialogManager.ShowDialog(dialogList[currentQuestion], true, DialogQuestionCallback);
	}
	
	//------------------------------------------
	public void DialogQuestionCallback(int selectedOption) {
		// A wrong answer resets the correct count, so passing needs maxCorrectAnswers correct
		// answers in a row. With maxWrongAnswers = 3, wrong responses play entries 0, 1, 2, 0 and
		// so on.
		if(selectedOption == correctAnswersList[currentQuestion]) {
			Persistence.GetEvent(correctResponseList[correctAnswersSelected++]).ExecuteActions(IEvent.EventMode.NORMAL, EndHALTestEventCallback); 
		} else {
			GameData.SetVariable("HallTestFail");
			correctAnswersSelected = 0;
			Persistence.GetEvent(wrongResponseList[wrongAnswersSelected++]).ExecuteActions(IEvent.EventMode.NORMAL, EndHALTestEventCallback); 
			if(wrongAnswersSelected == maxWrongAnswers) 
				wrongAnswersSelected = 0;			
		}
		
		currentQuestion++;
	}
	
	//------------------------------------------
	public void EndHALTestEventCallback(bool canceled) {	
		InputManager.Pop();
		if(correctAnswersSelected == maxCorrectAnswers) {
			GameData.SetVariable("HALCanBeBroken_4");
			CharacterController2D.GetCharacter().SetSwitchLock(false);
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().SetStatus(true);
			InputManager.Pop();
			StartCoroutine("StartBrokeHALTimeLapse");
		} else {
			ShowCurrentQuestion();
		}
	}
	
	//------------------------------------------
	public void WrongEndHALTestEventCallback(bool canceled) {
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		mCallback();
	}
	
	//------------------------------------------
	public void NewTestStartEventCallback(bool canceled) {
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		mCallback();
	}
	
	//------------------------------------------
	IEnumerator StartBrokeHALTimeLapse() {
		// HallTestFail is set by any wrong answer, so the achievement unlocks only if no wrong
		// answer has set it.
		if(!GameData.IsSetVariable("HallTestFail"))
			SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_14_HALL_TEST_ONE_TRY);
		
		mvStartedProcess = true;
				
		SoundReference.Play("Hal Calentar");
		HALCanBeBrokenSparksAnimation.renderer.enabled = true;
		HALCanBeBrokenSparksAnimation.Play();
		// CancelCallback is registered with the action menu and HAL_Test4 replaces HAL_4 while the
		// sparks show; input stays locked for 0.8 s before event 81 runs.
		ActionMenu.GetInstance().SetCallback(CancelCallback);
		IZonesManager.SetZoneStatus("HAL_Test4", true);
		IZonesManager.SetZoneVisibility("HAL_Test4", true);
		IZonesManager.SetZoneStatus("HAL_4", false);
		InputManager.Push(InputManager.LOCK_ACTION);
		yield return new WaitForSeconds(0.8f);
		InputManager.Pop();
		
		Persistence.GetEvent(81).ExecuteActions(IEvent.EventMode.NORMAL, FinishedBrakingHAL);
	}
	
	//------------------------------------------
	public void FinishedBrakingHAL(bool cancelled) {
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}
	
	//------------------------------------------
	public void ContinueBrokeHALTimeLapse() {
		// Ends the sparks window. Without HALIsBroken_4 the test restarts, closing an open
		// inventory first and showing the restart phrase from its close callback; otherwise the
		// character is freed and the stored callback runs.
		InputManager.Push(InputManager.LOCK_ACTION);
		HALCanBeBrokenSparksAnimation.Stop();
		HALCanBeBrokenSparksAnimation.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		GameData.UnsetVariable("HALCanBeBroken_4");
		
		if(!GameData.IsSetVariable("HALIsBroken_4")) {
			SoundReference.Play("Hal Reset");
			if(Inventory.IsOpen()){
				Inventory.CloseInventory(RestarTestCloseInventoryCallback);
				InputManager.Push(InputManager.LOCK_ACTION);
			} else {
				InputManager.Push(InputManager.LOCK_ACTION);
				ShowRestartPhrase();
			}
		} else {
			InputManager.Push(InputManager.LOCK_ACTION);
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().SetStatus(true);
			CharacterController2D.GetCharacter().SetSwitchLock(false);
			mCallback();
		}
	}
	
	//------------------------------------------
	public void ShowRestartPhrase() {
		phraseData = DialogAction.ShowPhrase(mRestartHALTestPhraseID, true, true, ref audioSource, HALPhraseRestartCallback, true);
	}
	
	//------------------------------------------
	public void HALPhraseRestartCallback() {
		// Restart test sequence
		CheckRandalPositionAfterBeatingHAL();
	}
	
	//------------------------------------------
	public void CancelCallback(InteractiveZone zone) {
		// Only the zone with ID Charlie_DePie4, after the sparks sequence has started, gets past
		// these checks; it then undoes the sequence's zone swap and flag and stops every coroutine
		// on this component.
		if(!mvStartedProcess)
			return;
		
		if(zone.mID != "Charlie_DePie4" || zone.mID == "Charlie_ArreglandoHAL4")
			return;
		
		IZonesManager.SetZoneStatus("HAL_Test4", false);
		IZonesManager.SetZoneVisibility("HAL_Test4", false);
		IZonesManager.SetZoneStatus("HAL_4", true);
		GameData.UnsetVariable("HALCanBeBroken_4");
		HALCanBeBrokenSparksAnimation.Stop();
		HALCanBeBrokenSparksAnimation.renderer.enabled = false;
		StopAllCoroutines();
	}
	
	//------------------------------------------
	public void RestarTestCloseInventoryCallback() {
		ShowRestartPhrase();
	}
	
	//------------------------------------------
	public void RestartTestForceDestinationCallback(bool canceled) {
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		Persistence.GetEvent(newTestStartEventID).ExecuteActions(IEvent.EventMode.NORMAL, NewTestStartEventCallback);
	}
	
	//------------------------------------------
	private void CheckRandalPositionAfterBeatingHAL() {
		ActionManager.GetActionManager().AbortRegisteredRunningActions(IAction.SkipMode.CLICK);
		
		Inventory.GetInstance().SetSceneDropObjectMode(false);
		ActionMenu.GetInstance().Close();
		
		// If the character is not at mRandalGoesToPosition it walks there first and
		// RestartTestForceDestinationCallback starts the new-test event; otherwise the event runs
		// at once. Both paths end in NewTestStartEventCallback.
		if(CharacterController2D.GetCharacter().transform.position != mRandalGoesToPosition) {
		  CharacterController2D.GetCharacter().CancelSpeak();
		  CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		  CharacterController2D.GetCharacter().ForceDestination(mRandalGoesToPosition, false, false, RestartTestForceDestinationCallback);
		} else {
		  CharacterController2D.GetCharacter().SetStatus(false);
		  CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		  Persistence.GetEvent(newTestStartEventID).ExecuteActions(IEvent.EventMode.NORMAL, NewTestStartEventCallback);
		}
	}
}
