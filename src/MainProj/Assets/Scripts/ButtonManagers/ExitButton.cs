using UnityEngine;

public class ExitButton :  MenuButton
{
	public ConfirmationWindow mWindow;
	
	public override void Startup()
	{
	}
	
	public override void Execute()
	{
		// look for a window first, since there might be a scene where this does not
		// occur
		if(MenuController.GetInstance() == null) {
			ExitCallback(false);
			return;
		}
		mWindow.SetActive(MenuInternationalization.GetPhrase(1036), ExitCallback);
	}
	
	// Quit the game
	public void ExitCallback(bool modal) {
		// You said no
		if(!modal) return;
		if (GameData.GetInstance() != null) {
			GameData.Quit();	
		} else {
			Application.Quit();	
		}
	}
}
