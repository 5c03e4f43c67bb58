using UnityEngine;

// A zone the player can take: he walks to it and plays the pick-up animation; on its "Pickup"
// frame (PickupState) the object goes to the inventory and leaves the room.
public class Pickable : InteractiveZone
{
	public int mObjectID = -1;
	public CharacterAction.PickupHeight mPickUpHeight = CharacterAction.PickupHeight.MED;
	public bool mDisappearsOnPickUp = true;
	public bool mDisablesOnPickUp = true;
	public string mPickUpAudioClip = string.Empty;

	// The pickable whose pick-up animation is playing.
	protected static Pickable sCurrentPickedUp = null;

	// Called on the "Pickup" frame of the player's animation. False if nothing was being picked up.
	public static bool GetCurrentPickedUp()
	{
		if (sCurrentPickedUp == null) return false;

		Pickable pickable = sCurrentPickedUp;
		sCurrentPickedUp = null;
		pickable.GetPickedUp();
		return true;
	}

	// Use is always offered: LeftClickDown picks it up.
	public override int GetPossibleActions(int droppedObject = -1)
	{
		return base.GetPossibleActions(droppedObject) | IEvent.kUSE_MASK;
	}

	public override bool LeftClickDown(IEvent.EventMode eventMode = IEvent.EventMode.NORMAL)
	{
		if (base.LeftClickDown(eventMode)) return true;
		if (!mStatus || eventMode != IEvent.EventMode.USE) return false;

		GeneratePickupActions();
		return true;
	}

	public void GeneratePickupActions()
	{
		sCurrentPickedUp = this;

		InputAction lockAction = new InputAction(true);
		CharacterAction getCloser = new CharacterAction(mGoToPickPosition, CharacterAction.Mode.GETCLOSER, false);
		CharacterAction pickup = new CharacterAction((int)mPickUpHeight, mObjectCenter);
		InputAction freeAction = new InputAction(false);

		pickup.mWaitForActionEnd = true;
		lockAction.mNextActions = new IAction[] { getCloser };
		getCloser.mNextActions = new IAction[] { pickup };
		pickup.mNextActions = new IAction[] { freeAction };
		freeAction.EndCallback = PickupActionsEnded;

		lockAction.Execute(IEvent.EventMode.USE, -1, this);
	}

	public void PickupActionsEnded()
	{
		FinishedEvent(false);
	}

	// End of a pick-up (or of an event run for this zone): if the animation had no "Pickup" frame, take it now.
	public void FinishedEvent(bool aborted)
	{
		if (sCurrentPickedUp != this) return;

		if (aborted)
		{
			sCurrentPickedUp = null;
		}
		else
		{
			GetCurrentPickedUp();
		}
	}

	public virtual void GetPickedUp()
	{
		if (mDisappearsOnPickUp)
		{
			IZonesManager.SetZoneVisibility(mID, false);
		}
		if (mDisablesOnPickUp)
		{
			IZonesManager.SetZoneStatus(mID, false);
		}
		Inventory.GetInstance().CarryObject(mObjectID);

		if (mPickUpAudioClip.Length == 0)
		{
			SoundReference.Play("Coger");
		}
		else
		{
			SoundReference.Play(mPickUpAudioClip);
		}
	}
}
