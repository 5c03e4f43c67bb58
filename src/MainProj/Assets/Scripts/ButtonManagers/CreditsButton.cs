/*
 * When pressed, loads the credits camera prefab from Resources, instantiates it at (-1000, 0, 0)
 * and shows it; a missing prefab does nothing.
 */
using UnityEngine;

public class CreditsButton : MenuButton
{
	/// <summary>
	/// Initializes the button label.
	/// </summary>
	public override void Startup()
	{
		// An ID of -1 leaves the label untouched.
		if(mTextID == -1) return;
		UpdateLabel();
	}
	
	public override void Execute()
	{
		Object credits = Resources.Load("CreditsCameraNoRiders");
		if(credits == null) return;
		GameObject aux = (GameObject)Instantiate(credits, new Vector3(-1000,0,0), Quaternion.identity);
		CreditsCameraNoRiders camera = aux.GetComponentInChildren<CreditsCameraNoRiders>();
		camera.Show();
	}
}
