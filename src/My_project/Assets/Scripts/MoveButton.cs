/*
 * Menu button that glides the menu camera to the stop named mPosition through
 * MenuController.MoveTo. Unless the target is "Games", it also clears the saved-game selection
 * when leaving "Games" and optionally writes the configuration.
 */
using UnityEngine;
using System.Collections;

public class MoveButton : MenuButton 
{
	public string mPosition = string.Empty;
	public bool mSaveGameConfiguration = false;
	
	public override void Startup ()
	{
	}
	
	
	public override void Execute()
	{
		if(mPosition == "Games")
		{
			MenuController.MoveTo(mPosition);
			return;
		}
		
		MenuController.MoveTo(mPosition);
		
		if (mAffectedPosition == "Games") 
		{
			SavedGameButton.ClearSelection();
		}
		
		if(mSaveGameConfiguration)
			GameConfiguration.WriteConfig();
	}

	/// <summary>
	/// Refreshes the save list and buttons first, then waits 0.5 s before moving.
	/// </summary>
	private IEnumerator DelayedOpenSaveGames()
	{
		MenuController.UpdateSavedGames();
		SavedGameButton.UpdateButtons();
		SavedGamePageButton.ResetPage();
		
		//Wait 0.5 secs to avoid clip cut and retrigger
		yield return new WaitForSeconds(0.5f);
		MenuController.MoveTo(mPosition);
	}
}
