/*
 * Runs a three-stage colour puzzle. Activating the fireplace mechanism opens a timed window, each
 * colour button press reveals clickable books for the current stage, and book clicks are counted
 * toward a pass or a failure. Calls share sequenceNumber (1 to 3), the current and previous
 * colour, and the click count, while GameData flags named securityMechanismActivatedDrawer_N
 * mirror the active stage. Passing stage 3 unlocks the key and grants an achievement only if the
 * failure flag is unset, and a failure or a level reload resets everything to stage 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MortimersSecurityMechanism : MonoBehaviour
{
	public InteractiveZone redButton;
	public InteractiveZone greenButton;
	public InteractiveZone blueButton;

	public InteractiveZone mFireplaceWoodenMechanismActivated;

	/// <summary>
	/// The Show methods index this array directly up to 8, so it needs at least nine entries.
	/// Indices 0, 3 and 8 are the red choices, 4 is blue, 5 is green, 2 is brown, 7 is yellow, and
	/// 1 and 6 are grey, as the methods below use them.
	/// </summary>
	public InteractiveZone[] books;

	int booksPressed = 0;
	bool sequenceOK = false;
	public float securityMechanismWaitSeconds = 10f;
	/// <summary>
	/// Current stage, 1 to 3, which is also the suffix of the drawer flag and of the
	/// IndicadorNumero_3_N zone that is shown.
	/// </summary>
	int sequenceNumber = 1;
	/// <summary>
	/// Number of clicks after which PressBook judges the stage: 3 for stages 1 and 2, 4 for stage
	/// 3.
	/// </summary>
	int booksNeededToPress = 3;
	string currentButtonPressed = string.Empty;
	string previousColorSelected = string.Empty;

	public MortimersSecurityButtonsCamera buttonsCamera;

	private MultiplexedAnimation.Callback mCallback;

	/// <summary>
	/// Sets the stage-1 flag, shows the activated mechanism, disables the wooden zone and starts
	/// the timer. The callback runs at once, not when the timer ends.
	/// </summary>
	public void RunActivateSecurityMechanism(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("securityMechanismActivatedDrawer_1");
		mFireplaceWoodenMechanismActivated.SetVisibility(true);
		SoundReference.Play("empujar madera");
		SoundReference.Play("click abierto");
		SoundReference.Play("tictac");
		sequenceNumber = 1;
		ShowSequenceNumber ();
		IZonesManager.SetZoneStatus("madero", false);
		StartCoroutine("SecurityMechanismWait");
		
		parameters.mCallback();
	}
	
	/// <summary>
	/// After the wait, undoes the activation and records a failure unless DrawerOpened is set by
	/// then.
	/// </summary>
	IEnumerator SecurityMechanismWait()
	{
		yield return new WaitForSeconds(securityMechanismWaitSeconds);
		
		SoundReference.Stop("tictac");

		if (!GameData.IsSetVariable("DrawerOpened"))
		{
			GameData.UnsetVariable("securityMechanismActivatedDrawer_1");
			IZonesManager.SetZoneStatus("madero", true);
			mFireplaceWoodenMechanismActivated.SetVisibility(false);

			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
				GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");
		}
	}

	private void ShowSequenceNumber ()
	{
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_1", false);
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_2", false);
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_3", false);
		// Only the current stage's indicator stays visible, so sequenceNumber 2 shows
		// IndicadorNumero_3_2.
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_" + sequenceNumber.ToString(), true);
	}

	/// <summary>
	/// Hides and disables every book and clears the click count and the success latch, so the next
	/// stage starts from zero.
	/// </summary>
	private void RestoreBooksPressed()
	{
		foreach(InteractiveZone book in books)
		{
			book.SetStatus(false);
			book.SetVisibility(false);
		}
		booksPressed = 0;
		sequenceOK = false;
	}

	private void PassSequence()
	{
		RestoreBooksPressed();
		// Saved before the stage advances so that stage 2 can show a book of the colour chosen in
		// stage 1.
		previousColorSelected = currentButtonPressed;

		if (sequenceNumber == 3)
		{
			SoundReference.Play("abrir trampilla");
			GameData.SetVariable("MortimersKeyUnlocked");
			GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber.ToString());
			IZonesManager.SetZoneVisibility("panelsuelto", false);
			IZonesManager.SetZoneStatus("panelsuelto", false);
			IZonesManager.SetZoneVisibility("llaveVitrina_3", true);
			IZonesManager.SetZoneStatus("llaveVitrina_3", true);
			IZonesManager.SetZoneVisibility("cajonLlaveVitrina_3", true);
			mFireplaceWoodenMechanismActivated.SetVisibility(false);

			
			// The achievement requires that no failure was ever recorded by the timer, a wrong
			// stage or a reload.
			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
				SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_15_BOOKS_SECURITYMECHANISM_ONE_TRY);
		}
		else
		{
			SoundReference.Play("click abierto");
			// Moves the drawer flag from N to N+1; leaving stage 1 unsets _1 and sets _2.
			GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber.ToString());
			sequenceNumber++;
			GameData.SetVariable("securityMechanismActivatedDrawer_" + sequenceNumber.ToString());
			ShowSequenceNumber ();
		}

	}
	
	/// <summary>
	/// Returns to stage 1, clears DrawerOpened and the colour history, re-enables the wooden zone
	/// and restores all three buttons so a colour can be picked again.
	/// </summary>
	private void FailSequence()
	{
		RestoreBooksPressed();
		sequenceNumber = 1;
		ShowSequenceNumber ();
		booksNeededToPress = 3;
		currentButtonPressed = string.Empty;
		previousColorSelected = string.Empty;
		IZonesManager.SetZoneStatus("madero", true);
		mFireplaceWoodenMechanismActivated.SetVisibility(false);

		GameData.UnsetVariable("DrawerOpened");
		
		SoundReference.Play("empujar madera");
		SoundReference.Play("cerrando");

		redButton.SetVisibility(true);
		redButton.SetStatus(true);
		greenButton.SetVisibility(true);
		greenButton.SetStatus(true);
		blueButton.SetVisibility(true);
		blueButton.SetStatus(true);



	}

	private void ShowBlueBook ()
	{
		books [4].SetStatus(true);
		books [4].SetVisibility(true);
	}

	private void ShowGreenBook ()
	{
		books [5].SetStatus(true);
		books [5].SetVisibility(true);
	}

	private void ShowRandomRedBook ()
	{
		// With int arguments Random.Range excludes the upper bound, so it draws 0, 1 or 2, which
		// map to book 0, 3 or 8.
		int redBook = Random.Range (0, 3);
		if (redBook == 1) {
			redBook = 3;
		} else if (redBook == 2) {
			redBook = 8;			
		}

		books [redBook].SetStatus (true);
		books [redBook].SetVisibility (true);
	}

	private void ShowRandomGreyBook ()
	{
		// Draws 0 or 1, which map to book 1 or 6.
		int greyBook = Random.Range(0,2);
		if(greyBook == 0)
		{
			greyBook = 1;
		}
		else if(greyBook == 1)
		{
			greyBook = 6;
		}

		books [greyBook].SetStatus (true);
		books [greyBook].SetVisibility (true);
	}

	private void ShowBrownBook ()
	{
		books [2].SetStatus (true);
		books [2].SetVisibility (true);
	}

	private void ShowYellowBook ()
	{
		books [7].SetStatus (true);
		books [7].SetVisibility (true);
	}

	private void ShowRandomNotPrimaryColorBook ()
	{
		// Draws 0 to 3, which map to books 1, 2, 6 or 7, the grey, brown and yellow slots.
		int randomBook = Random.Range (0, 4);
		if (randomBook == 0) {		
			randomBook = 1;
		} else if(randomBook == 1) {	
			randomBook = 2;
		} else if (randomBook == 2) {
			randomBook = 6;
		} else if (randomBook == 3) {
			randomBook = 7;
		}

		books [randomBook].SetStatus (true);
		books [randomBook].SetVisibility (true);
	}

	private void ShowCurrentButtonPressedBook ()
	{
		// A colour string other than red, blue or green reveals nothing.
		switch (currentButtonPressed) {
			case "red":
				ShowRandomRedBook();
				break;
			case "blue":
				ShowBlueBook();
				break;
			case "green":
				ShowGreenBook();
				break;
		}
	}

	private void ShowPreviousColorSelectedBook ()
	{
		// In stage 2 this is the colour chosen in stage 1.
		switch (previousColorSelected) {
			case "red":
				ShowRandomRedBook();
				break;
			case "blue":
				ShowBlueBook();
				break;
			case "green":
				ShowGreenBook();
				break;
		}
	}

	/// <summary>
	/// Expects mParameters[1] to be "red", "blue" or "green". The chosen button is hidden and
	/// disabled until FailSequence restores it, so each colour can be used once per run. The books
	/// appear only after the coroutine's delay.
	/// </summary>
	public void PressButton(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber.ToString());

		currentButtonPressed = parameters.mParameters[1];

		switch (currentButtonPressed) {
		case "red":		
			redButton.SetStatus(false);
			redButton.SetVisibility(false);
			break;
		case "blue":	
			blueButton.SetStatus(false);
			blueButton.SetVisibility(false);
			break;
		case "green":
			greenButton.SetStatus(false);
			greenButton.SetVisibility(false);
		break;
		}

		StartCoroutine("PressButtonCallback");
	}
	
	/// <summary>
	/// Waits one second, then reveals the stage's books. Stage 1 shows a red, the blue and the
	/// green book. Stage 2 shows the current colour, the previous colour and a random non-primary
	/// book. Stage 3 shows the current colour plus brown, yellow and a grey, and needs four clicks.
	/// </summary>
	IEnumerator PressButtonCallback()
	{
		yield return new WaitForSeconds(1.0f);

		switch (sequenceNumber) {
			case 1:
				ShowRandomRedBook();
				ShowBlueBook();
				ShowGreenBook();
				booksNeededToPress = 3;
				break;
			case 2:
				ShowCurrentButtonPressedBook();
				ShowPreviousColorSelectedBook();
				ShowRandomNotPrimaryColorBook();
				booksNeededToPress = 3;
				break;
			case 3:
				ShowCurrentButtonPressedBook();			
				ShowBrownBook();
				ShowYellowBook();
				ShowRandomGreyBook();
				booksNeededToPress = 4;
				break;
		}
		
		SoundReference.Play ("cerrar cajon");
		// ReturnMainCamera invokes the camera's own callback before this one runs.
		buttonsCamera.ReturnMainCamera();
		mCallback();
	}

	/// <summary>
	/// Every click counts. A stage passes only if the click whose position equals sequenceNumber
	/// was on a book of the chosen colour. For example, in stage 2 with blue chosen, the second
	/// click must carry "blue", and a blue click at position 1 or 3 does not help.
	/// </summary>
	public void PressBook(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		string buttonType = parameters.mParameters[1];

		booksPressed++;

		// Once set, sequenceOK stays true for the rest of the stage and is cleared only by
		// RestoreBooksPressed.
		if (booksPressed == sequenceNumber && currentButtonPressed.Equals(buttonType))
		{
			sequenceOK = true;
		}
		
		// The stage is judged only when the click count reaches exactly booksNeededToPress.
		if (booksPressed == booksNeededToPress)
		{
			if (sequenceOK)
			{
				PassSequence();
			}
			else
			{
				if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
					GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");

				FailSequence();
			}
		}
		
		// Runs on every click, whether or not the stage was judged.
		mCallback();
	}

	/// <summary>
	/// If a stage or the open drawer was in progress when the level loaded, records it as a
	/// failure. It then clears all stage flags and resets through FailSequence.
	/// </summary>
	public void RunResetSecurityMechanismOnLevelLoad(MessageInfo.MessageParameters parameters)
	{
		if ( GameData.IsSetVariable("securityMechanismActivatedDrawer_1") ||
		     GameData.IsSetVariable("securityMechanismActivatedDrawer_2") ||
		     GameData.IsSetVariable("securityMechanismActivatedDrawer_3") ||
		     GameData.IsSetVariable("DrawerOpened"))
		{
			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
				GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");
		}

		GameData.UnsetVariable("securityMechanismActivatedDrawer_1");
		GameData.UnsetVariable("securityMechanismActivatedDrawer_2");
		GameData.UnsetVariable("securityMechanismActivatedDrawer_3");
		FailSequence();
		parameters.mCallback();
	}
}
