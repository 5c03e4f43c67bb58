/*
 * Builds a textured quad for a character, sized from the main orthographic camera so the figure
 * takes a fixed share of the view height while keeping the texture's aspect ratio. InitializeMesh
 * returns at once when a MeshFilter already exists, so the setup runs only once per object.
 */
using UnityEngine;

public class Character : Sprite {
	public float mMaxCharacterRelativeSize = 0.55f;
	
	public Character() : base() {
		
	}
	
	public override void InitializeMesh() {
		if(gameObject.GetComponent<MeshFilter>() != null) {
			return;
		}

		base.InitializeMesh();

		transform.position = new Vector3(0, 0, mZDepth);

		// orthographicSize is half the view height, so 2 * desiredHeight is
		// mMaxCharacterRelativeSize of the full height. For example, size 5 gives desiredHeight
		// 2.75, and a 512x1024 texture then gives a half-width of 1.375, which makes a 2.75 by 5.5
		// quad.
		float height = Camera.main.orthographicSize;
		float desiredHeight = mMaxCharacterRelativeSize * height;
		float width = (mTexture.width / (float)mTexture.height) * desiredHeight;
		
		Vector3[] vertices = new Vector3[4];
		// The vertices span x from -width to width and y from 0 to 2 * desiredHeight.
		vertices[0] = new Vector3(width, 0, 0);
		vertices[1] = new Vector3(width, 2 * desiredHeight, 0);
		vertices[2] = new Vector3(-width, 2 * desiredHeight, 0);
		vertices[3] = new Vector3(-width, 0, 0);
		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(1, 0);
		uv[1] = new Vector2(1, 1);
		uv[2] = new Vector2(0, 1);
		uv[3] = new Vector2(0, 0);
			
		int[] triangles = new int[6];
		triangles[0] = 2; triangles[1] = 1; triangles[2] = 0;
		triangles[3] = 0; triangles[4] = 3; triangles[5] = 2;
	
		Mesh msh = new Mesh();
		msh.vertices = vertices;
		msh.uv = uv;
		msh.triangles = triangles;
		msh.RecalculateNormals();
		
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		filter.sharedMesh = msh;
		msh.RecalculateBounds();
		
		// Moving down by desiredHeight centres the quad, which was built from y 0 upward,
		// vertically on the origin.
		transform.position = new Vector3(0, -desiredHeight, mZDepth);
	}
}
