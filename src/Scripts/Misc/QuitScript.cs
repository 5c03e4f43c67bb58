/*
 * Quits on Escape, read through InputManager or, when no InputManager exists, from raw key input.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
    void Update()
    {
        if( InputManager.IsEscapePressed() || ( null==InputManager.sInstance && Input.GetKeyDown( KeyCode.Escape ) ) )
        {
            Application.Quit();
            return;
        }
    }
}
