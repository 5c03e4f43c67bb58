/*
 * Fills a tk2d text mesh with the contents of a text resource named version. The mesh is left
 * empty if that resource is missing.
 */
using UnityEngine;

public class VersionLabel : MenuButton
{
	protected tk2dTextMesh mvTextMesh = null;
	
	protected string mvText = string.Empty;
	
	public override void Startup()
	{
		mvTextMesh = (tk2dTextMesh) GetComponent(typeof(tk2dTextMesh));

		Object mTextDocument = Resources.Load("version");
		
		string mvText = string.Empty;
		if (mTextDocument != null)
		{
			TextAsset text = (TextAsset) mTextDocument;
			mvText  = text.text;
		}
		
		mvTextMesh.text = mvText;
		mvTextMesh.Commit();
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
			// When a text ID is set, UpdateLabel replaces the version text with a localized
			// phrase.
			mvText = MenuInternationalization.GetPhrase(mTextID);
		}
		
		mvTextMesh.text = mvText;
		mvTextMesh.Commit();
	}
}
