using UnityEngine;

// A drop mode of the scene, started by LevelAction ENTER_DROP_MODE with its mID. The player holds
// the inventory object mObjectID (none if -1) over the scene and drops it on, or clicks, a zone:
// a zone mScript accepts is handed to mScript.Select, any other one cancels the drop mode.
// The callback given to StartDrop runs when the script has played the end.
public class DropModeController : CursorEventListener
{
	public delegate void Callback();

	public string mID = string.Empty;
	public int mObjectID = -1;
	public DropModeScript mScript;

	private Callback mvCallback = null;
	private bool mvReady = false;
	private bool mvDropping = false;

	public static void StartDrop(string id, Callback callback)
	{
		DropModeController[] controllers = (DropModeController[])FindObjectsOfType(typeof(DropModeController));
		for (int i = 0; i < controllers.Length; ++i)
		{
			if (controllers[i].mID == id)
			{
				controllers[i].Begin(callback);
				return;
			}
		}
		Debug.Log("Drop mode " + id + " not found!");
	}

	public void Begin(Callback callback)
	{
		mvCallback = callback;
		mvReady = false;
		Cursor.SetCursorEventListener(this);
		mScript.Startup(this, StartupCallback);
	}

	public void StartupCallback()
	{
		mvReady = true;
	}

	// Shows the held object (the inventory's drop mode) or takes it away.
	public void SetObjectRenderers(bool visible)
	{
		if (mObjectID == -1) return;

		if (visible)
		{
			Inventory.GetInstance().SetSceneToSceneDropMode(mObjectID);
		}
		else if (!mvDropping && Inventory.GetInstance().IsInDropMode())
		{
			Inventory.GetInstance().SetSceneDropObjectMode(false);
		}
	}

	public void EndDropMode(bool cancel)
	{
		mvReady = false;
		Cursor.RemoveCursorEventListener();
		SetObjectRenderers(false);
		Cursor.SetVisibility(true, true);

		if (cancel)
		{
			mScript.Cancel();
		}
		mScript.End(EndCallback);
	}

	public void EndCallback()
	{
		if (mvCallback == null) return;

		Callback callback = mvCallback;
		mvCallback = null;
		callback();
	}

	public override bool NotifyEvent(InteractiveZone zone, IEvent.EventMode mode)
	{
		base.NotifyEvent(zone, mode);
		if (mode == IEvent.EventMode.LOOK) return false;
		return SelectZone(zone);
	}

	public override bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject)
	{
		base.NotifyDropEvent(zone, inventoryObject);
		// The inventory ends its drop mode itself once the drop is handed over (InventoryContents.DropModeUpdate).
		mvDropping = true;
		bool handled = SelectZone(zone);
		mvDropping = false;
		return handled;
	}

	private bool SelectZone(InteractiveZone zone)
	{
		if (!mvReady) return true;

		if (mScript.IsInList(zone.mID))
		{
			mScript.Select(zone);
		}
		else
		{
			EndDropMode(true);
		}
		return true;
	}
}
