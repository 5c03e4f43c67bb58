/*
 * A single item icon inside the book HUD, drawn by a child GUITexture. Startup copies the item's
 * settings, scales and places the icon relative to the book's open frame, and hides it. BookHUD
 * then drives each item: Show and Hide with the book, CustomUpdate to detect a press, Move while
 * dragging, and RestorePosition and ItemRelease on release. mvDefaultRect is the home rect that
 * RestorePosition returns the icon to; Substitute replaces that rect when the item is created
 * through a combination.
 */
using UnityEngine;

public class CarriedItem : MonoBehaviour 
{
	public bool mEnabled;
	public bool mCanBeDragged;
	public Texture2D mTexture;
	public Texture2D mDraggedTexture;
	public int mCombinesWith = -1;
	public string mID = string.Empty;
	public int mCombinationItem = -1;
	
	public Vector2 mCurrentPosition;
	
	private GUITexture mGUITexture;
	
	private static float sZDepth = 0.2f;
	private static float sZDraggedDepth = 0.3f;
	
	private Rect mvDefaultRect;
	private Vector2 mvMoveOffset = Vector2.zero;
	
	public void Startup(BookHUD.CarriedItemContainer item, Rect bookRect, Texture2D bookTexture)
	{
		CopyProperties(item);
		
		transform.position = Vector3.zero;
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		
		GameObject lNewTexture = new GameObject("Texture");
		lNewTexture.transform.parent = transform;
		
		mGUITexture = lNewTexture.AddComponent<GUITexture>();
		mGUITexture.texture = item.mTexture;
		
		Rect pixelInset = mGUITexture.pixelInset;
		// Screen pixels per book-texture pixel. For example, a 512-pixel-tall book texture drawn
		// 256 px tall gives 0.5.
		float lScaleRatio = bookRect.height / bookTexture.height;
		
		// With a ratio of 0.5, a 100x50 item texture becomes 25 px tall, and the width from its
		// aspect ratio is 50 px.
		pixelInset.height = ((float)item.mTexture.height) * lScaleRatio;
		pixelInset.width = (float)item.mTexture.width
			/ (float)item.mTexture.height * pixelInset.height;
		
		// The offset is in book-texture pixels and is scaled by the same ratio. The y value is
		// subtracted from Screen.height.
		pixelInset.x = bookRect.x + item.mRelativeSizePosition.x * lScaleRatio;
		pixelInset.y = Screen.height - (bookRect.y + item.mRelativeSizePosition.y * lScaleRatio);
	
		mGUITexture.pixelInset = pixelInset;
		
		mvDefaultRect = pixelInset;
		
		mCurrentPosition.x = pixelInset.x;
		mCurrentPosition.y = pixelInset.y;
		
		lNewTexture.transform.position = new Vector3(0.0f, 0.0f, sZDepth);
		
		// Items start hidden until the book finishes opening.
		Hide();
	}
	
	void CopyProperties(BookHUD.CarriedItemContainer item)
	{
		mEnabled = item.mEnabled;
		mCanBeDragged = item.mCanBeDragged;
		mTexture = item.mTexture;
		mDraggedTexture = item.mDraggedTexture;
		mCombinesWith = item.mCombinesWith;
		mID = item.mID;
		mCombinationItem = item.mCombinationItem;
	}
	
	public void Show()
	{
		// Disabled items, such as ones already used or combined away, stay hidden when the book
		// opens.
		if(mEnabled)
		{
			mGUITexture.enabled = true;
		}
	}
	
	public void Hide()
	{
		mGUITexture.enabled = false;
	}
	
	public bool ItemRelease(CarriedItem[] items)
	{
		// Combining needs a draggable item and a partner index inside the array.
		if(!mCanBeDragged || mCombinesWith < 0 || mCombinesWith >= items.Length)
		{
			return false;
		}
		
		bool lWasSubstituted = false;
		
		// A drop on the partner disables both items and turns on the result item at the partner's
		// rect.
		if(items[mCombinesWith].Contains(InputManager.GetMousePosition()))
			
		{
			Loading.ShowLoadAnimation(true);
			SetStatus(false);
			items[mCombinesWith].SetStatus(false);
			items[mCombinationItem].Substitute(items[mCombinesWith].GetRect());
			lWasSubstituted = true;
		}
		
		return lWasSubstituted;
	}
	
	/// <summary>
	/// Sets the home rect, not the current inset.
	/// </summary>
	public void Substitute(Rect rect)
	{
		mGUITexture.enabled = true;
		mEnabled = true;
		mvDefaultRect = rect;
	}
	
	public bool CustomUpdate()
	{
		if(mEnabled && InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY))
		{
			Vector2 pixelMousePosition = InputManager.GetMousePosition();
			// Stores where the cursor grabbed the icon, so that Move keeps that point under the
			// cursor.
			mvMoveOffset.x = pixelMousePosition.x - mGUITexture.pixelInset.x;
			mvMoveOffset.y = pixelMousePosition.y - mGUITexture.pixelInset.y;
			return mGUITexture.pixelInset.Contains(pixelMousePosition);
		}
		
		return false;
	}
	
	/// <summary>
	/// Example: pressed at (110,60) on an icon at (100,50) gives an offset of (10,10). The cursor
	/// at (200,100) then puts the icon at (190,90).
	/// </summary>
	public void Move(Vector2 position)
	{
		if(!mCanBeDragged)
		{
			return;
		}
		
		mGUITexture.texture = mDraggedTexture;
		Rect rect = mGUITexture.pixelInset;
		rect.x = position.x - mvMoveOffset.x;
		rect.y = position.y - mvMoveOffset.y;
		
		mGUITexture.pixelInset = rect;
		
		Vector3 zPosition = transform.position;
		
		// While dragged, the icon uses z 0.3, against 0.2 for resting items and 0.1 for the book.
		zPosition.z = sZDraggedDepth;
		
		mGUITexture.transform.position = zPosition;
	}
	
	public void RestorePosition()
	{
		if(!mCanBeDragged)
		{
			return;
		}
		
		mGUITexture.texture = mTexture;
		mGUITexture.pixelInset = mvDefaultRect;
		
		Vector3 zPosition = transform.position;
		
		zPosition.z = sZDepth;
		
		mGUITexture.transform.position = zPosition;
	}
	
	public bool Contains(Vector2 position)
	{
		return mGUITexture.pixelInset.Contains(position);
	}
	
	public Rect GetRect()
	{
		return mGUITexture.pixelInset;
	}
	
	/// <summary>
	/// Changes both the logical enabled flag and the visibility, unlike Show and Hide, which change
	/// only visibility.
	/// </summary>
	public void SetStatus(bool enabled)
	{
		mEnabled = enabled;
		mGUITexture.enabled = enabled;
	}
}
