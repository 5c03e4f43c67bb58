/*
 * Saves the scroll-wheel checkbox state and, when an inventory instance exists, switches its
 * scroll-wheel use to match.
 */
using UnityEngine;

public class ScrollInventoryCBAction : CheckBoxAction
{	
	public static string GetString()
	{
		return "ScrollInventory";
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(GetString(), status);
		if(Inventory.GetInstance() == null) return;
		Inventory.GetInstance().UseScrollWheel = status;
	}
}
