/*
 * Keeps a registry of cinematic characters behind a lazily created singleton component. The first
 * static call creates a "CCI_Manager" GameObject and builds the list. Characters register
 * themselves from Awake. Play uses an exact name match. GetCharacter uses a looser,
 * case-insensitive substring match that skips inactive objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCinematicInterfaceManager : MonoBehaviour {
	protected static CharacterCinematicInterfaceManager sInstance = null;
	/// <summary>
	/// Startup must run right after AddComponent, because the list is null until then and
	/// _AddCharacter would fail.
	/// </summary>
	public static CharacterCinematicInterfaceManager GetInstance() {
		if(sInstance == null) {
			GameObject go = new GameObject("CCI_Manager");
			
			sInstance = go.AddComponent<CharacterCinematicInterfaceManager>();
			sInstance.Startup();
		}
		
		return sInstance;
	}
	
	protected void Startup() {
		mvCharacterList = new List<CharacterCinematicInterface>();
	}
	
	public static void AddCharacter(CharacterCinematicInterface character) {
		GetInstance()._AddCharacter(character);
	}
	
	public static CharacterCinematicInterface GetCharacter(string character) {
		return GetInstance()._GetCharacter(character);
	}

	public static void Play(string character, string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback) {
		GetInstance()._Play(character, scriptName, parameters, callback);
	}

	protected void _AddCharacter(CharacterCinematicInterface character) {
		mvCharacterList.Add(character);
	}

	protected void _Play(string character, string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback) {
		CharacterCinematicInterface c = null;

		// Exact, case-sensitive match starting from the most recent registration. It has no
		// active-state check, and when no name matches nothing happens.
		for(int i = mvCharacterList.Count - 1; i >= 0; --i) {
			if(mvCharacterList[i].mCharacterName == character) {
				c = mvCharacterList[i];
				break;
			}
		}

		if(c == null) {
			return;
		}

		c.Play(scriptName, parameters, callback);
	}
	
	public CharacterCinematicInterface _GetCharacter(string character) {
		if(mvCharacterList == null) {
			return null;
		}

		for(int i = mvCharacterList.Count - 1; i >= 0 ; --i) {
			// The Contains test already covers equality. Example: "char" matches "Charlie_3", and
			// the latest registered active match is returned.
			if(mvCharacterList[i].mCharacterName.ToLower() == character.ToLower() || mvCharacterList[i].mCharacterName.ToLower().Contains(character.ToLower())) {
				if(mvCharacterList[i].gameObject.activeSelf) {
					return mvCharacterList[i];
				}
			}
		}
		
		return null;
	}
	
	private List<CharacterCinematicInterface> mvCharacterList;
}
