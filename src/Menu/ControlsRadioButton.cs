using UnityEngine;

public class ControlsRadioButton : MenuButton 
{
	public enum ButtonMode
	{
		Controller = 0,
		Classic,
		Modern,
		Custom
	};
	
	public ButtonMode mButtonMode = ButtonMode.Classic;
	
	public ControlsRadioButton mController;
	
	// Use this for initialization
	public override void  Startup ()
	{
		bool usingCasual = GameConfiguration.GetBool(Cursor.kCasualCursorString);
		
		// If the configuration is saved as casual and this button is in Modern mode
		// or if the configuration is not casual and this button is in Classic mode
		if ((usingCasual && mButtonMode == ButtonMode.Modern)||(!usingCasual && mButtonMode == ButtonMode.Classic))
		{
			mController.SetMode(this);
			Cursor.SetCurrentCursor(!usingCasual);
		}
	}	
	
	public override void Execute()
	{
		if (mButtonMode == ButtonMode.Controller)
			return;
		
		mController.SetMode(this);
	}
	
	public void SetMode(ControlsRadioButton button)
	{
		// Move our texture to the middle of the salected one
		transform.position = button.transform.position;
		
		// Special Case for a custom mode... 
		if (button.mButtonMode != ButtonMode.Custom)
		{
			GameConfiguration.SetInt("ControlMode", (int)button.mButtonMode);
			switch (button.mButtonMode)
			{
			case ButtonMode.Classic:
				Cursor.SetCurrentCursor(true);
				GameConfiguration.SetBool(Cursor.kCasualCursorString, false);
				break;
			case ButtonMode.Modern:
				Cursor.SetCurrentCursor(false);
				GameConfiguration.SetBool(Cursor.kCasualCursorString, true);
				break;
			}
		}
		else
		{
			
		}
	}
}
