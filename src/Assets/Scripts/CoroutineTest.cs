/*
 * Tests named coroutines from the keyboard. Pressing A starts seven Test coroutines, and each one
 * waits its argument in seconds and then logs. Five logs therefore follow after 2 s, then one at 4
 * s and one at 6 s.
 */
using UnityEngine;
using System.Collections;

public class CoroutineTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A) == true)
        {
            this.StartCoroutine("Test", 2);
            this.StartCoroutine("Test", 2);
            this.StartCoroutine("Test", 2);
            this.StartCoroutine("Test", 2);
            this.StartCoroutine("Test", 2);
            this.StartCoroutine("Test", 4);
            this.StartCoroutine("Test", 6);
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            // Stopping by name ends every pending Test coroutine on this behaviour, so no further
            // logs appear.
            this.StopCoroutine("Test");
        }
    }

    IEnumerator Test(float x)
    {
        yield return new WaitForSeconds(x);
        Debug.Log("Finished " + x);
    }
}
