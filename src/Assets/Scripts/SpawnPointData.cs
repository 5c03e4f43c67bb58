/*
 * Chooses where the player appears on entering a level, from a list of source-and-position
 * entries. GetSpawnPoint tries a saved metro entrance first, then the last sticker, then the level
 * the player came from, and falls back to Vector3.zero.
 */
using UnityEngine;

public class SpawnPointData : MonoBehaviour {

    [System.Serializable]
    public class SpawnPointConfig
    {
        public string mLevelFrom;
        public Vector3 mSpawnPoint;
    }

    public SpawnPointConfig[] mSpawnPoints;

    /// <summary>
    /// These fields cache the sticker read from the save.
    /// </summary>
    protected bool mpInitialized = false;
    protected string mpLastSticker = "";

    /// <summary>
    /// The component is reached through GameManager.sInstance; without that manager or this
    /// component the result is "". The first call copies "last_sticker" and clears it in the save,
    /// so later calls return the cached copy.
    /// </summary>
    public static string GetLastSticker()
    {
        SpawnPointData instance = null;
        if (GameManager.sInstance != null)
        {
            instance = GameManager.sInstance.GetComponent<SpawnPointData>();
            if(instance == null)
            {
                return "";
            }
        }
        else
        {
            return "";
        }

        
        if (instance.mpInitialized == false)
        {
            instance.mpLastSticker = SaveGameManager.GetString("last_sticker");
            instance.mpInitialized = true;
            SaveGameManager.SetString("last_sticker", "");
        }

        return instance.mpLastSticker;
    }

    public Vector3 GetSpawnPoint(string levelComingFrom)
    {
        // The saved metro entrance is cleared even when no entry matches, and the search then
        // moves on to the sticker.
        string lastmetro = SaveGameManager.GetString("last_metro_entrance");
        if (lastmetro.Length > 0)
        {
            SaveGameManager.SetString("last_metro_entrance", "");

            // Every search runs backward, so with duplicate sources the last entry wins.
            for(int i = mSpawnPoints.Length -1; i >= 0; --i)
            {
                if(mSpawnPoints[i].mLevelFrom == lastmetro)
                {
                    return mSpawnPoints[i].mSpawnPoint;
                }
            }
        }


        string sticker = GetLastSticker();
        if (sticker.Length > 0)
        {
            for (int i = mSpawnPoints.Length - 1; i >= 0; --i)
            {
                if (mSpawnPoints[i].mLevelFrom == sticker)
                {
                    return mSpawnPoints[i].mSpawnPoint;
                }
            }
        }

        for (int i = mSpawnPoints.Length-1; i >= 0; --i) 
        {
            if(mSpawnPoints[i].mLevelFrom == levelComingFrom)
            {
                return mSpawnPoints[i].mSpawnPoint;
            }
        }
        return Vector3.zero;
    }

    void OnDrawGizmosSelected()
    {
        if (mSpawnPoints == null)
            return;

        // The sphere size follows the camera currently drawing the gizmos.
        float width = Camera.current.orthographicSize * .08f;
        for (int i = mSpawnPoints.Length-1; i >=0 ; --i)
        {
            Gizmos.DrawSphere(mSpawnPoints[i].mSpawnPoint, width);
        }
    }

}
