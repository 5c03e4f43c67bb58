/*
 * Serves as the base for the game's cameras: Startup caches the Camera and Transform for
 * subclasses, which override UpdateCamera. Static helpers test and convert world points through
 * the active camera, which is the cinematic one while CinematicsTheater is enabled and Camera2D's
 * instance otherwise.
 */
using UnityEngine;

public class BaseCamera : MonoBehaviour
{
    protected Transform 		mpTransform = null;
    protected Camera 			mpCamera = null;

    [System.NonSerialized]
    public float 				mDesignOrtographicSize = 384.0f;
    [System.NonSerialized]
    public float 				mBaseOrthoSize = 384.0f;
    [System.NonSerialized]
    public float 				mBaseAspectRatio = 2.383838f;

    public Vector2 				mBounds = new Vector2(0.0f, 10.0f);

    public virtual void Startup(CharacterController2D target, bool goToCharacterPositionOnStartup)
    {
        mpCamera = this.camera;
        mpTransform = this.transform;
    }

    public virtual void UpdateCamera()
    {}

    public static bool IsVisible(Vector3 point)
    {
        // With no Camera2D instance every point counts as not visible.
        if(Camera2D.sInstance == null)
            return false;

        Camera cam = Camera2D.sInstance.camera;
        
        if( CinematicsTheater.IsEnabled() )
        {
            cam = CinematicsTheater.GetInstance().camera;
        }

        Vector3 cpoint = cam.WorldToViewportPoint( point );
        
        // Viewport coordinates run from 0 to 1 across the view, edges included; a point at x 1.2
        // is off screen.
        if(cpoint.x > 1 || cpoint.x < 0 || cpoint.y < 0 || cpoint.y > 1)
        {
            return false;
        }
        
        return true;
    }
    
    public static Vector3 GetScreenPosition(Vector3 position)
    {
        if(CinematicsTheater.IsEnabled())
        {
            return CinematicsTheater.GetInstance().GetScreenPosition(position);
        }
        return Camera2D.sInstance.CalculateScreenPosition(position);
    }
}
