/*
 * Cycles through audio languages using LanguageManager's map from language ID to display name.
 * Startup copies the keys and values into parallel arrays, picks the saved "audioLanguage" or else
 * the first key, applies it and shows its name. Move steps through the arrays with wraparound,
 * applies and saves the new ID, then shows its name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeftRightButtonAudioLanguage : LeftRightButton {
	
	
	protected Dictionary<string, string> availableAudioLanguages = null;
	protected string[] mpKeys;
	protected string[] mpValues;
	
	protected string mpCurrentAudioLanguageID = string.Empty;
	
	public override void Startup ()
	{
		base.Startup ();
		
		// if there is nothing on the list, then abort mission
		if (LanguageManager.SGetAvailableAudioLanguages().Keys.Count == 0) {
			return;
		}
		
		availableAudioLanguages = LanguageManager.SGetAvailableAudioLanguages();
		
		// Keys and values come from the same dictionary, so index i in both arrays refers to the
		// same entry, which Move relies on.
		mpKeys = new string[availableAudioLanguages.Keys.Count];
		mpValues = new string[availableAudioLanguages.Values.Count];
		availableAudioLanguages.Keys.CopyTo(mpKeys, 0);
		availableAudioLanguages.Values.CopyTo(mpValues, 0);
		
		mpCurrentAudioLanguageID = GameConfiguration.GetString("audioLanguage");
		
		// If the Configuration doesn't exist, then create one
		if(string.IsNullOrEmpty(mpCurrentAudioLanguageID)) {
			// this is why mpKeys were not local variables
			mpCurrentAudioLanguageID = mpKeys[0];
		}
		
		LanguageManager.SSetAudioLanguageString(mpCurrentAudioLanguageID);

		// The display name is looked up by ID, not through mpValues.
		mvTextMesh.text = LanguageManager.SGetAvailableAudioLanguages()[mpCurrentAudioLanguageID];
		mvTextMesh.Commit();
	}
	
	public override void Move(bool left)
	{
		// If Startup stopped early because no languages were available, mpKeys is null and Move
		// does nothing.
		if(mpKeys == null || mpKeys.Length == 0) return;
		if (left) {
			mvCurrentIndex = ((mvCurrentIndex - 1) < 0) ? mpKeys.Length - 1 : mvCurrentIndex - 1;
		} else {
			mvCurrentIndex = (mvCurrentIndex + 1) % mpKeys.Length;	
		}
		mpCurrentAudioLanguageID = mpKeys[mvCurrentIndex];
		
		LanguageManager.SSetAudioLanguageString(mpCurrentAudioLanguageID);
		// Each step is saved, so the next Startup picks this language up.
		GameConfiguration.SetString("audioLanguage", mpCurrentAudioLanguageID);
		
		mvTextMesh.text = mpValues[mvCurrentIndex];
		mvTextMesh.Commit();
	}
}
