/*
 * Bobs the wagon door vertically once Run enables it, changing the frequency at random and
 * clamping the height between mYBounds.x and mYBounds.y.
 */
using UnityEngine;

public class WagonDoorShake : MonoBehaviour {
    
    public float mA = 1.0f;
    public float mW = 1.0f;
    public Vector2 mYBounds = Vector3.zero;
    
    private Transform mvTransform = null;
    private float mvStartTime = 0;
    private float mvElapsedTime = 0;
    private float mvBaseY = 0;
    private Vector3 mvPosition = Vector3.zero;
    private float mvLastUpdate = 0; // To make the shake non-constant
    private float mvCurrentA = 1.0f;
    private float mvCurrentW = 1.0f;
    // Use this for initialization
    void Awake () {
        mvTransform = transform;
        enabled = false;
    }
    
    public void Run () {
        enabled = true;
        // Records the start time and current position; y then moves from that position each frame.
        mvLastUpdate = mvStartTime = Time.time;
        mvPosition = mvTransform.position;
        mvBaseY = mvPosition.y;
        mvCurrentA = mA;
        mvCurrentW = mW;
    }
    
    // Update is called once per frame
    void LateUpdate () {
        // Swift speed changes 
        if( Time.time - mvLastUpdate > 1/mvCurrentW ){
            // About every 1/W seconds, W is redrawn between 80% and 100% of mW. E.g. mW 2 gives a
            // redraw every 0.5 to 0.625 s.
            mvLastUpdate = Time.time;
            mvCurrentW = Random.Range(mW*0.8f, mW);
        }    
        mvElapsedTime = Time.time - mvStartTime;
        // Moves y at a velocity of -A·cos(W·t), so while W stays fixed the offset from the start
        // follows -(A/W)·sin(W·t).
        mvPosition.y += -Time.deltaTime * Mathf.Cos(mvCurrentW*mvElapsedTime)*mvCurrentA;
        
        if(mvPosition.y > mYBounds.y){
            mvPosition.y = mYBounds.y;
        }
        else if(mvPosition.y < mYBounds.x){
            mvPosition.y = mYBounds.x;
        }
        
        mvTransform.position = mvPosition;
    }
}
