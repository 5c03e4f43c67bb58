/*
 * Closes the controls screen. When a MenuController instance exists, it hides every renderer and
 * collider under the controls root, undoing what ControlsButton showed, then moves the menu to
 * mPosition.
 */
using UnityEngine;

public class ExitControlsButton : MenuButton
{
	public Transform mControlsScreens;
	public string mPosition = string.Empty;

	public override void Startup ()
	{
	}

	public override void Execute ()
	{
		if(MenuController.GetInstance() == null) return;
		
		CloseControlsScreen();
		MenuController.SetInstancePosition(mPosition);		
	}
	
	public void CloseControlsScreen()
	{
		Renderer[] rtemp = mControlsScreens.GetComponentsInChildren<Renderer>();
		Collider[] ctemp = mControlsScreens.GetComponentsInChildren<Collider>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = false;
		for(int i = ctemp.Length - 1; i >= 0; i--) ctemp[i].enabled = false;
		
	}
}
