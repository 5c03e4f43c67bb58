/*
 * Hides the system cursor and logs once the mouse enters this object's collider.
 */
using UnityEngine;

public class MouseEnterScript : MonoBehaviour {

	void OnMouseEnter()
	{
		Debug.Log ("!!!!");
		Screen.showCursor = false;
	}
}
