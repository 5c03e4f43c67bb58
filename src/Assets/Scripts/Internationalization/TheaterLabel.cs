/*
 * Sets this object's tk2dTextMesh to the menu phrase for mTextID, and does nothing for a negative
 * id or a missing mesh.
 */
using UnityEngine;

public class TheaterLabel : MonoBehaviour
{
	public int mTextID;

	public void UpdateText() 
	{
		if (mTextID < 0) return;

		string phrase = MenuInternationalization.GetPhrase( mTextID );
		tk2dTextMesh meshTextObject = GetComponent<tk2dTextMesh>();
		if (meshTextObject == null) return;

		meshTextObject.text = phrase;
		meshTextObject.Commit();
	}
}
