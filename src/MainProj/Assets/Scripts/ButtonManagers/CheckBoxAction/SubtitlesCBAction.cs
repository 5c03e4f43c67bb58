/*
 * Saves the checkbox state under the subtitles key defined on TextUI, with nothing applied at
 * once.
 */
using UnityEngine;

public class SubtitlesCBAction : CheckBoxAction
{
	public static string GetString()
	{
		return TextUI.kSubtitlesConfigDeactivate;
	}
	
	public override void Execute(bool status)
	{
		GameConfiguration.SetBool(GetString(), status);
	}
}
