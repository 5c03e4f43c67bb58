/*
 * Builds textured quads for foreground layers, either sized from the scene's BackgroundImage or
 * tiled from explicit texture, height and start values. Both InitializeMesh overloads call
 * Sprite.InitializeMesh to add the filter and renderer, then pass half-extents to CreateMesh,
 * which writes a four-vertex, two-triangle mesh into the MeshFilter.
 */
using UnityEngine;
using System;

public class Foreground : Sprite
{

	public float    mParalax                = 0.0f;
	
	void Awake ()
	{

	}
	
	/// <summary>
	/// Runs only once per object, because an existing MeshFilter means the mesh was already built.
	/// When a BackgroundImage is present, its mesh must already exist, since its x span becomes the
	/// half-width here; otherwise the camera's orthographic size is used. Height keeps the
	/// texture's proportions: a 1024x512 texture with span 20 gives half-height 10.
	/// </summary>
	public override void InitializeMesh() 
	{
		if( null != gameObject.GetComponent<MeshFilter>() )
		{
			return;	
		}
		base.InitializeMesh();
		
		// remember to scale to fit mesh
		float orthoSize	= Camera.main.orthographicSize;
		BackgroundImage bg = UnityEngine.Object.FindObjectOfType(typeof(BackgroundImage)) as BackgroundImage;
		if( bg != null )
		{
			MeshFilter mf = bg.GetComponent<MeshFilter>();
			
			orthoSize = mf.sharedMesh.bounds.max.x - mf.sharedMesh.bounds.min.x;
		}
		
		float screenHeight	= (float)mTexture.height / (float)mTexture.width * orthoSize;
		
		CreateMesh( orthoSize, screenHeight );
	}

	/// <summary>
	/// Places tile textureNumber so that its bottom-left corner sits at bgStart plus textureNumber
	/// full quad widths. Example: height 5 and aspectRatio 2 give half-width 10, so tile 1 is
	/// centered at bgStart.x + 10 + 20.
	/// </summary>
	public Transform InitializeMesh( Texture2D 	texture 		,
									 float 		vMaxTextCoord 	,
									 float 		aspectRatio		,
									 int 		textureNumber	, 
									 float 		height			,
                                     Vector2    bgStart        )
	{
		mTexture = texture;
		
		base.InitializeMesh();
				
		float realHeight	= height;
		float realWidth		= aspectRatio * realHeight;
		
		mZDepth		= 0.0f;
		CreateMesh( realWidth, realHeight, new Vector2(1.0f, vMaxTextCoord) );

        Vector2 nextPosition = new Vector2( bgStart.x + realWidth, bgStart.y + realHeight );
		nextPosition.x 		+= ( textureNumber * realWidth * 2.0f );
		
		transform.position 	= new Vector3( nextPosition.x, nextPosition.y, 0 );
		
		return transform;
	}
	
	protected void CreateMesh( float width, float height )
	{
		CreateMesh( width, height, Vector2.one );
	}
	
	/// <summary>
	/// width and height are half-extents, so the quad is 2*width by 2*height and centered on the
	/// object. uvChange scales the far texture coordinates; for example, (1, 0.5) maps only the
	/// lower half of the texture vertically.
	/// </summary>
	protected void CreateMesh( float width, float height, Vector2 uvChange )
	{		
		Vector3[] vertices 	= new Vector3[4];
		vertices[0] 		= new Vector3( width, -height, mZDepth );
		vertices[1] 		= new Vector3( width, height, mZDepth );
		vertices[2] 		= new Vector3( -width, height, mZDepth );
		vertices[3] 		= new Vector3( -width, -height, mZDepth );
		
		Vector2[] uv 		= new Vector2[4];
		uv[0] 				= new Vector2( uvChange.x, 0 );
		uv[1] 				= new Vector2( uvChange.x, uvChange.y );
		uv[2] 				= new Vector2( 0, uvChange.y );
		uv[3] 				= new Vector2( 0, 0 );
		
		int[] triangles 	= new int[6];
		// Both triangles wind clockwise as seen from a camera looking along +Z, which is the side
		// Unity renders by default.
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
