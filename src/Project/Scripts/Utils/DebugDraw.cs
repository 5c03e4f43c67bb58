/*
 * Debug line helpers built on Debug.DrawLine, which shows a line for one frame. The timed versions
 * redraw from a coroutine on the scene's DebugDraw component until their duration passes. They
 * find that component on first use through sInstance and do nothing if none exists. DrawCrossOnce
 * needs no component and draws for the current frame only.
 */
using System;
using System.Collections;
using UnityEngine;

public class DebugDraw : MonoBehaviour 
{
    /// <summary>
    /// Coroutines need a live component to run on; Awake sets this field, or the helpers find a
    /// component on first use.
    /// </summary>
    public static DebugDraw     sInstance       = null;
    
    public static void DrawLine( Vector3 a, Vector3 b, Color c, float duration )
    {
        if( sInstance == null )
        {
            sInstance = GameObject.FindObjectOfType( typeof( DebugDraw ) ) as DebugDraw;

            if( sInstance == null )
            {
                return;
            }
        }

        sInstance.StartCoroutine( sInstance.DrawLineTimed( a, b, c, duration ) );
    }

    public static void DrawLineEditor( Vector3 a, Vector3 b, Color c, float duration )
    {
    }
    
    /// <summary>
    /// size is the half length of each arm. An unset color becomes white, so transparent black,
    /// which equals default(Color), cannot be requested.
    /// </summary>
    public static void DrawCross( Vector3 position, float size = 50f, Color c = default( Color ), float duration = 10f )
    {
        if( sInstance == null )
        {
            sInstance = GameObject.FindObjectOfType( typeof( DebugDraw ) ) as DebugDraw;

            if( sInstance == null )
            {
                return;
            }
        }

        if( c == default( Color ) ) c = Color.white;

        sInstance.StartCoroutine( sInstance.DrawCrossTimed( position, size, c, duration ) );
    }
    
    /// <summary>
    /// Calls Awake on a newly found instance, and counts the duration in wall-clock seconds through
    /// DateTime.Now rather than game time.
    /// </summary>
    public static void DrawCrossEditor( Vector3 position, float size, Color c, float duration )
    {
        if( sInstance == null )
        {
            sInstance = GameObject.FindObjectOfType( typeof( DebugDraw ) ) as DebugDraw;
            
            if( sInstance == null )
            {
                return;
            }
            
            sInstance.Awake();
        }

        sInstance.StartCoroutine( sInstance.DrawCrossTimedEditor( position, size, c, duration ) );
    }
    
    /// <summary>
    /// Draws three lines through the point, along x, y and z, each 2 * size long, for one frame
    /// only; callers such as Cursor repeat the call on every update.
    /// </summary>
    public static void DrawCrossOnce( Vector3 position, float size, Color color )
    {
       // Guardamos en temporal el transform
        Vector3     point       = position;

        // Recalculamos la posicion para los puntos
        Vector3     start01     = new Vector3( point.x + size, point.y, point.z );
        Vector3     end01       = new Vector3( point.x - size, point.y, point.z );
        Vector3     start02     = new Vector3( point.x, point.y + size, point.z );
        Vector3     end02       = new Vector3( point.x, point.y - size, point.z );
        Vector3     start03     = new Vector3( point.x, point.y, point.z + size );
        Vector3     end03       = new Vector3( point.x, point.y, point.z - size );
        
        Debug.DrawLine( start01, end01, color );
        Debug.DrawLine( start02, end02, color );
        Debug.DrawLine( start03, end03, color );
    }
    
    
    
    //******************************************************************
    
    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Redraws each frame until duration seconds of Time.time have passed; a duration of zero or
    /// less draws nothing.
    /// </summary>
    IEnumerator DrawLineTimed( Vector3 a, Vector3 b, Color c, float duration )
    {
        float   t   = Time.time;

        while( Time.time - t < duration )
        {
            Debug.DrawLine( a, b, c );
            yield return null;
        }
    }
    
    IEnumerator DrawCrossTimed( Vector3 position, float size, Color color, float duration )
    {
        // Guardamos en temporal el transform
        Vector3     point       = position;
        float       t           = Time.time;

        // Recalculamos la posicion para los puntos
        Vector3     start01     = new Vector3( point.x + size, point.y, point.z );
        Vector3     end01       = new Vector3( point.x - size, point.y, point.z );
        Vector3     start02     = new Vector3( point.x, point.y + size, point.z );
        Vector3     end02       = new Vector3( point.x, point.y - size, point.z );
        Vector3     start03     = new Vector3( point.x, point.y, point.z + size );
        Vector3     end03       = new Vector3( point.x, point.y, point.z - size );
        
        while( Time.time - t < duration )
        {
            Debug.DrawLine( start01, end01, color );
            Debug.DrawLine( start02, end02, color );
            Debug.DrawLine( start03, end03, color );
            
            yield return null;
        }
    }
    
    IEnumerator DrawCrossTimedEditor( Vector3 position, float size, Color color, float duration )
    {
        DateTime    time        = DateTime.Now;
        
        // Guardamos en temporal el transform
        Vector3     point       = position;

        // Recalculamos la posicion para los puntos
        Vector3     start01     = new Vector3( point.x + size, point.y, point.z );
        Vector3     end01       = new Vector3( point.x - size, point.y, point.z );
        Vector3     start02     = new Vector3( point.x, point.y + size, point.z );
        Vector3     end02       = new Vector3( point.x, point.y - size, point.z );
        Vector3     start03     = new Vector3( point.x, point.y, point.z + size );
        Vector3     end03       = new Vector3( point.x, point.y, point.z - size );
        
        while( DateTime.Now.Subtract( time ).TotalSeconds < duration )
        {
            Debug.DrawLine( start01, end01, color );
            Debug.DrawLine( start02, end02, color );
            Debug.DrawLine( start03, end03, color );
            
            yield return null;
        }
    }
}
