using UnityEngine;

// The scene played by a drop mode (see DropModeController): its kinds animate the start, the choice
// of an accepted zone and the end, and call mpCallback when each is over.
public class DropModeScript : MonoBehaviour
{
	public string[] mAcceptedObjects;

	protected DropModeController mController = null;
	protected DropModeController.Callback mpCallback = null;

	public virtual void Startup(DropModeController controller, DropModeController.Callback callback)
	{
		mController = controller;
		mpCallback = callback;
	}

	public virtual void End(DropModeController.Callback callback)
	{
		mpCallback = callback;
	}

	public virtual void Cancel()
	{
	}

	public virtual bool IsInList(string id)
	{
		for (int i = 0; i < mAcceptedObjects.Length; ++i)
		{
			if (mAcceptedObjects[i] == id) return true;
		}
		return false;
	}

	public virtual void Select(InteractiveZone zone)
	{
	}
}
