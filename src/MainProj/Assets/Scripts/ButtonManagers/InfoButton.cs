using UnityEngine;

public class InfoButton :  MenuButton
{
	public ConfirmationWindow mConfirmationWindow;
	public Transform mPositionController;
	public string mWindowPosition = string.Empty;
	
	/*
	 * Since the button is inheriting all the controll from its dad,
	 * for deactivate it, we disable its collider instead of this script
	 */
	public void SetVisible(bool state) {
		if (collider != null) collider.enabled = state;
	}
	
	public override void Execute ()
	{
		mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);	
		mConfirmationWindow.SetActive(string.Empty, WindowCallback);
	}
	
	public void WindowCallback(bool result) {
		mPositionController.SendMessage("SetCurrentPosition", mAffectedPosition);	
	}
}
