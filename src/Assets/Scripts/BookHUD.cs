/*
 * Runs an inventory book drawn as a GUITexture. The book animates open and shut by stepping
 * through frame textures, and the player can drag carried items out of it. StartUp must run first:
 * it builds the book texture, computes a pixel rect for each frame and creates one CarriedItem per
 * container, placed against the fully open frame. After that, an outside caller calls CustomUpdate
 * every frame. It starts drags, turns clicks into opening or closing, advances the animation and
 * moves the dragged item. The open/closed, animating and dragging flags tie these steps together,
 * and opening holds the LOCK_OPEN_INVENTORY input lock until the closing animation ends.
 */
using UnityEngine;

public class BookHUD : MonoBehaviour 
{
	/// <summary>
	/// Per-item settings set in the inspector, which CarriedItem copies at startup. mCombinesWith
	/// and mCombinationItem are indices into the same item array, and a negative mCombinesWith
	/// turns combining off. mRelativeSizePosition is an offset in book-texture pixels.
	/// </summary>
	[System.Serializable]
	public class CarriedItemContainer
	{
		public bool mEnabled;
		public bool mCanBeDragged;
		public Texture2D mTexture;
		public Texture2D mDraggedTexture;
		public string mID = string.Empty;
		public int mCombinesWith = -1;
		public int mCombinationItem = -1;
		public Vector2 mRelativeSizePosition = Vector2.one;
	}
	
	public Texture2D[] mBookAnimation;
	public Rect[] mAnimationRelativeRects;
	/// <summary>
	/// After StartUp this holds the index of the last, fully open frame rather than a count.
	/// </summary>
	public int mAnimationFrames = 5;
	
	public float mBookRelativeSize = 0.01f;
	public Vector2 mBookRelativePosition = Vector2.one;
	
	public CarriedItemContainer[] mCarriedObjects;
	
	private float mvFrameRate = 12.0f;
	
	private GUITexture mGUITexture;
	
	public static float sZDepth = 0.1f;
	
	private bool mvIsAnimationPlaying = false;
	private int mvCurrentFrame = 0;
	private float mvAnimationStartTime = 0.0f;
	private Rect mvBasePixelInset;
	private Rect[] mvFramesPixelInsets;
	
	private CarriedItem[] mvItems;
	
	private bool mvIsBookClosed = true;
	
	private CarriedItem mvCurrentlyDragged = null;
	
	private bool mvIsDragging = false;
	
	public void StartUp()
	{
		// With no frames there is nothing to show, so setup stops and none of the items are
		// created.
		if(mBookAnimation.Length < 1)
		{
			Debug.LogError("Error. Please assign the needed textures to the HUD");
			return;
		}
		
		// Turns the frame count into the last frame index, so 5 frames give index 4. Calling
		// StartUp again would lower it once more.
		mAnimationFrames--;
		
		transform.position = Vector3.zero;
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		
		GameObject lNewTexture = new GameObject("HUD_Texture");
		lNewTexture.transform.parent = transform;
		lNewTexture.transform.localScale = Vector3.one;
		
		lNewTexture.transform.position = new Vector3(0.0f, 0.0f, sZDepth);
		
		mGUITexture = lNewTexture.AddComponent<GUITexture>();
		mGUITexture.texture = mBookAnimation[0];
		
		Screen.showCursor = false;
		
		// Items are placed using the frame insets, so the insets must be computed first.
		CalculateInsets();
		
		SetupCarriedObjects();
	}
	
	/// <summary>
	/// Fits each frame into its screen-relative rect, keeping the texture's aspect ratio, and
	/// centres it on the rect's x,y. Frame i uses texture i, so there must be at least as many
	/// textures as rects.
	/// </summary>
	void CalculateInsets()
	{
		mvFramesPixelInsets = new Rect[mAnimationRelativeRects.Length];
		
		for(int i = mvFramesPixelInsets.Length - 1; i >= 0; i--)
		{
			Rect relativeRect = mAnimationRelativeRects[i];
			
			//Height is given
			mvFramesPixelInsets[i].height = relativeRect.height * Screen.height;
			//Corresponding width keeping aspect:
			mvFramesPixelInsets[i].width = ((float)mBookAnimation[i].width / mBookAnimation[i].height)
				* mvFramesPixelInsets[i].height;
			
			//If width is too big
			float lRelativeSize = mvFramesPixelInsets[i].width / Screen.width;
			// If the rect allows only 0.6, the width is clamped to 600 px and the height
			// recomputed to 300 px.
			if(lRelativeSize > relativeRect.width)
			{
				mvFramesPixelInsets[i].width = relativeRect.width * Screen.width;
				mvFramesPixelInsets[i].height = (float)mBookAnimation[i].height / mBookAnimation[i].width
					* mvFramesPixelInsets[i].width;
			}
			
			mvFramesPixelInsets[i].y = relativeRect.y * Screen.height - mvFramesPixelInsets[i].height * 0.5f;
			mvFramesPixelInsets[i].x = relativeRect.x * Screen.width - mvFramesPixelInsets[i].width * 0.5f;
		}
		
		
		mvFramesPixelInsets[0].x = mAnimationRelativeRects[0].y * Screen.height - mvFramesPixelInsets[0].width * 0.5f;
		
		// The book starts closed, showing frame 0.
		mGUITexture.pixelInset = mvFramesPixelInsets[0];
	}
	
