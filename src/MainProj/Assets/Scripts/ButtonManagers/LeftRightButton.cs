/*
 * A cycling option selector. Left and Right buttons forward presses to a Controller instance. The
 * Controller's Move steps its index through mOptionsList with wraparound and shows the chosen
 * option on its tk2dTextMesh. In Controller mode, Execute does nothing.
 */
using UnityEngine;

public class LeftRightButton :  MenuButton
{
	public enum ButtonMode {Controller, Left, Right};
	public ButtonMode mButtonMode = ButtonMode.Left;
	
	public LeftRightButton mController;
	public string[] mOptionsList;
	protected int mvCurrentIndex = 0;
	protected tk2dTextMesh mvTextMesh;
	
	public override void Startup()
	{
		mvTextMesh = GetComponent<tk2dTextMesh>();
	}
	
	public override void Execute()
	{
		if (mButtonMode == ButtonMode.Left) 
		{
			mController.Move(true);
			return;
		}
		
		if (mButtonMode == ButtonMode.Right) 
		{
			mController.Move(false);
			return;
		}
	}
	
	public virtual void Move(bool left)
	{
		if(mOptionsList.Length == 0) return;
		if (left) {
			// With three options, stepping left from index 0 wraps to 2.
			mvCurrentIndex = ((mvCurrentIndex - 1) < 0) ? mOptionsList.Length - 1 : mvCurrentIndex - 1;
		} else {
			// With three options, stepping right from index 2 wraps to 0.
			mvCurrentIndex = (mvCurrentIndex + 1) % mOptionsList.Length;	
		}
		mvTextMesh.text = mOptionsList[mvCurrentIndex];
		mvTextMesh.Commit();
	}

	public virtual void SetValue(string v) 
	{
		// The input is lowercased before matching, so only lowercase list entries can match; an
		// unmatched value leaves the index and text unchanged.
		string val = v.ToLower();
		for(int i = mOptionsList.Length - 1; i >= 0; --i) {
			if(val == mOptionsList[i]) {
				mvCurrentIndex = i;
				mvTextMesh.text = mOptionsList[i];
				mvTextMesh.Commit();
				return;
			}
		}
	}
}
