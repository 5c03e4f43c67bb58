/*
 * Draws the start/continue menu button as a textured quad built at runtime around the object's
 * position, and starts or resumes play when executed. Startup registers the instance for the
 * static SetTexture and SetText calls and builds the quad once. It then picks the content: the
 * start logo with no label when no GameManager exists, otherwise the last captured game screen
 * with the label restored. Execute starts a new game when no GameData exists or the loaded level
 * is "MenuTest", and otherwise hides the menu.
 */
using UnityEngine;

public class StartContinueButton : MenuButton 
{
	public Texture2D mStartLogo;
	public float mRotation;
	public MenuLabel mLabel;

	/// <summary>
	/// Set in Startup; the static setters do nothing until then.
	/// </summary>
	protected static StartContinueButton sInstance = null;

	public static void SetTexture(Texture2D texture)
	{
		if ( sInstance == null )
		{
			return ;
		}

		sInstance._SetTexture( texture );
	}

	public static void SetText( bool continueText )
	{
		if ( sInstance == null )
		{
			return ;
		}

		sInstance._SetText( continueText );
	}

	public override void Startup ()
	{
		sInstance = this;

		// The quad is created only on the first Startup; later calls reuse it.
		if ( mvRenderer == null )
		{
			AddPlane( GetVertices() , Vector2.zero , Vector2.one );
		}

		mvRenderer.enabled = true;

		if ( GameManager.sInstance == null )
		{
			mLabel.ClearText();
			mvRenderer.sharedMaterial.mainTexture = mStartLogo;
			// Scales V so the logo shows 0.5625 of the texture's height; the other branch resets
			// the scale to one.
			mvRenderer.sharedMaterial.mainTextureScale = new Vector2( 1.0f , 0.5625f );
			return ;
		}

		mLabel.RestoreText();
		mvRenderer.sharedMaterial.mainTexture = MenuController.GetInstance().GetLastScreen();
		mvRenderer.sharedMaterial.mainTextureScale = Vector2.one;
	}

	protected void _SetTexture( Texture2D texture )
	{
		mvRenderer.sharedMaterial.mainTexture = texture;
	}

	protected void _SetText( bool continueText )
	{
		// Passing false leaves the label unchanged.
		if ( continueText == false )
		{
			return ;
		}

		UpdateLabel();
	}

	public override void Execute ()
	{
		if ( GameData.sInstance == null || Application.loadedLevelName == "MenuTest" )
		{
			MenuController.DisableMenu();
			MenuController.StartGame();
		}
		else
		{
			MenuController.HideMenu();
		}

	}

	private void OnDrawGizmosSelected()
	{
		Vector3[] vertices = GetVertices();

		Gizmos.DrawLine( vertices[ 0 ] , vertices[ 1 ] );
		Gizmos.DrawLine( vertices[ 1 ] , vertices[ 2 ] );
		Gizmos.DrawLine( vertices[ 2 ] , vertices[ 3 ] );
		Gizmos.DrawLine( vertices[ 3 ] , vertices[ 0 ] );
	}

	protected Vector3[] GetVertices()
	{
		// mLeftBottomVertex is the offset from the object's position to the quad's bottom-left
		// corner; the full width and height are twice the negated offset.
		Vector3 leftBottomVertices = transform.position + mLeftBottomVertex;
		// These edge directions are rotated by mRotation degrees in the XY plane, so the quad
		// turns about its bottom-left corner, not its centre.
		Vector3 horizontalVector = new Vector3( Mathf.Cos( Mathf.Deg2Rad * mRotation ) , Mathf.Sin( Mathf.Deg2Rad * mRotation ) , 0.0f );
		Vector3 verticalVector = new Vector3( -Mathf.Sin( Mathf.Deg2Rad * mRotation ) , Mathf.Cos( Mathf.Deg2Rad * mRotation ) , 0.0f );

		Vector3[] vertices = new Vector3[ 4 ];
		Vector3 displacement = transform.position - leftBottomVertices;
		// Example: mLeftBottomVertex (-4,-3,0), rotation 0 and position (0,0,0) give corners
		// (-4,-3), (4,-3), (4,3) and (-4,3), counter-clockwise from the bottom-left.
		float horSize = displacement.x * 2.0f;
		float verSize = displacement.y * 2.0f;

		vertices[ 0 ] = leftBottomVertices;
		vertices[ 1 ] = leftBottomVertices + horizontalVector * horSize;
		vertices[ 3 ] = leftBottomVertices + verticalVector * verSize;
		vertices[ 2 ] = vertices[ 3 ] + horizontalVector * horSize;

		// Every corner gets the fixed depth 920, whatever the object's z.
		vertices[ 0 ].z = vertices[ 1 ].z = vertices[ 2 ].z = vertices[ 3 ].z = 920;

		return vertices;
	}

	private void AddPlane( Vector3[] verticesIn , Vector2 minUV , Vector2 maxUV )
	{
		Vector3[] vertices = new Vector3[ 4 ];

		vertices[ 0 ] = verticesIn[ 0 ];
		vertices[ 1 ] = verticesIn[ 1 ];
		vertices[ 2 ] = verticesIn[ 2 ];
		vertices[ 3 ] = verticesIn[ 3 ];

		// The new object starts at the world origin, so the world-space corners are used directly
		// as mesh vertices.
		GameObject plane = new GameObject( name + "renderer" );
		plane.layer = LayerMask.NameToLayer( "MenuElements" );
		mvRenderer = plane.AddComponent<MeshRenderer>();
		// Kept hidden until Startup enables it.
		mvRenderer.enabled = false;

		Vector2[] uvMap = new Vector2[ 4 ];

		// UVs follow the corner order, so the minimum UV sits on the bottom-left corner and the
		// maximum UV on the top-right.
		uvMap[ 1 ] = new Vector2( maxUV.x , minUV.y );
		uvMap[ 2 ] = new Vector2( maxUV.x , maxUV.y );
		uvMap[ 3 ] = new Vector2( minUV.x , maxUV.y );
		uvMap[ 0 ] = new Vector2( minUV.x , minUV.y );

		int[] triangles = new int[ 6 ];

		// Two triangles, (0,1,2) and (0,2,3), split the quad along its bottom-left to top-right
		// diagonal.
		triangles[ 0 ] = 0;
		triangles[ 1 ] = 1;
		triangles[ 2 ] = 2;

		triangles[ 3 ] = 0;
		triangles[ 4 ] = 2;
		triangles[ 5 ] = 3;

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvMap;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();

		MeshFilter meshFilter = plane.AddComponent<MeshFilter>();

		meshFilter.mesh = mesh;

		mesh.RecalculateBounds();

		// myShader, when assigned, replaces the tk2d shader; "Unlit/Transparent" is the fallback
		// when neither is available.
		var shader = Shader.Find( "tk2d/BlendVertexColor" );

		if ( myShader != null )
		{
			shader = myShader;
		}

		if ( shader == null )
		{
			Debug.Log( "TODO: shader not found!" );

			shader = Shader.Find( "Unlit/Transparent" );
		}

		mvRenderer.sharedMaterial = new Material( shader );
		plane.transform.parent = transform.parent;
	}

	public override void UpdateLabel ()
	{
		if ( GameManager.sInstance == null )
		{
			return ;
		}

		mLabel.mTextID = 1002;

		mLabel.UpdateLabel();
	}

	private Renderer mvRenderer;
	public Shader myShader = null;
	public Vector2 mScale = Vector2.one;
	public Vector3 mLeftBottomVertex = Vector3.zero;
}
