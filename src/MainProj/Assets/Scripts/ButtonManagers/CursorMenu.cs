/*
 * Collects every MenuButton in the scene on Awake and calls Startup on each. Each frame it updates
 * input and the special cursor, then raycasts from this object's camera through the mouse
 * position, running or hovering buttons whose mAffectedPosition matches the current position.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorMenu : MonoBehaviour {
	
	public Texture2D mBaseCursor = null;
	public Texture2D mHoverCursor = null;
	
	public SpecialCursor mSpecialCursor;
	
	List<MenuButton> mInteractiveButtons = null;
	LayerMask mLayerMask;
	
	/// <summary>
	/// Only buttons whose mAffectedPosition equals this string respond; InfoButton changes it
	/// through SendMessage("SetCurrentPosition").
	/// </summary>
	string mCurrentPosition = "base";
	Camera mvMenuCamera = null;
	
	void Awake() {
		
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
		InputManager.GetInstance();
	}
	
	public void SetCurrentPosition(string position) {
		mCurrentPosition = position;
	}
	
	void Update () {
		
		// Update any input that waiting to be processed in a valid action
		InputManager.UpdateInput();
		
		mSpecialCursor.CustomUpdate();
		
		RaycastHit hit;
		Ray ray = camera.ScreenPointToRay(InputManager.GetMousePosition3());
		
		if ( Physics.Raycast(ray, out hit, 100000) ) {
			MenuButton button = hit.transform.GetComponent<MenuButton>();
			// Hitting any other collider leaves the hover state as it was.
			if(button != null && button.mAffectedPosition == mCurrentPosition) {
				if(InputManager.IsLeftButtonPressed(0)) {
 					button.Execute();
					// A press clears hover after Execute.
					mSpecialCursor.SetHover(false);
				} else {
					mSpecialCursor.SetHover(true);
				}
			}
		} else {
			mSpecialCursor.SetHover(false);
		}
	}
}
