/*
 * Lets a specific item, used at the mouse position, play an animation. Each instance adds itself
 * to a static list in Awake. CheckTriggers walks that list from the last added entry to the first.
 * It stops at the first trigger whose item ID matches and whose screen-space box contains the
 * mouse.
 */
using UnityEngine;
using System.Collections;

// Class to trigger an animation by using a specific item
public class ItemTrigger : MonoBehaviour
{
	protected static ArrayList sTriggers = new ArrayList();
	public Transform mTriggeredAnimation;
	public Vector2 mDimensions = Vector2.one;
	public string mItemID = string.Empty;
	// Use this for initialization
	void Awake () 
	{
		sTriggers.Add(this);
	}
	
	/// <summary>
	/// Returns true as soon as one trigger accepts, so at most one animation plays per call.
	/// </summary>
	public static bool CheckTriggers( string ID )
	{
		ItemTrigger script;
		// backwards since it goes to the back if 
		for(int i = sTriggers.Count-1; i >= 0 ; --i)
		{
			script = (ItemTrigger)sTriggers[i];
			if(script.CheckTrigger( ID ))
				return true;
		}
		return false;
	}
	
	public bool CheckTrigger( string ID )
	{
		// The item ID must match exactly; any other ID rejects before any projection is done.
		if(mItemID.CompareTo( ID ) != 0)
			return false;
		
		// mDimensions are half-extents in world units; the box corners are projected with the main
		// camera. Example: position (0,0) and dimensions (1,1) test the screen area between the
		// projections of (-1,-1) and (1,1).
		Vector3 tmp;
		tmp = transform.position;
		tmp.x += mDimensions.x;
		tmp.y += mDimensions.y;
		Vector2 topRight = (Vector2)Camera.main.WorldToScreenPoint( tmp );
		tmp = transform.position;
		tmp.x -= mDimensions.x;
		tmp.y -= mDimensions.y;
		Vector2 botLeft = (Vector2)Camera.main.WorldToScreenPoint( tmp );
		
		Vector2 mousePos = InputManager.GetMousePosition();
		if(mousePos.x < botLeft.x || mousePos.x > topRight.x || mousePos.y < botLeft.y || mousePos.y > topRight.y)
			return false;

		// The trigger reports success even when the target has no TriggeredAnimation component.
		if(mTriggeredAnimation.GetComponent<TriggeredAnimation>())
			mTriggeredAnimation.GetComponent<TriggeredAnimation>().Play();

		return true;
	}
	
	// draw the visible square.
	void OnDrawGizmos()
	{
		// Draws a cross through the position that spans the trigger's half-extents on each axis.
		Vector3 botLeft, topRight;
		
		botLeft = topRight = transform.position;
		botLeft.x -= mDimensions.x;
		topRight.x += mDimensions.x;
		Gizmos.DrawLine(botLeft, topRight);
		
		botLeft = topRight = transform.position;
		botLeft.y -= mDimensions.y;
		topRight.y += mDimensions.y;
		Gizmos.DrawLine(botLeft, topRight);
	}
}
