/*
 * Keeps a lazily created singleton that registers InteractiveZone objects and routes input to
 * them. Construction gathers every InteractiveZone in the scene and starts each one. Update,
 * called each frame, shows aid highlights while the aid button is held and sends left clicks on
 * the IZone layer to the cursor's listener or to the zone itself. Inventory drops are raycast the
 * same way; with the inventory closed, the drop waits until the inventory icon has hidden. Most
 * static Set* helpers look up a zone by ID through GetZone and otherwise fall back to
 * InteractiveZone's own static setters.
 */
using System.Collections.Generic;
using UnityEngine;

public class IZonesManager
{
	public static string kAIDString = "AIDEnabled";

	public static IZonesManager sInstance;

	public bool mEnabled = true;

	public List<InteractiveZone> mInteractiveZones;

	private LayerMask mLayerMask;

	protected InteractiveZone mpLastInteractiveZoneUnderMouse;

	/// <summary>
	/// Inventory index of the last dropped object, -1 until one is set; it is recorded even when
	/// the drop hits no zone.
	/// </summary>
	protected int mpLastDroppedObject = -1;

	public bool mIsAidActive;

	protected bool mpIsAidAvailable;

	private InteractiveZone mvDelayedIzone;

	private InventoryObject mvDelayedInventoryObject;

	private int mvDelayedObjectIndex = -1;

	public static IZonesManager GetIZonesManager()
	{
		if (sInstance == null)
		{
			sInstance = new IZonesManager();
		}

		return sInstance;
	}

	public static void CleanHoverPhrases()
	{
		if (sInstance == null)
		{
			return;
		}

		for (int i = 0; i < sInstance.mInteractiveZones.Count; i++)
		{
			sInstance.mInteractiveZones[i].ClearHover();
		}
	}

	/// <summary>
	/// Assigning sInstance here means a direct new also replaces the singleton. Only zones found
	/// now get Startup; RegisterZone adds without starting.
	/// </summary>
	public IZonesManager()
	{
		sInstance = this;

		// Turns the layer index into a single-bit mask so raycasts hit only IZone colliders.
		mLayerMask = 1 << LayerMask.NameToLayer("IZone");

		mInteractiveZones = new List<InteractiveZone>();

		InteractiveZone[] zones = Object.FindSceneObjectsOfType(typeof(InteractiveZone)) as InteractiveZone[];

		for (int i = 0; i < zones.Length; i++)
		{
			mInteractiveZones.Add(zones[i]);
			zones[i].Startup();
		}

		mpIsAidAvailable = GameConfiguration.GetBool(kAIDString);
	}

	public void RegisterZone(InteractiveZone zone)
	{
		mInteractiveZones.Add(zone);
	}

	public void Update()
	{
		if (mpIsAidAvailable)
		{
			// Aid stays active only while the button is held with both the inventory and the
			// action menu closed; SetAidHelpers runs only on the transitions.
			if (InputManager.IsAidButtonDown() && !Inventory.IsOpen() && !ActionMenu.IsOpen())
			{
				if (!mIsAidActive)
				{
					SetAidHelpers(true);
				}
			}
			else if (mIsAidActive)
			{
				SetAidHelpers(false);
			}
		}

		if (!mEnabled || !InputManager.IsLeftButtonPressed(InputManager.LOCK_IZONE))
		{
			return;
		}

		InteractiveZone interactiveZone = IsZoneUnderMouse();

		if (interactiveZone == null)
		{
			return;
		}

		// When the cursor's listener takes the event, the || short-circuits and LeftClickDown is
		// not called. Either way, a handled click removes the LOCK_IZONE mouse button events.
		if (Cursor.GetCursor().SendEventToListener(interactiveZone, IEvent.EventMode.NORMAL) || interactiveZone.LeftClickDown())
		{
			InputManager.RemoveMouseButtonEvents(InputManager.LOCK_IZONE);
		}
	}

