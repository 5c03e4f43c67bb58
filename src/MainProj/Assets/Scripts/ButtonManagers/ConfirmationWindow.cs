using UnityEngine;

/// <summary>
/// customizable modal window. 
/// Blocks a display and support for multiple buttons (depending on their size)
/// It calls a function with a boolean flag corresonding to the pressed button
/// keep in mind the back story concept.
/// </summary>
public class ConfirmationWindow : MonoBehaviour {
	
	public delegate void ModalCallback(bool result);
	
	// Message id
	public tk2dTextMesh mText;
	// Buttons should be arranged from left to center
	public Transform[] buttons;
	public string mPositionName = string.Empty;
	public bool mIsMenu = true;
	
	private ModalCallback mvCallback;
	
	private string mvPreviousPositionName = string.Empty;
	private bool mvIsWarning = false;
	
	void Awake () {
		Hide();
	}
	
	public void SetActive(string phrase, ModalCallback callback) {
		
		mvCallback = callback;
		
		if (mIsMenu) {
			mvPreviousPositionName = MenuController.GetPosition();
			MenuController.SetInstancePosition(mPositionName);
		}
		
		float scale = 1.0f;
		if (mIsMenu && MenuController.GetInstance() != null) {
			scale = MenuController.GetInstance().GetAspectRelation();
			transform.localScale = new Vector3(scale, scale, 1.0f);
		}
		
		if (mText != null) {
			mText.text = phrase;
			mText.Commit();
		}
		
		// enable all colliders
		foreach (Transform b in buttons) b.SendMessage("SetVisible", true);
		// enable the renderer
		Renderer[] rr = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rr) r.enabled = true;
		if (renderer != null) renderer.enabled = true;
		
		// and our own collider
		Collider[] cc = GetComponentsInChildren<Collider>();
		foreach (Collider c in cc) c.enabled = true;
	}
	
	public void ShowWarning(string phrase, ModalCallback callback) {
		mvCallback = callback;
		
		if (mIsMenu) {
			mvPreviousPositionName = MenuController.GetPosition();
			MenuController.SetInstancePosition(mPositionName);
		}
		
		float scale = 1.0f;
		if (mIsMenu && MenuController.GetInstance() != null) {
			scale = MenuController.GetInstance().GetAspectRelation();
			transform.localScale = new Vector3(scale, scale, 1.0f);
		}
		
		if (mText != null) {
			mText.text = phrase;
			mText.Commit();
		}
		
		// enable the renderer
		Renderer[] rr = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rr) r.enabled = true;
		if (renderer != null) renderer.enabled = true;
		
		for(int i = 0; i < buttons.Length - 1; ++i) {
			buttons[i].SendMessage("SetVisible", false);
			buttons[i].SendMessage("SetRenderers", false);
		}
		
		buttons[buttons.Length - 1].SendMessage("SetVisible", true);
	}
	
	public void Hide() {
		// disable all colliders
		foreach (Transform b in buttons) b.SendMessage("SetVisible", false);
		// disable the renderer
		Renderer[] rr = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rr) r.enabled = false;
		if (renderer != null) renderer.enabled = false;
		
		// and our own collider
		Collider[] cc = GetComponentsInChildren<Collider>();
		foreach (Collider c in cc) c.enabled = false;
	}
	
	//  mData used to get if yes or no was clicked
	public void Select(RegularButton.MessageData data) {
		Hide();
		if (mIsMenu) {
			MenuController.SetInstancePosition (mvPreviousPositionName);
		}
		if (mvCallback == null) return;
		if (data.mData == "Confirm") {
			mvCallback(true);
		} else {
			mvCallback(false);
		}
	}
}
