/*
 * Drives a left/right selector that picks either the subtitle (text) language or the audio
 * language, chosen by mSubtitles. Startup reads the saved language id from GameConfiguration,
 * copies the manager's id-to-name dictionary into parallel key and value arrays, applies the id to
 * LanguageManager, and shows its display name. Move steps through those arrays with wraparound,
 * applies and saves the new id, and then refreshes the labels of open menu elements so they show
 * text in the new language. Move reads mpKeys, which only Startup fills.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class LeftRightButtonTextLanguage : LeftRightButton
{
	public bool mSubtitles;
	protected string mpCurrentLanguageID = string.Empty;

	protected Dictionary<string, string> availableTextLanguages;
	protected string[] mpKeys;
	protected string[] mpValues;

	public override void Startup()
	{
		base.Startup();

		// This check uses the text-language list in both modes.
		if (LanguageManager.SGetAvailableTextLanguages().Keys.Count == 0)
			return;

		if (mSubtitles)
		{
			mpCurrentLanguageID = GameConfiguration.GetString("textLanguage");
			availableTextLanguages = LanguageManager.SGetAvailableTextLanguages();
		}
		else
		{
			mpCurrentLanguageID = GameConfiguration.GetString("audioLanguage");
			availableTextLanguages = LanguageManager.SGetAvailableAudioLanguages();
		}
		
		// Keys and Values of one Dictionary enumerate in the same order, so mpKeys[i] and
		// mpValues[i] describe the same language, and Move relies on that pairing.
		mpKeys = new string[availableTextLanguages.Keys.Count];
		mpValues = new string[availableTextLanguages.Values.Count];

		availableTextLanguages.Keys.CopyTo(mpKeys, 0);
		availableTextLanguages.Values.CopyTo(mpValues, 0);

		// With no saved setting, the first key in dictionary order becomes the default.
		if (string.IsNullOrEmpty(mpCurrentLanguageID))
			mpCurrentLanguageID = mpKeys[0];

		if (mSubtitles)
			LanguageManager.SSetTextLanguageString(mpCurrentLanguageID);
		else
			LanguageManager.SSetAudioLanguageString(mpCurrentLanguageID);

		InitIndex();
		// An id missing from the dictionary shows the "en" entry's name instead.
		if (!availableTextLanguages.ContainsKey(mpCurrentLanguageID))
			mvTextMesh.text = availableTextLanguages["en"];
		else
			mvTextMesh.text = availableTextLanguages[mpCurrentLanguageID];

		mvTextMesh.Commit();
	}

	public void InitIndex()
	{
		// Linear search for the current id; if none matches, mvCurrentIndex keeps whatever value
		// it already had.
		for (int i = availableTextLanguages.Count - 1; i >= 0; i--)
		{
			if (mpCurrentLanguageID == mpKeys[i])
			{
				mvCurrentIndex = i;
				return;
			}
		}
	}

	public override void Move(bool left)
	{
		if (mpKeys.Length == 0)
			return;

		// With 3 keys, moving left from 0 gives 2, and moving right from 2 gives (2+1)%3 = 0.
		if (left)
			mvCurrentIndex = mvCurrentIndex - 1 < 0 ? mpKeys.Length - 1 : mvCurrentIndex - 1;
		else
			mvCurrentIndex = (mvCurrentIndex + 1) % mpKeys.Length;

		mpCurrentLanguageID = mpKeys[mvCurrentIndex];
		if (mSubtitles)
		{
			LanguageManager.SSetTextLanguageString(mpCurrentLanguageID);
			GameConfiguration.SetString("textLanguage", mpCurrentLanguageID);
		}
		else
		{
			LanguageManager.SSetAudioLanguageString(mpCurrentLanguageID);
			GameConfiguration.SetString("audioLanguage", mpCurrentLanguageID);
		}

		mvTextMesh.text = mpValues[mvCurrentIndex];
		mvTextMesh.Commit();

		UpdateMenuLabelsText();
	}

	private void UpdateMenuLabelsText()
	{
		// Each language-dependent element type found in the scene re-reads its text.
		MenuLabel[] availableLabels = FindObjectsOfType(typeof(MenuLabel)) as MenuLabel[];
		foreach (MenuLabel label in availableLabels)
		{
			label.UpdateLabel();
		}

		RegularButton[] availableButtons = FindObjectsOfType(typeof(RegularButton)) as RegularButton[];
		foreach (RegularButton button in availableButtons)
		{
			button.UpdateLabel();
		}
		
		SaveGameOptionButton[] availableButtons2 = FindObjectsOfType(typeof(SaveGameOptionButton)) as SaveGameOptionButton[];
		foreach (SaveGameOptionButton button in availableButtons2)
		{
			button.UpdateLabel();
		}
		SavedGameButton.UpdateButtons();
		
	}

}
