/*
 * Saves the fullscreen checkbox state, writes the configuration out at once, then applies the
 * state to the screen.
 */
using UnityEngine;

public class FullscreenCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return "Fullscreen";
	}
	
	public override void Execute(bool status)
	{
		
		GameConfiguration.SetBool(GetString(), status);
		GameConfiguration.WriteConfig();
		Screen.fullScreen = status;
	}

}
