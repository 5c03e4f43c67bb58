using UnityEngine;
using System.Collections.Generic;

public class ButtonManager
{
	private LayerMask mLayerMask; ///< A mask to interesect with the menu box collider layer (yes, you can use a 'collider' in a GUI scene).
	private List<MenuButton> mInteractiveButtons; ///< The list of buttons to be processed in the LateUpdate of MenuController.
	private Camera mvMenuCamera; ///< The camera used by this controller.
	
	public ButtonManager()
	{
		// get the current layer mask
		mLayerMask = 1 << LayerMask.NameToLayer("MenuButton");
		mvMenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").camera;
		
		// generate an interesction point to have access comfortably to each button's position
		mInteractiveButtons = new List<MenuButton>();
		MenuButton[] aux = (Object.FindSceneObjectsOfType(typeof(MenuButton)) as MenuButton[]);
		for(int i = 0; i < aux.Length; ++i)
		{
			mInteractiveButtons.Add(aux[i]);
			aux[i].Startup();
		}
	}
	
	/// <summary>
	/// This function executes a RayCast (2D) that ends up into the menu box collider.
	/// By doing so, we can detect the button that is under the mouse.
	/// </summary>
	/// <returns>
	/// Returns the button under the mouse
	/// </returns>
	public MenuButton ButtonUnderMouse( )
	{
		if (mvMenuCamera == null)
		{
			return null;
		}
		
		RaycastHit hit;
		Ray ray = mvMenuCamera.ScreenPointToRay(InputManager.GetMousePosition3());
		
		// ok, shoot it
		if ( Physics.Raycast(ray, out hit, 100000, mLayerMask) )
		{
			return hit.transform.GetComponent<MenuButton>();
		}
		return null;
	}
}
