/*
 * An empty component that declares no fields or methods, so attaching it to an object adds no
 * behaviour.
 */
using UnityEngine;

public class NewspaperTester : MonoBehaviour {
}
