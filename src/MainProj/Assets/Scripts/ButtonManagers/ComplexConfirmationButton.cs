using UnityEngine;

/// <summary>
/// A complex confirmation button behaves in the opposite way than RegularButtons
/// That is, instead of having a method_name and method_arguments, it will store the
/// transform to avoid the SendMessage argument to go bonkers.
/// 
/// This class complements ConfirmationWindow
/// </summary>
public class ComplexConfirmationButton : MenuButton {
	
	public Transform mTargetTransform = null;
	public string mMessageString = string.Empty;
	public string mMessageData = string.Empty;
	
	public override void Execute ()
	{
		// Build a message in format Select(MessageData)
		mTargetTransform.SendMessage(mMessageString, new RegularButton.MessageData(this.transform, mMessageData));
	}
	
	public void SetVisible(bool state) {
		
		Renderer[] rr = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rr) r.enabled = state;
		
		if (collider != null) collider.enabled = state;
	}
}
