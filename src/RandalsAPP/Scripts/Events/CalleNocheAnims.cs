/*
 * Calls the message callback first, then empties the inventory, re-adds mInventoryObjectsToCarry
 * with notifications off, and sets the Monday number to 6.
 */
using UnityEngine;

public class CalleNocheAnims : MonoBehaviour
{
	public int[] mInventoryObjectsToCarry;

	public void ClearInventory(MessageInfo.MessageParameters parameters)
	{
		parameters.mCallback();

		Inventory.EmptyInventory();
		Inventory.GetInstance().SetNotificationStatus(false);

		// Walks the array from last to first, so with {5, 9} object 9 is carried before 5.
		for(int i = mInventoryObjectsToCarry.Length-1;i >= 0;i--)
		{
			Inventory.GetInstance().CarryObject(mInventoryObjectsToCarry[i]);
		}

		Inventory.GetInstance().SetNotificationStatus(true);

		GameData.SetMondayNumber(6);
	}
}
