/*
 * Draws an editor rectangle centred on this object. Its half height is the camera's orthographic
 * size, and its half width is that size times 2.383838, the value ManualCamera compares with the
 * camera aspect.
 */
using UnityEngine;

public class CameraLimits : MonoBehaviour
{
    void OnDrawGizmos()
    {
        float   sizeFromCanvas  = camera.orthographicSize;
        float   sizeHFromCanvas = sizeFromCanvas * 2.383838f;
        Vector3 SizeH           = new Vector3( sizeHFromCanvas, 0f, 0f );
        Vector3 SizeV           = new Vector3( 0f, sizeFromCanvas, 0f );

        Vector3 pos             = this.transform.position;

        Gizmos.DrawLine( pos - SizeH - SizeV, pos + SizeH - SizeV );
        Gizmos.DrawLine( pos - SizeH + SizeV, pos + SizeH + SizeV );
        Gizmos.DrawLine( pos - SizeH + SizeV, pos - SizeH - SizeV );
        Gizmos.DrawLine( pos + SizeH + SizeV, pos + SizeH - SizeV );
    }
}
