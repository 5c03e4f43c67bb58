/*
 * Loads the level named by mSceneLevel through GameData whenever any collider enters this object's
 * trigger, with no check on what entered.
 */
using UnityEngine;

public class RoomChangeTrigger : MonoBehaviour
{
    public string mSceneLevel = "";

    private void OnTriggerEnter(Collider other)
    {
        GameData.GetInstance().LoadLevel(mSceneLevel);
    }
}
