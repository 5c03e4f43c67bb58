using UnityEngine;

// A zone shown with the door cursor that is not a door itself: its own events decide what a click does.
public class PortalHelper : InteractiveZone
{
	public float mCursorRotation = 0.0f;
}
