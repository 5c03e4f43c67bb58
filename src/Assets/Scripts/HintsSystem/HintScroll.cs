/*
 * Drives a draggable scroll handle that moves vertically between two points and scrolls a text
 * block in proportion to it. Awake and SetStatus capture the resting positions; OnMouseDown, fired
 * through the collider, decides whether the text overflows and arms dragging; CustomUpdate then
 * follows the pointer each frame while the button is held. SetPosition jumps straight to a
 * fraction of the range. The handle's ring and line renderers and its collider are shown only
 * while the text extends below mTextLowerLimit.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class HintScroll : MonoBehaviour {

	public Transform mTextTransform;

    public tk2dTextMesh mText;
	public Vector3 mStartPoint;
	public Vector3 mEndPoint;
	public float mTextHigherLimit; // Mayor alejamiento vertical que puede desplazarse
	public float mTextLowerLimit;  // Mayor acercamiento vertical que puede desplazarse
	public Camera mCamera;

	public Renderer mRing;
    public Renderer mLine;

	private bool mvIsScrollSelected = false;
	/// <summary>
	/// Text y captured in Awake; every scroll offset is measured from this resting position.
	/// </summary>
	private float mvTextStartPosition;
	private bool mvEnabled = false;

	private Vector3 mvStartPoint;
	private Vector3 mvEndPoint;
	/// <summary>
	/// Distance the text must travel for a full handle sweep, recomputed from the text bounds
	/// before each drag or jump.
	/// </summary>
	private float mvMovementLength = 1.0f;


	void Awake()
	{
		RecalculatePoints();

		collider.enabled = false;
		mvStartPoint.z = mTextTransform.position.z;
		mvEndPoint.z = mTextTransform.position.z;

		mvMovementLength = Mathf.Abs(mvEndPoint.y - mvStartPoint.y);
		
		mvTextStartPosition = mTextTransform.position.y;
	}

    public void RecalculatePoints()
    {
        mvStartPoint = mStartPoint;
        // Only y is scaled by the Camera2D ratio; x and z keep the inspector values.
        mvStartPoint.y = mStartPoint.y / Camera2D.GetOrthoConvertRatio();


        mvEndPoint = mEndPoint;
        mvEndPoint.y = mEndPoint.y / Camera2D.GetOrthoConvertRatio();

    }

	public void SetStatus(bool status)
	{
        RecalculatePoints();

        // Positions reset only when the enabled state actually changes, so repeated calls with the
        // same state keep the current scroll.
        if (status != mvEnabled)
        {
            ResetPositions();
        }
		mvEnabled = status;
		collider.enabled = status;
	    if (status)
	    {
	        Vector2 vMax = new Vector2(mText.renderer.bounds.max.x, mText.renderer.bounds.min.y);
	        // The handle appears only when the lower limit sits above the text's bottom edge,
	        // meaning the text overflows.
	        SetRenderers((mTextLowerLimit - vMax.y > 0.0f));
	    }
	    else
	    {
	        SetRenderers(false);
	    }
	}

    public void SetRenderers(bool status)
    {
        mRing.enabled = status;
        mLine.enabled = status;
        collider.enabled = status;
    }

	public void ResetPositions()
	{
		transform.position = new Vector3(transform.position.x, mvStartPoint.y, transform.position.z);
		mTextTransform.position = new Vector3(mTextTransform.position.x, mvTextStartPosition, mTextTransform.position.z);
	}

	void OnMouseDown()
	{
		if (!mvEnabled)
		{
			return;
		}

		// Calculamos cuanto se puede desplazar y si se puede
        Vector2 vMax = new Vector2(mText.renderer.bounds.max.x, mText.renderer.bounds.min.y);

		// Height by which the text's bottom must rise to reach the lower limit from where it is
		// now.
		mvMovementLength = mTextLowerLimit - vMax.y;


		if (mvTextStartPosition != mTextTransform.position.y)
		{
			// If the text is already scrolled, that offset is added back so the length is measured
			// from the resting position.
			mvMovementLength += Mathf.Abs(mvTextStartPosition - mTextTransform.position.y);
		}

		if (mvMovementLength <= 0.0f)
		{
			ResetPositions();
			return;
		}

		mvIsScrollSelected = true;
	}

	public bool CustomUpdate()
	{
		if (!mvEnabled)
		{
			return false;
		}

		if (InputManager.IsLeftButtonReleased(InputManager.LOCK_OPEN_INVENTORY))
		{
			mvIsScrollSelected = false;

		}
		else if (InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY) && mvIsScrollSelected)
		{
			return true;
		}
		else if (InputManager.IsLeftButtonStayingDown(InputManager.LOCK_OPEN_INVENTORY) && mvIsScrollSelected)
		{
		    float yPosition = InputManager.GetRealWorldMousePosition(mCamera).y;

			// Si el usuario ha logrado hacer click dentro del scroll pero se ha salido sin soltarlo lo dejamos como estaba
			if (yPosition == 0.0f)
			{
				return true;
			}

			// Comprobamos que no se desplaza mas el scroll de lo que permiten sus límites
			if (yPosition > mvStartPoint.y)
			{
				yPosition = mvStartPoint.y;
			}
			else if (yPosition < mvEndPoint.y)
			{
				yPosition = mvEndPoint.y;
			}

			transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);

			//  Seteamos el texto en su nueva posicion
			float vMoveTextPercent = (mvStartPoint.y - yPosition) / (mvStartPoint.y - mvEndPoint.y);
			mTextTransform.position = new Vector3(mTextTransform.position.x, mvTextStartPosition + mvMovementLength * vMoveTextPercent, mTextTransform.position.z);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Mueve el scroll a una posicion desde 0.0f a 1.0f
	/// </summary>
	public void SetPosition(float percent)
	{
		// Text is moved back to rest first so its bounds give the full overflow rather than what
		// remains.
		mTextTransform.position = new Vector3(mTextTransform.position.x, mvTextStartPosition, mTextTransform.position.z);

        Vector2 vMax = new Vector2(mText.renderer.bounds.max.x, mText.renderer.bounds.min.y);
		mvMovementLength = mTextLowerLimit - vMax.y;
		if (mvMovementLength <= 0.0f)
		{
			SetRenderers(false);
		    return;
		}
		SetRenderers(true);

		// Percent 0 puts the handle at the start point, 1 at the end point; text moves by the same
		// fraction of its length.
		transform.position = new Vector3(transform.position.x, mvStartPoint.y - (percent * (mvStartPoint.y - mvEndPoint.y)), transform.position.z);
		mTextTransform.position = new Vector3(mTextTransform.position.x, mvTextStartPosition + mvMovementLength * percent, mTextTransform.position.z);
	}

	/// <summary>
	/// Pinta la posición de LD del scroll
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(mvStartPoint, 50);

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(mvEndPoint, 50);

		Gizmos.color = Color.green;
		// mTextHigherLimit is drawn here but not read by the scroll logic.
		Gizmos.DrawWireSphere(new Vector3(mvStartPoint.x - 200.0f, mTextHigherLimit, mvStartPoint.z), 50);

		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(new Vector3(mvEndPoint.x - 200.0f, mTextLowerLimit, mvEndPoint.z), 50);
	}
}
