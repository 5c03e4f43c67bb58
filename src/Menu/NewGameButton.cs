/*
 * Starts a new game. When game data already exists, it first asks for confirmation, because
 * starting wipes that data.
 */
using UnityEngine;

public class NewGameButton : MenuButton 
{	
	public ConfirmationWindow mWindow;
	
	public override void  Startup (){}
	
	public override void Execute ()
	{
		if (GameData.GetInstance() != null)
		{
			mWindow.SetActive(MenuInternationalization.GetPhrase(1037),new ConfirmationWindow.ModalCallback(EffectiveExecute));
		}
		else
		{
			EffectiveExecute(true);
		}
	}
	
	public void EffectiveExecute(bool modal)
	{
		// A declined dialog passes false here, and nothing is reset.
		if (!modal)
			return;

		ActionManager.Reset ();
		GameData.StatesClean(true,true);
		GameData.RemoveInstance();
		
		MenuController.DisableMenu();
		MenuController.StartGame();
	}
}
