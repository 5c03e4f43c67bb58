/*
 * Draws an editor sphere, half-transparent white, with radius distance around this object.
 */
using UnityEngine;

public class DistanceGizmo : MonoBehaviour 
{
  public float distance = 10.0f;
  void OnDrawGizmos() 
  {
    Gizmos.color = new Color(1, 1, 1, 0.5f);
    Gizmos.DrawSphere(transform.position, distance);
  }
}
