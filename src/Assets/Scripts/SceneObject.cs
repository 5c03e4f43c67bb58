/*
 * Builds quads for scene props whose pivot is at the bottom center, so the mesh spans y from 0 up
 * to the given height. One overload sizes the quad from the camera and mMaxRelativeSize. The other
 * places a prop from its original size and position scaled into background space, with optional
 * texture coordinates for an atlas region.
 */
using UnityEngine;

public class SceneObject : Sprite
{
	public float mMaxRelativeSize = 0.5f;
	
	public override void InitializeMesh() 
	{
		if( null != gameObject.GetComponent<MeshFilter>() )
		{
			return;	
		}
		base.InitializeMesh();
		transform.position 				= new Vector3(0, 0, mZDepth);
		// screenRelativeSize is a fraction of the full view height. Example: ortho size 5,
		// mMaxRelativeSize 0.5 and a 2:1 texture give height 5 and a passed width of 5, which
		// CreateMesh halves into a quad 5 wide.
		float screenHeight				= Camera.main.orthographicSize * 2.0f;
		float screenRelativeSize		= mMaxRelativeSize * screenHeight;
		float screenWidth				= ((float)mTexture.width / (float)mTexture.height) * screenRelativeSize * .5f;
		CreateMesh( screenWidth, screenRelativeSize );
	}
	
	public Transform InitializeMesh( Texture2D 	texture 		,
									 Vector2[] 	uvs		 		,
									 float 		aspectRatio		, 
									 float 		scaleFactor		, 
									 Vector2 	originalSize	, 
									 Vector2 	originalPosition,
                                     Vector2    backgroundZero  )
	{
		mTexture 	= texture;
		base.InitializeMesh();
		
		float realHeight	= originalSize.y * scaleFactor;
		float realWidth		= originalSize.x * scaleFactor;
		
		mZDepth		= 0.0f;
		CreateMesh( realWidth, realHeight, uvs );
		
        // originalPosition marks the prop's bottom-left corner, so half the width is added to
        // reach the bottom-center pivot.
        Vector2 nextPosition = new Vector2( backgroundZero.x + originalPosition.x * scaleFactor + realWidth * 0.5f, 
                                            backgroundZero.y + originalPosition.y * scaleFactor );
		transform.position 	= new Vector3( nextPosition.x, nextPosition.y, 0 );
		
		return transform;
	}
	
	protected void CreateMesh( float width, float height )
	{
		CreateMesh( width, height, null );
	}
	
	private void CreateMesh( float width, float height, Vector2[] newUVS )
	{	
		// Unlike the other sprites, width here is the full quad width and is halved into a
		// half-extent, while height is the full height above the pivot.
		width *= 0.5f;
		
		Vector3[] vertices 	= new Vector3[4];

		vertices[0] 		= new Vector3( width, 0.0f, 0.0f );
		vertices[1] 		= new Vector3( width, height, 0.0f );
		vertices[2] 		= new Vector3( -width, height, 0.0f );
		vertices[3] 		= new Vector3( -width, -0.0f, 0.0f );
		
		Vector2[] uv 		= new Vector2[4];
		// Without exactly four coordinates, the whole texture is mapped. Otherwise newUVS[0] goes
		// to bottom-left, [1] to bottom-right, [2] to top-left and [3] to top-right.
		if( null == newUVS || newUVS.Length != 4 )
		{
			uv[0] 				= new Vector2( 1, 0 );
			uv[1] 				= new Vector2( 1, 1 );
			uv[2] 				= new Vector2( 0, 1 );
			uv[3] 				= new Vector2( 0, 0 );
		}
		else
		{
			uv[0] 				= newUVS[1];
			uv[1] 				= newUVS[3];
			uv[2] 				= newUVS[2];
			uv[3] 				= newUVS[0];
		}
			
		int[] triangles 	= new int[6];
		triangles[0] 		= 2;
		triangles[1] 		= 1;
		triangles[2] 		= 0;
		
		triangles[3] 		= 0;
		triangles[4] 		= 3;
		triangles[5] 		= 2;
		
		Mesh m 				= new Mesh();
		m.vertices 			= vertices;
		m.uv 				= uv;
		m.triangles 		= triangles;
		m.RecalculateNormals();

		MeshFilter planeMF = gameObject.GetComponent<MeshFilter>();
		planeMF.mesh = m;
        m.RecalculateBounds();
	}
}
