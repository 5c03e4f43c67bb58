/*
 * Builds a quad once, mMaxRelativeSize times the view height tall with the texture's proportions,
 * centered on the origin at mZDepth. Example: ortho size 5, mMaxRelativeSize 0.55 and a 2:1
 * texture give a quad 5.5 tall and 11 wide. The mesh spans y from 0 to twice the half-size, and
 * the final position moves it down by that half-size. It is stored as the filter's shared mesh.
 */
using UnityEngine;

public class TriggeredAnimationSprite : Sprite
{
	public float mMaxRelativeSize = 0.55f;
	
	public override void InitializeMesh() 
	{
		if( null != gameObject.GetComponent<MeshFilter>() )
		{
			return;	
		}
		base.InitializeMesh();
		transform.position 				= new Vector3(0, 0, mZDepth);
		float screenHeight				= Camera.main.orthographicSize;
		float screenRelativeSize		= mMaxRelativeSize * screenHeight;
		float screenWidth				= ((float)mTexture.width / (float)mTexture.height) * screenRelativeSize;
		
		Vector3[] vertices 	= new Vector3[4];
		vertices[0] 		= new Vector3( screenWidth, 0.0f, 0.0f );
		vertices[1] 		= new Vector3( screenWidth, 2.0f * screenRelativeSize, 0.0f );
		vertices[2] 		= new Vector3( -screenWidth, 2.0f * screenRelativeSize, 0.0f );
		vertices[3] 		= new Vector3( -screenWidth, 0.0f, 0.0f );
		
		Vector2[] uv 		= new Vector2[4];
		uv[0] 				= new Vector2( 1, 0 );
		uv[1] 				= new Vector2( 1, 1 );
		uv[2] 				= new Vector2( 0, 1 );
		uv[3] 				= new Vector2( 0, 0 );
		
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
		planeMF.sharedMesh = m;
        m.RecalculateBounds();
		
		transform.position 				= new Vector3(0, -screenRelativeSize, mZDepth);
	}

}
