/*
 * Saves the aid setting before looking for an IZonesManager, so the setting persists even with no
 * manager, then applies it when one exists.
 */
using UnityEngine;

public class IZonesAidCBAction : CheckBoxAction
{
	public static string GetString() 
	{
		return IZonesManager.kAIDString;
	}
	
	public override void Execute(bool status)
	{
		IZonesManager izm = IZonesManager.GetIZonesManager();
		GameConfiguration.SetBool(GetString(), status);
		if(izm == null) return;
		
		izm.SetAidAvailability(status);
	}
	
}
