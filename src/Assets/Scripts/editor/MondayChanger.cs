/*
 * When mGameAlso is set, waits frame by frame until the game data singleton exists, then sets its
 * Monday number to mMonday.
 */
using UnityEngine;
using System.Collections;

public class MondayChanger : MonoBehaviour {
    public int mMonday;
    public bool mGameAlso = false;

	// Use this for initialization
	void Start () {		
        if(!mGameAlso) { return; }
        StartCoroutine("SetMonday");
	}

    private IEnumerator SetMonday() {
        while(GameData.sInstance == null) { yield return null; }
        GameData.SetMondayNumber(mMonday);
    }
}