	public void SetAidAvailability(bool status)
	{
		mpIsAidAvailable = status;

		if (!status)
		{
			if (mIsAidActive)
			{
				SetAidHelpers(false);
			}
		}
	}

	public void SetAidHelpers(bool status)
	{
		mIsAidActive = status;

		for (int i = 0; i < mInteractiveZones.Count; i++)
		{
			mInteractiveZones[i].SetAidVisibility(status);
		}
	}

	public InteractiveZone IsZoneUnderMouse()
	{
		if (Camera.main == null)
		{
			return null;
		}

		// Casts up to 100000 units from the mouse on the IZone mask and caches the hit for
		// GetLastInteractiveZoneUnderMouse, or null on a miss.
		Ray ray = Camera.main.ScreenPointToRay(InputManager.GetMousePosition3());

		if (Physics.Raycast(ray, out RaycastHit hitInfo, 100000, mLayerMask))
		{
			mpLastInteractiveZoneUnderMouse = hitInfo.transform.GetComponent<InteractiveZone>();
			return mpLastInteractiveZoneUnderMouse;
		}
		else
		{
			mpLastInteractiveZoneUnderMouse = null;
			return null;
		}
	}

	public static InteractiveZone GetLastInteractiveZoneUnderMouse()
	{
		if (sInstance == null)
		{
			return null;
		}

		return sInstance.mpLastInteractiveZoneUnderMouse;
	}

