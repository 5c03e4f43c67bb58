/*
 * Shows a tk2d text label that either keeps the text authored on the mesh or shows a localized
 * phrase, and can blank and later restore it.
 */
using UnityEngine;


public class MenuLabel : MenuButton
{
	protected tk2dTextMesh mvTextMesh = null;
	
	protected string mvText = string.Empty;
	
	public override void Startup()
	{
		mvTextMesh = (tk2dTextMesh) GetComponent(typeof(tk2dTextMesh));

		// A text ID of -1 caches the mesh's authored text instead of looking up a phrase.
		if (mTextID == -1)
		{
			mvText = mvTextMesh.text;
			return;
		}
		UpdateLabel();
	}
	
	public void ClearText()
	{
		mvTextMesh.text = string.Empty;
		mvTextMesh.Commit();
	}
	
	public void RestoreText()
	{
		mvTextMesh.text = mvText;
		mvTextMesh.Commit();
	}
	
	public override void UpdateLabel()
	{
		if (mTextID > -1)
		{
			mvText = MenuInternationalization.GetPhrase(mTextID);
		}
		
		mvTextMesh.text = mvText;
		mvTextMesh.Commit();
	}
}
