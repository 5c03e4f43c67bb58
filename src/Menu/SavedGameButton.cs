/*
 * Drives the grid of saved-game slots. Static lists hold the slot buttons, sorted by
 * mOrderPosition, and the selection listeners. UpdateButtons fills each slot with a save's name,
 * label and screenshot for the current page. Selecting a slot frames it and notifies every
 * listener, which is how the save, load and erase buttons learn the choice. On Startup each slot
 * also builds its own quad mesh, parented beside it, and that quad displays the screenshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SavedGameButton : MenuButton 
{
	public delegate void SelectionChangeCallback(SavedGameButton sgb);
	public const int kNUM_BUTTONS = 8;
	public const int kNUM_BUTTONS_LINE = 4;
	
	public int mOrderPosition;
	public float mRotation;
	public tk2dTextMesh mText;
	public Shader myShader; 
    public Transform mFrame;	
	
	public string mSavedGameName = string.Empty;
	
	[System.Serializable]
	public struct SaveGameButtonInfo
	{
		public SaveGameButtonInfo(int monday, string name, System.DateTime date)
		{ mMonday = monday; mName = name; mDate = date; }
		public int mMonday;
		public string mName;
		public System.DateTime mDate;
	};
	
	protected static SavedGameButton sSelectedButton = null;
	public static List<SavedGameButton> sButtonList = null;
	public static List<SelectionChangeCallback> sNotificationList;
	
	/// <summary>
	/// Expects both lists to exist already. It also removes the frame from the selected slot, so no
	/// highlight stays behind.
	/// </summary>
	public static void ClearLists()
	{
		sNotificationList.Clear();
		sButtonList.Clear();
		if (sSelectedButton != null)
			sSelectedButton.ShowFrame(false);
		sSelectedButton = null;
		// CurrentPage doesn't need to be reset since we do a check on each button for it's position on the list
	}
	
	public static int SortDelegate(SavedGameButton t1, SavedGameButton t2)
	{
		return t1.mOrderPosition.CompareTo(t2.mOrderPosition);
	}

	/// <summary>
	/// Refreshes the save list from MenuController before redrawing, so it is used after saving or
	/// erasing.
	/// </summary>
	public static bool UpdateButtons()
	{
		MenuController.UpdateSavedGames();
		return UpdateButtons(SavedGamePageButton.GetPage());
	}
	
	public static bool UpdateButtons(int pageNr)
	{
		// invalid page
		if (pageNr < 0)
			return false;
		
		SaveGameButtonInfo [] saveGameNames = MenuController.GetSaveGames();
		Texture2D [] screenShots = MenuController.GetSaveGameScreenShots();
		
		// now update the buttons
		int gameNr = pageNr * kNUM_BUTTONS_LINE;
		// Pages advance by one line of four games, not by the whole grid. With 8 buttons, page 1
		// starts at game 4 and shows games 4 to 11. A page whose first game is past the end is
		// rejected and returns false.
		if (gameNr >= saveGameNames.Length)
		{
			// First Time, Clean All Buttons
			if (saveGameNames.Length == 0)
			{
				// With no saves at all, every slot is blanked even though the page is rejected.
				for (int i = 0; i < sButtonList.Count; i++)
				{
					sButtonList[i].mSavedGameName = string.Empty;
					sButtonList[i].SetImage(null);
					
					sButtonList[i].mText.text = string.Empty;
					sButtonList[i].mText.Commit();
				}
			}
			return false;
		}
		
		for (int i = 0; i < sButtonList.Count; i++)
		{
			sButtonList[i].mSavedGameName = string.Empty;
			sButtonList[i].SetImage(null);
			sButtonList[i].mText.text = string.Empty;
			// Slots past the last save stay blank, because they were cleared just above.
			if (gameNr + i < saveGameNames.Length)
			{
				sButtonList[i].mSavedGameName = saveGameNames[gameNr + i].mName;
				// The label is phrase 1069 plus mMonday on the first line, and the save date as
				// dd-MM-yy H:mm on the second.
				sButtonList[i].mText.text = MenuInternationalization.GetPhrase(1069) + " " + 
					saveGameNames[gameNr+i].mMonday + "\n" +
						saveGameNames[gameNr+i].mDate.ToString("dd-MM-yy H:mm");

				// The screenshot is shown only when the screenshot array reaches this index.
				// Otherwise the slot keeps no image.
				if (gameNr + i < screenShots.Length)
					sButtonList[i].SetImage(screenShots [gameNr + i]);	
			}
			
			sButtonList[i].mText.Commit();
		}

		return true;
	}

	public static void EraseGame(string name)
	{
		SaveGameManager.EraseGame(name);
		MenuController.UpdateSavedGames();
		
		SaveGameButtonInfo [] saveGameNames = MenuController.GetSaveGames();

		int gameNr = SavedGamePageButton.GetPage() * kNUM_BUTTONS_LINE;
		
		// The page is kept while at least two games remain from its first index. Otherwise it is
		// moved back: with 5 saves left and page 1, gameNr is 4, 5 is not below 5, and the page
		// becomes max(0, 3/4) = 0.
		if (gameNr + 1 < saveGameNames.Length)
			return;
			
		SavedGamePageButton.SetPage(Mathf.Max(0,((saveGameNames.Length - 2) / kNUM_BUTTONS_LINE)));
	}

	public static void SetSelected(SavedGameButton selected)
	{
		// In barCinematica, picking an empty slot shows a warning and tells listeners there is no
		// selection. If a confirmation window is found, the previous selection and its frame stay
		// as they were.
		if (Application.loadedLevelName == "barCinematica" && string.IsNullOrEmpty(selected.mSavedGameName))
		{
			ConfirmationWindow confirm = (ConfirmationWindow) FindObjectOfType(typeof(ConfirmationWindow));
			if (confirm != null)
			{
				confirm.ShowWarning(MenuInternationalization.GetPhrase(1121),null);
				
				for (int i = 0; i < sNotificationList.Count; i++)
				{
					sNotificationList[i](null);
				}

				return;
			}
		}

		if(sSelectedButton != null)
		{
			sSelectedButton.ShowFrame(false);
		}
		
		sSelectedButton = selected;
		
		sSelectedButton.ShowFrame(true);
		
		for (int i = 0; i < sNotificationList.Count; i++)
		{
			sNotificationList[i](sSelectedButton);
		}
	}
	
	public static SavedGameButton GetSelected()
	{
		return sSelectedButton;
	}

	public static void AddSelectionChangeCallback(SelectionChangeCallback scc)
	{
		if (sNotificationList == null)
			sNotificationList = new List<SelectionChangeCallback>();
		
		sNotificationList.Add(scc);
	}
	
	public static void ClearSelection()
	{
		if (sSelectedButton != null)
		{
			sSelectedButton.ShowFrame(false);
			sSelectedButton = null;
		}
		
		if (sNotificationList == null)
			return;
		
		for (int i = 0; i < sNotificationList.Count; i++)
		{
			sNotificationList[i](null);
		}
	}
	
	public override void Startup()
	{
		// A list that is missing, or already holds all 8 buttons, is replaced. This lets a freshly
		// loaded menu rebuild the grid from its own buttons.
		if (sButtonList == null || sButtonList.Count == kNUM_BUTTONS)
		{
			sButtonList = new List<SavedGameButton>();
		}
		
		sButtonList.Add(this);
		// Sorting by mOrderPosition makes the list index equal the slot's display order, which
		// UpdateButtons uses to map games to slots.
		sButtonList.Sort(SortDelegate);
		
		ShowFrame(false);
		AddPlane(GetVertices(),Vector3.zero,Vector3.one);
	}
	
	public override void Execute ()
	{
		SetSelected(this);
	}
	
	public	void Load ()
	{
		if (string.IsNullOrEmpty(mSavedGameName))
			return;
		
		ShowFrame(false);
		MenuController.LoadGame(mSavedGameName);
	}
	
	private 		 Renderer 	mvRenderer;
	public			 Vector3 	mLeftBottomVertex = Vector3.zero;
	
	protected Vector3 [] GetVertices()
	{
		// Builds a quad mirrored around the button's position. With mRotation 0 and
		// mLeftBottomVertex (-1,-0.5,z), the width is 2 and the height is 1. The axes are then
		// (1,0,0) and (0,1,0), so the corners run from (x-1,y-0.5) to (x+1,y+0.5).
		Vector3 leftBottomCorner = transform.position + mLeftBottomVertex;
		Vector3 dirDown = new Vector3( Mathf.Cos ( Mathf.Deg2Rad * mRotation),
				                       Mathf.Sin ( Mathf.Deg2Rad * mRotation),
				                       0.0f);
		Vector3 dirRight = new Vector3(-Mathf.Sin ( Mathf.Deg2Rad * mRotation),
				                        Mathf.Cos ( Mathf.Deg2Rad * mRotation),
				                        0.0f);
		
		Vector3 [] vertices = new Vector3[4];
		
		Vector3 wSize = transform.position - leftBottomCorner;
		float width = wSize.x * 2.0f;
		float height = wSize.y * 2.0f;
		
		vertices[0] = leftBottomCorner;
        vertices[1] = leftBottomCorner + dirDown * width;
        vertices[3] = leftBottomCorner + dirRight * height;
        vertices[2] = vertices[3] + dirDown * width;
		
		// All corners take the z of mLeftBottomVertex itself, not the position's z plus that
		// offset.
		vertices[0].z = vertices[1].z = vertices[2].z = vertices[3].z = mLeftBottomVertex.z;
		
		return vertices;
	}
	
	void OnDrawGizmosSelected()
	{
		Vector3 [] vertices = GetVertices();
		
		Gizmos.DrawLine(vertices[0],vertices[1]);
		Gizmos.DrawLine(vertices[1],vertices[2]);
		Gizmos.DrawLine(vertices[2],vertices[3]);
		Gizmos.DrawLine(vertices[3],vertices[0]);
    }
	
	private void AddPlane(Vector3 [] verticesIn, Vector2 minUV, Vector2 maxUV)
	{
		Vector3[] vertices = new Vector3[4];
		
		vertices[0] = verticesIn[0];
        vertices[1] = verticesIn[1];
        vertices[2] = verticesIn[2];
        vertices[3] = verticesIn[3];
		
		// Create a game object
		GameObject plane = new GameObject(name + "renderer");
		plane.layer = LayerMask.NameToLayer("MenuElements");
		mvRenderer = plane.AddComponent<MeshRenderer>();
		// The renderer starts hidden and is shown only by SetImage once a texture is given.
		mvRenderer.enabled = false;
		
		Vector2[] uvs = new Vector2[4];
		uvs[1] = new Vector2(maxUV.x,minUV.y);
		uvs[2] = new Vector2(maxUV.x,maxUV.y);
		uvs[3] = new Vector2(minUV.x,maxUV.y);
		uvs[0] = new Vector2(minUV.x,minUV.y);
		
		// The two triangles 0-1-2 and 0-2-3 cover the quad, with corner 0 at UV (minUV.x,
		// minUV.y).
		int[] triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		triangles[3] = 0;
		triangles[4] = 2;
		triangles[5] = 3;
		
		Mesh m = new Mesh();            
		m.vertices = vertices;
		m.uv = uvs;
		m.triangles = triangles;
		m.RecalculateNormals();
		MeshFilter f = plane.AddComponent<MeshFilter>();
		f.mesh = m;
		m.RecalculateBounds();  
		Shader blender = Shader.Find("tk2d/BlendVertexColor");
		
		// myShader overrides the tk2d shader. Unlit/Transparent is tried only when neither one is
		// available.
		if (myShader != null)
			blender = myShader;
				
		if (blender == null)
		{
			Debug.Log ("TODO: shader not found!");
			blender = Shader.Find("Unlit/Transparent");
		}

		mvRenderer.sharedMaterial = new Material(blender);
		// The quad is placed beside the button, under the same parent, rather than under the
		// button itself.
		plane.transform.parent = transform.parent;
	}
	
	public void SetImage(Texture2D texture)
	{
		// A null texture hides the quad instead of clearing the material's texture.
		if (mvRenderer == null)
			return;
		
		if (texture == null)
		{
			mvRenderer.enabled = false;
			return;
		}
		mvRenderer.sharedMaterial.mainTexture = texture;
		mvRenderer.enabled = true;
	}
	
	
	public void ShowFrame(bool showIt)
	{
		// If the frame object has its own renderer, only that renderer is toggled. Otherwise every
		// renderer under the frame is toggled.
		if(mFrame.renderer != null)
		{
			mFrame.renderer.enabled = showIt;
		}
		else
		{	
			Renderer [] r = mFrame.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < r.Length; ++i)
			{
				r[i].enabled = showIt;
			}
		}
	}
	
	public bool IsEmpty()
	{
		return mSavedGameName.Length == 0;
	}
}
