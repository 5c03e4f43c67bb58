/*
 * Shows a picked-up item's sprite on a HUD camera and later sends it to a second spot on screen.
 * On pickup the sprite is centred and scaled to fit a start rectangle and faded in.
 * MoveToEndPosition then moves and rescales it toward an end rectangle and invokes a callback.
 * Both rectangles are set in viewport coordinates and turned into world-space squares by
 * CalculateRealWorldRects, which runs in Awake and again on every pickup. The fade and move run as
 * coroutines started by name, so any StopAllCoroutines call here (SetStatus, a new pickup,
 * HidePickUpNotification) cancels whichever is running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Centered and resized version when hiding
/// </summary>
public class ItemNotification : MonoBehaviour
{
	// Hiding definitions (x-w-x-h), (x-y), hiding will has a centered x and the given y
	public Rect mStartRect 	= new Rect(0f, 0f, 0f, 0f);
	/// <summary>
	/// Viewport rectangles: only x, width and yMin are used, because the world rects are built as
	/// squares whose height equals their world width.
	/// </summary>
	public Rect mEndRect 	= new Rect(0f, 0f, 0f, 0f);
	public float mScale 	= 0.18f;	// scale when showing
	public float mFadeTime  = 0.2f;			// time for the fading in and out animation
	public float mHidingSpeed  = 100f;	// initial speed when hiding
	public float mHidingAccel  = 40f;	// acceleration when hiding
	
	/// <summary>
	/// Must be assigned in the inspector: Awake calls CalculateRealWorldRects, which uses it with
	/// no null check; only OnDrawGizmosSelected checks it for null.
	/// </summary>
	public Camera mHudCamera = null;

	private tk2dSprite mSprite;

	/// <summary>
	/// World-space squares derived from the viewport rects (x, y, width, width);
	/// ShowPickUpNotification and MoveToEndPositionCoroutine place the sprite from these.
	/// </summary>
	Rect mvWorldStartRect;
	Rect mvWorldEndRect;

	/// <summary>
	/// While false, ShowPickUpNotification returns at once.
	/// </summary>
	private bool mEnabled = true;

	void Awake()
	{
		mSprite = GetComponent<tk2dSprite>();
		CalculateRealWorldRects();	// as the ratio changes these need to be recalculated for each level
	}

	public void CalculateRealWorldRects()
	{
		float height = 0f;
		// When the aspect ratio is more than 0.01 away from 2.383838, height becomes a vertical
		// pixel offset that is then converted to world units; otherwise it stays 0 and no shift is
		// applied.
		if( Mathf.Abs(Camera2D.GetAspectRatio()-(2.383838f)) > 0.01f ){
			// Example: 1920x1200 gives |0.5625*1920 - 1200|*0.5 = |1080 - 1200|*0.5 = 60 pixels.
			height = Mathf.Abs(0.5625f*(float)Screen.width - Screen.height)*0.5f;
			// get the normalization (WARNING: do this once, not every time you need it)
			var origin 	= mHudCamera.ScreenToWorldPoint(Vector3.zero);
			var offset 	= mHudCamera.ScreenToWorldPoint(new Vector3(0,height,0));
			// Converts the pixel offset to world units by projecting two screen points and taking
			// their y difference.
			height = offset.y - origin.y;
			// This overwrites the inspector value of mStartRect.y on every call that takes this
			// branch.
			mStartRect.y = mEndRect.y + 0.05f*Mathf.Abs(Camera2D.GetAspectRatio( )/2.383838f);
		}


		// Only the top edge is projected; the width comes from its two ends, and that width is
		// reused as the height so the rect is a square.
		Vector3 topLeft 			= new Vector3(mStartRect.xMin, mStartRect.yMin, 0f);
		Vector3 topRight 			= new Vector3(mStartRect.xMax, mStartRect.yMin, 0f);
		topLeft = mHudCamera.ViewportToWorldPoint(topLeft);
		topRight = mHudCamera.ViewportToWorldPoint(topRight);
		topLeft.y 					+= height;
		mvWorldStartRect = new Rect(topLeft.x, topLeft.y, topRight.x-topLeft.x, topRight.x-topLeft.x);
		
		
		topLeft 					= new Vector3(mEndRect.xMin, mEndRect.yMin, 0f);
		topRight 					= new Vector3(mEndRect.xMax, mEndRect.yMin, 0f);
		topLeft = mHudCamera.ViewportToWorldPoint(topLeft);
		topRight = mHudCamera.ViewportToWorldPoint(topRight);
		topLeft.y 					+= height;
		mvWorldEndRect = new Rect(topLeft.x, topLeft.y, topRight.x-topLeft.x, topRight.x-topLeft.x);
	}

	/// <summary>
	/// Passing false cancels a running fade or move and hides the renderer; passing true only
	/// allows later pickups and does not show anything.
	/// </summary>
	public void SetStatus(bool status)
	{
		mEnabled = status;
		if(!status)
		{
			StopAllCoroutines();
			transform.renderer.enabled = false;
		}
	}

	public bool GetStatus()
	{
		return mEnabled;
	}
	
	public void ShowPickUpNotification(int spriteID)
	{
		if(!mEnabled)
			return;

		StopAllCoroutines();
		// While the inventory is open the notification stays hidden and no fade starts.
		if(Inventory.IsOpen()){
			transform.renderer.enabled = false;
			return;
		}

		mSprite.SetSprite(spriteID);
		transform.renderer.enabled = true;
		// Recomputed here, so screen size or aspect changes since Awake are reflected in the start
		// position.
		CalculateRealWorldRects();
		Vector3[] scale = GetPositionScale( mSprite, mvWorldStartRect );
		transform.position = scale[0];
		transform.localScale = scale[ 1 ];

		Color tmp = mSprite.color;
		// The fade starts at alpha 0, so Fade computes its speed as (1 - 0) / mFadeTime.
		tmp.a = 0f;		// make invisible
		mSprite.color = tmp;

		StartCoroutine("Fade", true);

	}

	/// <summary>
	/// Returns [0] the rect centre at z 14.5 and [1] a uniform scale that makes the longer side of
	/// the sprite's untrimmed bounds match the rect (height is used on a tie). Example: bounds 2x1
	/// and rect width 0.5 give factor 0.5/2 = 0.25.
	/// </summary>
	public static 	Vector3[] GetPositionScale( tk2dSprite sprite, Rect rect )
	{
		Vector3[] positionScale 	= new Vector3[2];
		positionScale[ 0 ] 			= new Vector3(rect.x+rect.width*0.5f, rect.y+rect.height*0.5f, 14.5f);
		Bounds bounds 				= sprite.GetUntrimmedBounds();
		float factor  				= 1f;
		if(bounds.size.x > bounds.size.y)
			factor 					= rect.width/bounds.size.x;
		else
			factor 					= rect.height/bounds.size.y;

		positionScale[ 1 ]			= new Vector3(factor, factor, 1f);
		return positionScale;
	}
	
	/// <summary>
	/// Changes alpha linearly from its current value toward the target over mFadeTime, then sets it
	/// exactly to the target so per-frame steps can't leave it short or past it; a fade out also
	/// disables the renderer.
	/// </summary>
	IEnumerator Fade(bool fadeIn)
	{
		float startTime 	= Time.time;
		Color currentColor 	= mSprite.color;
		float speed 		= 0f;
		float target 		= 0f;
		
		if(fadeIn) target = 1f;
		// Example: alpha 0, target 1, mFadeTime 0.2 gives 5 alpha units per second.
		speed = (target-mSprite.color.a)/mFadeTime;

		while((Time.time - startTime) < mFadeTime)
		{
			currentColor.a += speed*Time.deltaTime;
			mSprite.color = currentColor;
			yield return null;
		}
		
		currentColor.a = target;
		mSprite.color = currentColor;

		// hide it after fade out
		if(!fadeIn)
			renderer.renderer.enabled = false;
	}

	/// <summary>
	/// Started by name so StopAllCoroutines can cancel it; when that happens, the callback is never
	/// invoked.
	/// </summary>
	public void MoveToEndPosition( Inventory.DropModeCallback callback )
	{
		StartCoroutine( "MoveToEndPositionCoroutine", callback );
	}

	/// <summary>
	/// Moves toward the end rect's centre with ObjectMovement and scales with ObjectScale in the
	/// same frames. The scale speed and acceleration are the hiding values times |scale change /
	/// distance|, so scale is meant to keep pace with position. Example: distance 5 and scale 0.3
	/// to 0.1 give factor 0.04 and a scale speed of 100*0.04 = 4.
	/// </summary>
	public IEnumerator MoveToEndPositionCoroutine( Inventory.DropModeCallback callback )
	{	
		Vector3[] positionScale = GetPositionScale( mSprite, mvWorldEndRect );
		ObjectMovement om 		= new ObjectMovement( transform, positionScale[0], mHidingSpeed, mHidingAccel );
		float distance 			= Vector3.Distance( transform.position, positionScale[0] );
		float startScale 		= transform.localScale.x;
		float tmpDistanceMoved 	= distance;
		float scaleDiff  		= (positionScale[ 1 ].x)-startScale;
		float tmpScale			= startScale;
		Vector3 startPosition 	= transform.position;

		float factor 			= 1f/distance*(positionScale[ 1 ].x-transform.localScale.x);
		factor 					= Mathf.Abs(factor);			
		ObjectScale os 			= new ObjectScale( transform, positionScale[1].x, mHidingSpeed*factor, mHidingAccel*factor );
		// Runs until ObjectMovement reports it has reached or passed the destination; the scale
		// update does not decide when the loop ends.
		while( om.Update() )
		{
			os.Update();
			yield return null;
		}
		

		callback.Invoke();
	}
	
	/// <summary>
	/// Fast hiding method.
	/// </summary>
	public void HidePickUpNotification()
	{
		// Hides instantly by cancelling any fade or move and setting alpha to 0; the renderer
		// stays enabled.
		StopAllCoroutines();
		Color tmp = mSprite.color;
		tmp.a = 0f;
		mSprite.color = tmp;
	}

	public void FastHide()
	{
		// Unlike HidePickUpNotification, this leaves alpha and running coroutines untouched.
		renderer.renderer.enabled = false;
	}

	void OnDrawGizmosSelected()
	{
		// Draws both viewport rects as square outlines at viewport depth 5, using the inspector
		// values without the vertical offset that CalculateRealWorldRects adds.
		if(mHudCamera == null)
			return;

		Vector3 topLeft 			= new Vector3(mStartRect.xMin, mStartRect.yMin, 5f);
		topLeft = mHudCamera.ViewportToWorldPoint(topLeft);
		Vector3 topRight 			= new Vector3(mStartRect.xMax, mStartRect.yMin, 5f);
		topRight = mHudCamera.ViewportToWorldPoint(topRight);
		// extend the borders creating a square in height
		float height 				= topRight.x - topLeft.x;
		Vector3 topLeftHeight 		= new Vector3(topLeft.x, topLeft.y+height, 5f);
		Vector3 topRightHeight 		= new Vector3(topRight.x, topRight.y+height, 5f);
		
		Gizmos.DrawLine(topLeft, topLeftHeight);
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, topRightHeight);
		Gizmos.DrawLine(topRightHeight, topLeftHeight);


		topLeft 					= new Vector3(mEndRect.xMin, mEndRect.yMin, 5f);
		topLeft = mHudCamera.ViewportToWorldPoint(topLeft);
		topRight 					= new Vector3(mEndRect.xMax, mEndRect.yMin, 5f);
		topRight = mHudCamera.ViewportToWorldPoint(topRight);
		// extend the borders creating a square in height
		height 						= topRight.x - topLeft.x;
		topLeftHeight 				= new Vector3(topLeft.x, topLeft.y+height, 5f);
		topRightHeight 				= new Vector3(topRight.x, topRight.y+height, 5f);
		
		Gizmos.DrawLine(topLeft, topLeftHeight);
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, topRightHeight);
		Gizmos.DrawLine(topRightHeight, topLeftHeight);
	}
}
