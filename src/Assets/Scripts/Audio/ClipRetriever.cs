/*
 * Loads an audio clip from Resources under Audio/<audio language>/<code> and returns null when
 * nothing is found.
 */
using UnityEngine;

public class ClipRetriever
{
	public static string kDefaultTextCode = "0_0_0_0";
	public static AudioClip GetAudioClip(string code)
	{
		string path = "Audio/" + LanguageManager.SGetAudioLanguageString() + "/" + code;
		Object o = Resources.Load(path);
		
		if(o == null) {
			return null;
		}
		
		return (AudioClip)o;
	}
}
