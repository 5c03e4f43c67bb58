// Stand-in for 2D Toolkit's text (tk2dTextMesh, tk2dFontData): draws nothing, reports the committed text to the host.
using UnityEngine;

public class tk2dFontData : Object
{
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	// Metrics of a font without art data, in font units.
	const float kCharWidth = 20f;
	const float kLineHeight = 48f;

	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public bool formatting = false;
	public float lineSpacing = 0f;
	public Vector3 scale = Vector3.one;

	string mvCommittedText = "";

	// The text on screen changes: the host prints it.
	public void Commit()
	{
		if (text == mvCommittedText)
			return;
		mvCommittedText = text;
		if (!string.IsNullOrEmpty(text))
			Engine.Report("text: " + text);
	}

	// Width and height (negative, downwards) of the mesh the string would make, with the mesh's scale.
	public Vector2 GetMeshDimensionsForString(string str)
	{
		string[] lines = str.Split('\n');
		int maxChars = 0;
		foreach (string line in lines)
			maxChars = Mathf.Max(maxChars, line.Length);
		return new Vector2(maxChars * kCharWidth * scale.x, -lines.Length * (kLineHeight + lineSpacing) * scale.y);
	}
}
