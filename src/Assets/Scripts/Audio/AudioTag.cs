/*
 * Tags a GameObject's audio with a category, FX by default.
 */
using UnityEngine;

public class AudioTag : MonoBehaviour 
{
	public enum SourceType
	{
		AMBIENT,
		FX,
		MUSIC,
		VOICE,
	}
	
	public SourceType mType = SourceType.FX;
}