	/// <summary>
	/// Returns true whenever the ray hits a zone that reacts to dropped objects, even when the drop
	/// is deferred or taken by the cursor's listener.
	/// </summary>
	public bool DropInventoryObject(InventoryObject inventoryObject, int objectIndex)
	{
		if (Camera.main == null)
		{
			return false;
		}

		Ray ray = Camera.main.ScreenPointToRay(InputManager.GetMousePosition3());

		mpLastDroppedObject = inventoryObject.GetInventoryIndex();

		RaycastHit raycastHitInfo;

		if (Physics.Raycast(ray, out raycastHitInfo, 100000, mLayerMask))
		{
			InteractiveZone izone = raycastHitInfo.transform.GetComponent<InteractiveZone>();

			if (!izone.mReactsToDroppedObject)
			{
				return false;
			}

			// With the inventory closed, input is locked with LOCK_ACTION and the drop waits for
			// the icon-hiding callback, which pops that lock.
			if (!Inventory.IsOpen())
			{
				mvDelayedIzone = izone;
				mvDelayedInventoryObject = inventoryObject;
				mvDelayedObjectIndex = objectIndex;

				InputManager.Push(InputManager.LOCK_ACTION);
				Inventory.GetInstance().HideInventorySmallIcon(HideInventoryIconCallback);
			}
			else
			{
				if (!Cursor.GetCursor().SendDropEventToListener(izone, inventoryObject))
				{
					// These are exact type checks, so only Portal and PortalHelper themselves skip
					// the direct drop; their subclasses do not.
					if (izone.GetType() != typeof(Portal) && izone.GetType() != typeof(PortalHelper))
					{
						izone.DropInventoryObject(inventoryObject, objectIndex);
					}
				}
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Repeats the open-inventory branch of DropInventoryObject for the stored zone, then clears
	/// the delayed state; it relies on a deferred drop having set mvDelayedIzone.
	/// </summary>
	public void HideInventoryIconCallback()
	{
		InputManager.Pop();

		if (!Cursor.GetCursor().SendDropEventToListener(mvDelayedIzone, mvDelayedInventoryObject))
		{
			if (mvDelayedIzone.GetType() != typeof(Portal) && mvDelayedIzone.GetType() != typeof(PortalHelper))
			{
				mvDelayedIzone.DropInventoryObject(mvDelayedInventoryObject, mvDelayedObjectIndex);
			}
		}

		mvDelayedIzone = null;
		mvDelayedInventoryObject = null;
		mvDelayedObjectIndex = -1;
	}

	public void SetDroppedObject(int index)
	{
		mpLastDroppedObject = index;
	}

	/// <summary>
	/// Case-insensitive lookup. Scanning from the end keeps RemoveAt from skipping entries. Among
	/// active exact matches the lowest index wins: for active zones "door" at 0 and 1, index 1 is
	/// taken first, then index 0 replaces it. A partial match must also pass
	/// DialogAction.IsCorrectNPC.
	/// </summary>
	public InteractiveZone GetZone(string id)
	{
		bool currentIsVisible = false;
		InteractiveZone best = null;
		id = id.ToLower();

		for (int i = (mInteractiveZones.Count - 1); i >= 0; i--)
		{
			if (mInteractiveZones[i].mID.ToLower() == id)
			{
				best = BestActiveCandidate(best, currentIsVisible, mInteractiveZones[i], id);

				if (best == null)
				{
					// Reached when the entry compares equal to null and no active best exists yet.
					mInteractiveZones.RemoveAt(i);
				}
				else
				{
					currentIsVisible = BaseCamera.IsVisible(best.transform.position);
				}
			}
			else
			{
				// try a more permissive search
				if (mInteractiveZones[i].mID.ToLower().Contains(id) && DialogAction.IsCorrectNPC(mInteractiveZones[i]))
				{
					best = BestActiveCandidate(best, currentIsVisible, mInteractiveZones[i], id);
					currentIsVisible = BaseCamera.IsVisible(best.transform.position);
				}
			}
		}

		return best;
	}

	/// <summary>
	/// Preference order: the candidate over a missing or inactive best, the best over a missing or
	/// inactive candidate, an exact-ID candidate, then the best if it is visible, else the
	/// candidate.
	/// </summary>
	private static InteractiveZone BestActiveCandidate(InteractiveZone currentBest, bool currentIsVisible, InteractiveZone candidate, string searchString)
	{
		if (currentBest == null || !currentBest.gameObject.activeInHierarchy)
		{
			return candidate;
		}

		if (candidate == null || !candidate.gameObject.activeInHierarchy)
		{
			return currentBest;
		}

		// Since we already checked that the current is the same ID, now we try to match same ID on the candidate
		if (candidate.mID.ToLower() == searchString)
		{
			return candidate;
		}

		if (currentIsVisible)
		{
			return currentBest;
		}
		else
		{
			return candidate;
		}
	}

	// The following methods are just passthroughs to InteractiveZone.

	public static void SetZoneVisibility(string id, bool visibility)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZoneVisibility(id, visibility);
		}
		else
		{
			zone.SetVisibility(visibility);
		}
	}

	public static void SetZonePosition(string id, Vector3 position)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZonePosition(id, position);
		}
		else
		{
			zone.SetPosition(position);
		}
	}

	public static void SetZoneSprite(string id, int spriteID)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZoneSprite(id, spriteID);
		}
		else
		{
			zone.SetSprite(spriteID);
		}
	}

	public static void SetZoneAnimation(string id, int clipID)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZoneAnimation(id, clipID);
		}
		else
		{
			zone.SetAnimation(clipID);
		}
	}

	/// <summary>
	/// Unlike the other helpers, this has no static fallback, so an unknown ID does nothing.
	/// </summary>
	public static void SetZoneAnimation(string id, string clipName)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			return;
		}

		zone.SetAnimation(clipName);
	}

	public static void SetZoneStatus(string id, bool status)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZoneStatus(id, status);
		}
		else
		{
			zone.SetStatus(status);
		}
	}

	public static void SetZoneExtraParameter(string id, string extraParameter)
	{
		InteractiveZone zone = sInstance.GetZone(id);

		if (zone == null)
		{
			InteractiveZone.SetZoneExtraParameter(id, extraParameter);
		}
		else
		{
			zone.SetExtraParameter(extraParameter);
		}
	}

	public static int GetLastDroppedObject()
	{
		if (sInstance == null)
		{
			return -1;
		}

		return sInstance.mpLastDroppedObject;
	}
}
