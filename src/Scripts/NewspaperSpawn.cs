/*
 * Tracks collected newspapers as a saved string of eight '0'/'1' flags, one per monday. At scene
 * start it spawns a pickable newspaper for each earlier monday whose flag is still '0'. Awake
 * starts a coroutine that waits for the save manager and a non-negative monday number before
 * spawning.
 */
using UnityEngine;
using System.Collections;

public class NewspaperSpawn : MonoBehaviour {	
	public float mStartZ;
	public Vector3[] mPositions;
	public int[] mObjectIndices;

    /// <summary>
    /// Writes "00000000" when the key is missing. A stored string shorter than eight is replaced in
    /// the result but not rewritten.
    /// </summary>
    public static char[] GetNewspapersArray() {
        string newspapers = "00000000";
        if (SaveGameManager.ContainsKey("Newspapers")) {
            newspapers = SaveGameManager.GetString("Newspapers");
            if (newspapers.Length < 8)
                newspapers = "00000000";
        } else {
            SaveGameManager.SetString("Newspapers", newspapers);
        }
        return newspapers.ToCharArray();
    }

    /// <summary>
    /// monday is one-based: monday 3 sets index 2. Out-of-range values change no flag, but the
    /// string is still saved.
    /// </summary>
    public static void AddNewspaper(int monday) {
        char[] newspapers = GetNewspapersArray();
        if ((monday-1) >= 0 && (monday-1) < newspapers.Length) {
            newspapers[monday-1] = '1';
        }
        SaveGameManager.SetString("Newspapers", new string(newspapers));
    }

    public static int GetNewspapersQuantity() {
        char[] newspapers = GetNewspapersArray();
        int total = 0;
        for (int i = 0; i < newspapers.Length; ++i) {
            if (newspapers[i] == '1')
                ++total;
        }

        return total;
    }

    void Awake() {
        StartCoroutine("WaitForSaveGameManager");
    }

    IEnumerator WaitForSaveGameManager() {
        while (SaveGameManager.GetInstance() == null) {
            yield return null;
        }

        while (GameData.GetMondayNumber() < 0) {
            yield return null;
        }
        StartObjects();
    }

    public void StartObjects() {
        int mondayNumber = GameData.GetMondayNumber();
        char[] newspapers = GetNewspapersArray();
        // Walks back from index mondayNumber-2. With mondayNumber 4, indices 2, 1 and 0 (mondays
        // 3, 2 and 1) go to positions 0, 1 and 2. A collected monday still uses up its position.
        for (int monday = mondayNumber - 2, positionIndex = 0; monday >= 0 && positionIndex < mondayNumber; --monday, ++positionIndex) {
            if (newspapers[monday] != '0')
                continue;
            Spawn(monday + 1, positionIndex);
        }
    }

    /// <summary>
    /// Positions beyond mPositions are skipped. Each later position sits 0.5 further in z, while
    /// the stored z is used as the rotation angle in degrees. Both event ids add the monday's
    /// mObjectIndices entry to fixed bases.
    /// </summary>
    public void Spawn(int monday, int positionIndex) {
        if (positionIndex >= mPositions.Length)
            return;
        Vector3 position = mPositions[positionIndex];
        position.z = mStartZ + 0.5f * (positionIndex + 1);
        GameObject instance = (GameObject)Instantiate(Resources.Load("Periodico"), position, Quaternion.Euler(0, 0, mPositions[positionIndex].z));
        NewspaperPickable ip = instance.GetComponent<NewspaperPickable>();
        ip.mID += "_d" + monday;
        ip.mMonday = monday;
        // All interaction points share the spawn's x and y at z 60.
        position.z = 60;
        ip.mObjectCenter = ip.mTalkPosition = ip.mGoToPickPosition = ip.mGoToLookPosition = position;
        ip.mEventsID = new int[2];
        ip.mEventsID[0] = 901000 + mObjectIndices[monday - 1];
        ip.mEventsID[1] = 903000 + mObjectIndices[monday - 1];
        ip.mHoverPhrase = mObjectIndices[monday - 1];
        ip.Startup();
        IZonesManager.GetIZonesManager().RegisterZone(ip);
    }

    /// <summary>
    /// Editor gizmos: a sphere per position and a 40-unit line along its angle, tinted from white
    /// toward yellow.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (mPositions == null)
            return;
        Vector3 position = Vector3.zero;
        Color c = Color.white;
        float colorStep = 1.0f / mPositions.Length;
        for (int i = 0; i < mPositions.Length; ++i) {
            Gizmos.color = c;
            Gizmos.DrawWireSphere(mPositions[i], 20);
            position = mPositions[i] + new Vector3(Mathf.Cos(Mathf.Deg2Rad * mPositions[i].z) * 40, Mathf.Sin(Mathf.Deg2Rad * mPositions[i].z) * 40, 0);
            Gizmos.DrawLine(mPositions[i], position);
            c.b -= colorStep;
        }
    }
}
