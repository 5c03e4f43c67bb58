using UnityEngine;
using System.Collections;


public class BrunoTos : MonoBehaviour
{
    protected void Start()
    {
        StartCoroutine("WaitForGameData");
    }

    private IEnumerator WaitForGameData()
    {
        while ( GameData.GetInstance() == null ) {
            yield return null;
        }

        // wait a little bit more to assure that funcionts of GameData are properly cargadas
        yield return null;
        InteractiveZone izone = IZonesManager.GetIZonesManager().GetZone("BrunoToser_Cocina");
        if (izone != null && izone.GetVisibility())
        {
            SoundReference.Play("BrunoTosiendo");
        }
    }

}
