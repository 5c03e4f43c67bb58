/*
 * Declares an empty MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;
using Container = ListenerContainer;

public class SaveGameUI : MonoBehaviour
{
}
