/*
 * Holds an on flag and a slider value, starting at off and 1, with no behaviour of its own.
 */
using UnityEngine;

public class TimeScaleSlider : MonoBehaviour
{
    public bool isOn                = false;
    public float sliderValue        = 1;
}
