// Inventory object ids that scripts name (InventoryObject.mID)
public class InventoryData
{
	public enum eInventory
	{
		DAGA_CEREMONIAL = 700
	}
}
