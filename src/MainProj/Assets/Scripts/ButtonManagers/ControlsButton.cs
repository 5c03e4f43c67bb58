/*
 * Opens the controls screen. Awake hides every renderer and collider under the controls root, so
 * the screen starts hidden. When a MenuController instance exists, Execute shows the first page,
 * the right arrow, the close button and the labels, then moves the menu to mPosition.
 */
using UnityEngine;

public class ControlsButton : MenuButton
{
	public Transform mControlsScreens;
	public Transform mControlScreen1;
	public Transform mRightArrow;
	public Transform mCloseButton;
	public Transform mKeyBoardLabels;
	public Transform mControlGuideLabels;
	public Transform mControlInstructionLabel;
	public string mPosition = string.Empty;
	
	void Awake()
	{
		Renderer[] rtemp = mControlsScreens.GetComponentsInChildren<Renderer>();
		Collider[] ctemp = mControlsScreens.GetComponentsInChildren<Collider>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = false;
		for(int i = ctemp.Length - 1; i >= 0; i--) ctemp[i].enabled = false;
	}

	public override void Startup ()
	{
	}

	public override void Execute ()
	{
		if(MenuController.GetInstance() == null) return;
		
		EnableKeyBoardControlScreen();
		
		MenuController.SetInstancePosition(mPosition);
		
	}
	
	/// <summary>
	/// Only the root renderers of the guide and instruction labels are enabled here, not their
	/// children.
	/// </summary>
	public void EnableKeyBoardControlScreen()
	{
		Renderer[] rtemp = mControlScreen1.GetComponentsInChildren<Renderer>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = true;
		rtemp = mRightArrow.GetComponentsInChildren<Renderer>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = true;
		rtemp = mCloseButton.GetComponentsInChildren<Renderer>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = true;
		rtemp = mKeyBoardLabels.GetComponentsInChildren<Renderer>();
		for(int i = rtemp.Length - 1; i >= 0; i--) rtemp[i].enabled = true;
		mControlGuideLabels.GetComponent<Renderer>().enabled = true;
		mControlInstructionLabel.GetComponent<Renderer>().enabled = true;
		// Awake switched off every collider, so only the arrow and the close button become
		// clickable again; other pages stay unclickable.
		mRightArrow.GetComponent<Collider>().enabled = true;
		mCloseButton.GetComponent<Collider>().enabled = true;
	}
}
