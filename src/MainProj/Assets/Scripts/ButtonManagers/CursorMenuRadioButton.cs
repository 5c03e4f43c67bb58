/*
 * A radio group for cursor style. Classic and Modern buttons forward presses to a Controller
 * button, which moves itself to the pressed button's position and rotation as a marker, sets its
 * label text, moves the menu to the confirmation window and opens it. Confirming saves the
 * casual-cursor flag, writes the configuration and loads the next scene. Cancelling sends the menu
 * back and returns the marker to where Startup found it.
 */
using UnityEngine;

public class CursorMenuRadioButton : MenuButton {

	public enum ButtonMode
	{
		Controller,
		Classic,
		Modern
	}
	
	public ButtonMode mButtonMode = ButtonMode.Controller;
	public string mWindowPosition = "confirmation_window";
	public CursorMenuRadioButton mController = null;
	public ConfirmationWindow mConfirmationWindow = null;
	public Transform mPositionController = null;
	public Vector3 mOverridedPosition = Vector3.zero;
	public float mOverridedRotation = 0.0f;
	
	public MenuLabel mSelectionLabel = null;
	/// <summary>
	/// Text IDs shown on the selection label for the Classic and Modern choices.
	/// </summary>
	public int mOldSchoolInt = 0;
	public int mNewSchoolInt = 0;
	
	Vector3 mvUnselectedPosition = Vector3.zero;
	bool mvCasual = false;
	
	public override void Startup() {
		mvUnselectedPosition = transform.position;
	}
	
	public virtual Vector3 GetPosition()
	{
		return mOverridedPosition;
	}
	
	public override void Execute() {
		
		// The Controller is the marker itself, so pressing it does nothing.
		if(mButtonMode == ButtonMode.Controller) return;
		
		mController.SetMode(this);
	}
	
	public void SetMode(CursorMenuRadioButton button) {
		
		transform.position = button.GetPosition();
		transform.localRotation = Quaternion.Euler(0,0,button.mOverridedRotation);
		
		// A Controller-mode argument matches no case, so the marker only moves.
		switch(button.mButtonMode) {
			case ButtonMode.Classic: 
				mvCasual = false;
				mSelectionLabel.mTextID = mOldSchoolInt;
				mSelectionLabel.UpdateLabel();
				mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);
				mConfirmationWindow.SetActive(string.Empty, Callback);
			break;
			case ButtonMode.Modern: 
				mvCasual = true;
				mSelectionLabel.mTextID = mNewSchoolInt;
				mSelectionLabel.UpdateLabel();
				mPositionController.SendMessage("SetCurrentPosition", mWindowPosition);
				mConfirmationWindow.SetActive(string.Empty, Callback);
			break;
		}
	}
	
	public void Callback(bool result)	
	{
		if (result) {
			GameConfiguration.SetBool(Cursor.kCasualCursorString, mvCasual);
			GameConfiguration.WriteConfig();
			// Loads the scene with the next build index, for example scene 3 after scene 2.
			Application.LoadLevel(Application.loadedLevel + 1);
		} else {
			// restore things (just in case they had a storaged state)
			mPositionController.SendMessage("SetCurrentPosition", mAffectedPosition);
			transform.position = mvUnselectedPosition;
		}
	}
	
	/// <summary>
	/// In the editor, marks the target position of a Classic or Modern button with a wire sphere of
	/// radius 50.
	/// </summary>
	void OnDrawGizmosSelected() {
		
		if(mButtonMode == ButtonMode.Controller) return;
		
		Gizmos.DrawWireSphere(mOverridedPosition, 50.0f);
	}
}
