/*
 * Pans this object along x from arrow keys in LateUpdate, keeping x between bounds.x and bounds.y.
 * Init subtracts the visible width from bounds.y. When the main camera's aspect differs from
 * baseAspect, Init also derives bounds.x from the leftmost BackgroundImage. Init then snaps the
 * current position into range; each call subtracts the width again.
 */
using UnityEngine;

public class ManualCamera : MonoBehaviour
{
    public  float   speed   = 1f;
    public  Vector2 bounds  = new Vector2( 0, 10 );
    /// <summary>
    /// Compared with Camera.main.aspect by exact float equality.
    /// </summary>
    float   baseAspect      = 2.383838f;

    float   mvLastUpdate;
    Vector3 mvPositionTmp;
    Transform   mvTransform;

    void Awake()
    {
        mvLastUpdate    = Time.time;
        mvTransform     = this.transform;
    }

    public void Init()
    {
        if( baseAspect == Camera.main.aspect )
        {
            // The visible width is 2 * aspect * orthographicSize, so bounds.y 10 with aspect 2 and
            // size 1 becomes 6.
            bounds.y    = bounds.y - ( 2 * Camera.main.aspect * Camera.main.orthographicSize );
        }
        else
        {
            // At least one BackgroundImage must exist, because element 0 is read before the loop.
            BackgroundImage[] background    = GameObject.FindObjectsOfType( typeof( BackgroundImage ) ) as BackgroundImage[];
            BackgroundImage master          = background[0];

            // busco la fondo mas a la izquierda
            for( int i = 0; i < background.Length; i++ )
            {
                if( master.transform.position.x > background[i].transform.position.x )
                {
                    master          = background[i];
                }
            }

            Bounds planeBounds  = master.GetPlaneBounds();

            // Putting the camera centre half a visible width to the right of the plane's left edge
            // lines up the view's left edge with it.
            bounds.x    = master.transform.position.x - ( planeBounds.size.x * 0.5f ) + ( Camera.main.aspect * Camera.main.orthographicSize );
            bounds.y    = bounds.y - ( 2 * Camera.main.aspect * Camera.main.orthographicSize );
        }

        // nos aseguramos de estar bien ajustados
        Vector3 pos = this.transform.position;
        if( pos.x < bounds.x )
        {
            pos.x       = bounds.x;
            this.transform.position = pos;
        }
        else if( pos.x > bounds.y )
        {
            pos.x       = bounds.y;
            this.transform.position = pos;
        }
    }    
    
    /// <summary>
    /// Only the first held key among left, right and up is used. Left moves by smoothDeltaTime *
    /// speed, right by the real time since the last LateUpdate * speed, and up also moves right,
    /// scaled by Screen.height * aspect / (2 * orthographicSize) * deltaTime * (speed + 20).
    /// </summary>
    void LateUpdate()
    {
        if( Input.GetKey( KeyCode.LeftArrow ) )
        {
            mvPositionTmp   = mvTransform.position;
            mvPositionTmp.x -= Time.smoothDeltaTime * speed;

            if( mvPositionTmp.x < bounds.x )
            {
                mvPositionTmp.x = bounds.x;
            }
            
            mvTransform.position    = mvPositionTmp;
        }
        else if( Input.GetKey( KeyCode.RightArrow ) )
        {
            mvPositionTmp   = mvTransform.position;
            mvPositionTmp.x += ( Time.time - mvLastUpdate ) * speed;
            
            if( mvPositionTmp.x > bounds.y )
            {
                mvPositionTmp.x = bounds.y;
            }
            
            mvTransform.position    = mvPositionTmp;
        }
        else if( Input.GetKey( KeyCode.UpArrow ) )
        {
            mvPositionTmp   = mvTransform.position;
            mvPositionTmp.x += ( Screen.height * Camera.main.aspect / ( Camera.main.orthographicSize * 2 ) ) * Time.deltaTime * ( speed + 20 );
            
            if( mvPositionTmp.x > bounds.y )
            {
                mvPositionTmp.x = bounds.y;
            }
            
            mvTransform.position    = mvPositionTmp;
        }

        // Recorded on every LateUpdate, so each right-arrow step covers only the time since the
        // previous one.
        mvLastUpdate    = Time.time;
    }

}
