using UnityEngine;

public class StartContinueButton : MenuButton 
{
	public Texture2D mStartLogo;
	public float mRotation;
	public MenuLabel mLabel;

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

		if ( mvRenderer == null )
		{
			AddPlane( GetVertices() , Vector2.zero , Vector2.one );
		}

		mvRenderer.enabled = true;

		if ( GameManager.sInstance == null )
		{
			mLabel.ClearText();
			mvRenderer.sharedMaterial.mainTexture = mStartLogo;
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
		Vector3[] wiseVertices = GetVertices();

		Gizmos.DrawLine( wiseVertices[ 0 ] , wiseVertices[ 1 ] );
		Gizmos.DrawLine( wiseVertices[ 1 ] , wiseVertices[ 2 ] );
		Gizmos.DrawLine( wiseVertices[ 2 ] , wiseVertices[ 3 ] );
		Gizmos.DrawLine( wiseVertices[ 3 ] , wiseVertices[ 0 ] );
	}

	protected Vector3[] GetVertices()
	{
		Vector3 leftBottomVertices = transform.position + mLeftBottomVertex;
		Vector3 horizontalVector = new Vector3( Mathf.Cos( Mathf.Deg2Rad * mRotation ) , Mathf.Sin( Mathf.Deg2Rad * mRotation ) , 0.0f );
		Vector3 verticalVector = new Vector3( -Mathf.Sin( Mathf.Deg2Rad * mRotation ) , Mathf.Cos( Mathf.Deg2Rad * mRotation ) , 0.0f );

		Vector3[] wiseVertices = new Vector3[ 4 ];
		Vector3 displacement = transform.position - leftBottomVertices;
		float horSize = displacement.x * 2.0f;
		float verSize = displacement.y * 2.0f;

		wiseVertices[ 0 ] = leftBottomVertices;
		wiseVertices[ 1 ] = leftBottomVertices + horizontalVector * horSize;
		wiseVertices[ 3 ] = leftBottomVertices + verticalVector * verSize;
		wiseVertices[ 2 ] = wiseVertices[ 3 ] + horizontalVector * horSize;

		wiseVertices[ 0 ].z = wiseVertices[ 1 ].z = wiseVertices[ 2 ].z = wiseVertices[ 3 ].z = 920;

		return wiseVertices;
	}

	private void AddPlane( Vector3[] verticesIn , Vector2 minUV , Vector2 maxUV )
	{
		Vector3[] wiseVertices = new Vector3[ 4 ];

		wiseVertices[ 0 ] = verticesIn[ 0 ];
		wiseVertices[ 1 ] = verticesIn[ 1 ];
		wiseVertices[ 2 ] = verticesIn[ 2 ];
		wiseVertices[ 3 ] = verticesIn[ 3 ];

		GameObject plane = new GameObject( name + "renderer" );
		plane.layer = LayerMask.NameToLayer( "MenuElements" );
		mvRenderer = plane.AddComponent<MeshRenderer>();
		mvRenderer.enabled = false;

		Vector2[] uvMap = new Vector2[ 4 ];

		uvMap[ 1 ] = new Vector2( maxUV.x , minUV.y );
		uvMap[ 2 ] = new Vector2( maxUV.x , maxUV.y );
		uvMap[ 3 ] = new Vector2( minUV.x , maxUV.y );
		uvMap[ 0 ] = new Vector2( minUV.x , minUV.y );

		int[] wiseTriangles = new int[ 6 ];

		wiseTriangles[ 0 ] = 0;
		wiseTriangles[ 1 ] = 1;
		wiseTriangles[ 2 ] = 2;

		wiseTriangles[ 3 ] = 0;
		wiseTriangles[ 4 ] = 2;
		wiseTriangles[ 5 ] = 3;

		Mesh mesh = new Mesh();
		mesh.vertices = wiseVertices;
		mesh.uv = uvMap;
		mesh.triangles = wiseTriangles;
		mesh.RecalculateNormals();

		MeshFilter meshFilter = plane.AddComponent<MeshFilter>();

		meshFilter.mesh = mesh;

		mesh.RecalculateBounds();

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
