/*
 * Declares a component whose Awake and Update are empty.
 */
using UnityEngine;

public class CinematicSequenceManager : MonoBehaviour
{
    void Awake()
    {
    }

    void Update ()
    {	
    }
}