	void SetupCarriedObjects()
	{
		mvItems = new CarriedItem[mCarriedObjects.Length];
		
		for(int i = mCarriedObjects.Length - 1; i >= 0; i--)
		{
			GameObject lNewItem = new GameObject("CarriedObject_" + i);
			
			mvItems[i] = lNewItem.AddComponent<CarriedItem>();
			// Every item is sized and positioned against the open frame's inset and texture.
			mvItems[i].Startup(mCarriedObjects[i], mvFramesPixelInsets[mAnimationFrames], mBookAnimation[mAnimationFrames]);
		}
	}
	
	public void CustomUpdate()
	{
		// The drag check runs before the click handling, so a press that grabs an item does not
		// also open or close the book in the same frame.
		if(!mvIsDragging)
		{
			mvIsDragging = CheckDrag();
		}
		
		if(!mvIsAnimationPlaying && !mvIsDragging && InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY))
		{
			Vector2 pixelMousePosition = InputManager.GetMousePosition();
			
			// A click on the book opens it only when it is closed; a click on an open book does
			// nothing here.
			if(mGUITexture.pixelInset.Contains(pixelMousePosition))
			{
				if(mvIsBookClosed)
				{
					InputManager.Lock(InputManager.LOCK_OPEN_INVENTORY);
					
					mvIsAnimationPlaying = true;
					mvAnimationStartTime = Time.time;
				}
			}
			else if(!mvIsBookClosed)
			{
				// A click outside an open book starts closing it and hides every item except one
				// being dragged.
				mvIsAnimationPlaying = true;
				mvAnimationStartTime = Time.time;
				
				IsClosing();
			}
		}
		
		if(mvIsAnimationPlaying)
		{
			PlayAnimation();
		}
		
		if(mvIsDragging)
		{
			mvIsDragging = UpdateDrag();
		}
	}
	
	/// <summary>
	/// Items are tried from last to first, and the first one that reports a press inside its rect
	/// becomes the dragged item. Nothing can be grabbed while the book is closed.
	/// </summary>
	bool CheckDrag()
	{
		if(!mvIsBookClosed)
		{
			for(int i = mvItems.Length - 1; i >= 0; i--)
			{
				if(mvItems[i].CustomUpdate())
				{
					mvCurrentlyDragged = mvItems[i];
					return true;
				}
			}
		}
		
		mvCurrentlyDragged = null;
		return false;
	}
	
	bool UpdateDrag()
	{
		// Releasing the button ends the drag. Over a closed book the item is offered to the world
		// triggers by its ID; over an open book it may combine with another item.
		if(InputManager.IsLeftButtonReleased(InputManager.LOCK_OPEN_INVENTORY))
		{
			if(mvIsBookClosed)
			{
				if(ItemTrigger.CheckTriggers(mvCurrentlyDragged.mID))
				{
					mvCurrentlyDragged.SetStatus(false);
				}
			}
			else
			{
				mvCurrentlyDragged.ItemRelease(mvItems);
			}
			
			mvCurrentlyDragged.RestorePosition();
			
			// The item goes back to its home rect and stays hidden if the book is closed or still
			// animating.
			if(mvIsBookClosed || mvIsAnimationPlaying)
			{
				mvCurrentlyDragged.Hide();
			}
			
			mvCurrentlyDragged = null;
			return false;
		}
		
		// Dragging a draggable item out of the open book closes the book, so the item can be
		// dropped on the world.
		if(!mGUITexture.pixelInset.Contains(InputManager.GetMousePosition()) && !mvIsBookClosed 
			&& !mvIsAnimationPlaying && mvCurrentlyDragged.mCanBeDragged)
		{
			mvIsAnimationPlaying = true;
			mvAnimationStartTime = Time.time;
			IsClosing();
		}
		
		
		mvCurrentlyDragged.Move(InputManager.GetMousePosition());
		return true;
	}
	
	/// <summary>
	/// Shows the current frame first, then computes the next one from elapsed time at mvFrameRate
	/// frames per second.
	/// </summary>
	void PlayAnimation()
	{
		mGUITexture.texture = mBookAnimation[mvCurrentFrame];
		mGUITexture.pixelInset = mvFramesPixelInsets[mvCurrentFrame];
		if(mvIsBookClosed)
		{
			// Opening counts up: with last index 4, the count passes 4 after 5/12 s and the book
			// becomes open.
			mvCurrentFrame = (int)((Time.time - mvAnimationStartTime) * mvFrameRate);
		}
		else
		{
			// Closing counts down from the last index and finishes once the value drops below
			// zero.
			mvCurrentFrame = mAnimationFrames - (int)((Time.time - mvAnimationStartTime) * mvFrameRate);
		}
		
		if(mvCurrentFrame > mAnimationFrames)
		{
			mvCurrentFrame = mAnimationFrames;
			mvIsBookClosed = !mvIsBookClosed;
			mvIsAnimationPlaying = false;
			// When opening finishes, the items become visible.
			SetOpen();
		}
		else if(mvCurrentFrame < 0)
		{
			mvCurrentFrame = 0;
			mvIsBookClosed = !mvIsBookClosed;
			mvIsAnimationPlaying = false;
			// When closing finishes, the input lock taken on opening is released.
			InputManager.FreeLock();
		}
	}
	
	void SetOpen()
	{
		for(int i = mvItems.Length - 1; i >= 0; i--)
		{
			mvItems[i].Show();
		}
	}
	
	/// <summary>
	/// The dragged item is left visible, because it is being carried out of the book.
	/// </summary>
	void IsClosing()
	{
		for(int i = mvItems.Length - 1; i >= 0; i--)
		{
			if(mvCurrentlyDragged != mvItems[i])
			{
				mvItems[i].Hide();
			}
		}
	}
}
