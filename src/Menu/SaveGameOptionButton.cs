/*
 * One component acts as the save, load or erase action for the slot picked in the saved-game grid,
 * depending on mMode. It registers for selection changes and shows or hides itself to match the
 * chosen slot. Overwrite, erase and most loads go through the confirmation window, whose callback
 * gets the answer. The slot name waits in mModalPendingString until that callback runs.
 */
using UnityEngine;

public class SaveGameOptionButton : MenuButton 
{
	public enum Mode
	{
		Save,
		Load,
		Erase
	}
	
	public ConfirmationWindow mConfirmationDialog;
	
	public Mode mMode = Mode.Load;
	
	/// <summary>
	/// Shared by all instances, so the load button can see when any save button last saved.
	/// </summary>
	protected static float mLastSave = 0;
	
	private SavedGameButton mvLastSelectedGame = null;
	
	private string mModalPendingString = string.Empty;
	
	public void NotificationCallback(SavedGameButton sgb)
	{
		mvLastSelectedGame = sgb;
		
		// With no selection, the button is hidden. Saving is also hidden while no game is in
		// progress.
		if (sgb == null ||( GameData.sInstance == null && mMode == Mode.Save))
		{
			SetVisibilityStatus(false);
			return;
		}
		
		// Empty slots accept only saves. A filled slot allows all three actions.
		if (sgb.IsEmpty())
		{
			if (mMode == Mode.Save)
				SetVisibilityStatus(true);
			else
				SetVisibilityStatus(false);
		}
		else
		{
			SetVisibilityStatus(true);
		}
	}
	
	public override void  Startup ()
	{
		base.Startup ();
		
		SetVisibilityStatus(false);
		SavedGameButton.AddSelectionChangeCallback(NotificationCallback);
	}
	
	public override void Execute()
	{
		switch (mMode)
		{
		case Mode.Save: 
			{
				if (GameData.sInstance == null || mvLastSelectedGame == null)
					return;

				// A filled slot asks before overwriting. An empty slot is saved at once, named by
				// a new timestamp.
				if(mvLastSelectedGame.mSavedGameName.Length > 0)
				{
					mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1032),new ConfirmationWindow.ModalCallback(OverwriteGame));
					mModalPendingString = mvLastSelectedGame.mSavedGameName;
				}
				else
				{
					mLastSave = Time.time;
					SaveGameManager.SaveGame(SaveGameManager.GetCurrentTimeStamp());
				}
				
				// This runs right after the dialog is shown, before the answer. Clearing the
				// selection notifies listeners with null, which hides the option buttons.
				SavedGameButton.ClearSelection();
				SavedGameButton.UpdateButtons();
			}
			break;
		case Mode.Load: 
			{
				// Loading from the MenuTest scene, or within two seconds of a save, skips the
				// confirmation.
				if (Application.loadedLevelName == "MenuTest" || 
				    Time.time - mLastSave < 2.0f)
				{
					EffectiveLoad(true);
				}
				else
				{
					mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1035),new ConfirmationWindow.ModalCallback(EffectiveLoad));
				}
			}
			break;
		case Mode.Erase:
			{
				if(mvLastSelectedGame.mSavedGameName.Length > 0)
				{
					mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1031),new ConfirmationWindow.ModalCallback(EraseGame));
					mModalPendingString = mvLastSelectedGame.mSavedGameName;
				}
			}
			break;
		default:
			break;
			
		}
	}
	
	public void EffectiveLoad(bool result)
	{
		if (!result)
			return;
		
		SavedGameButton selectedGame = SavedGameButton.GetSelected();
		if (selectedGame != null)
		{
			selectedGame.Load();
		}
		
	}
	
	public void OverwriteGame(bool result)
	{
		if (result && !string.IsNullOrEmpty(mModalPendingString))
		{
			SaveGameManager.SaveGame(mModalPendingString);
			mLastSave = Time.time;
			SavedGameButton.ClearSelection();
			SavedGameButton.UpdateButtons();
		}
		
		mModalPendingString = string.Empty;
	}
	
	public void EraseGame(bool result)
	{
		if (result && !string.IsNullOrEmpty(mModalPendingString))
		{	
			SavedGameButton.EraseGame(mModalPendingString);
			SavedGameButton.ClearSelection();
			SavedGameButton.UpdateButtons();
		}
		mModalPendingString = string.Empty;
	}
	
	protected void SetVisibilityStatus(bool visible)	
	{
		// A destroyed Unity object compares equal to null, so a callback that arrives after
		// destruction does nothing.
		if(this == null)
			return;
		
		// In the barCinematica scene, the save button stays hidden and unclickable whatever was
		// requested.
		if (mMode == Mode.Save && Application.loadedLevelName == "barCinematica")
		{
			collider.enabled = false;
			SetRenderersStatus(false);
			return;
		}
		
		if (collider != null)
		{
			collider.enabled = visible;
		}
		
		SetRenderersStatus(visible);
	}
	
	public void SetRenderersStatus(bool status)
	{
		if (renderer != null)
		{
			renderer.enabled = status;
		}
		
		Renderer[] tempArray = GetComponentsInChildren<Renderer>();
		
		for (int i = 0; i < tempArray.Length; i++)
		{
			tempArray[i].enabled = status;
		}
	}
}
