/*
 * A menu checkbox whose tick mirrors a boolean setting. Startup reads the setting named by the
 * mode's action string and shows or hides the override renderer, or this object's own renderer
 * when none is set. Execute flips the state, updates the tick and passes the new value to the
 * mode's action.
 */
using UnityEngine;

public class CheckboxButton : MenuButton
{	
	public CheckBoxActionFactory.ObjectTypes mMode;
	public Renderer mOverridenRenderer;
	
	private bool mvStatus = false;

	public override void Startup ()
	{
		mvStatus = GameConfiguration.GetBool(CheckBoxActionFactory.GetActionString(mMode));
		if (mOverridenRenderer != null) {
			mOverridenRenderer.enabled = mvStatus;	
		}
		else {
			renderer.enabled = mvStatus;
		}
	}
	
	public override void Execute ()
	{
		mvStatus = !mvStatus;
	
		if (mOverridenRenderer != null) {
			mOverridenRenderer.enabled = mvStatus;	
		}
		else {
			renderer.enabled = mvStatus;
		}
		CheckBoxAction action = CheckBoxActionFactory.GetAction(mMode);
		if(action != null) action.Execute(mvStatus);
	}
}
