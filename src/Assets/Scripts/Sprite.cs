/*
 * Base for the textured quad components. Startup checks for a texture and then calls
 * InitializeMesh, which adds a MeshFilter and a MeshRenderer with an unlit transparent material;
 * subclasses override it to build the mesh.
 */
using UnityEngine;

public class Sprite : MonoBehaviour
{
	public Texture2D 			mTexture 		= null;
	public float				mZDepth 		= 100.0f;
	
	public virtual void Startup()
	{
		if( null == mTexture )
		{
			Debug.Log("Texture not set");
			// Removes only this component, not its GameObject.
			DestroyImmediate( this );
			return;
		}
		InitializeMesh();
	}
	
	public virtual void InitializeMesh() 
	{
		if( null != gameObject.GetComponent<MeshFilter>() )
		{
			return;	
		}
		
		gameObject.AddComponent( typeof( MeshFilter ) );
		MeshRenderer mr = (MeshRenderer)gameObject.AddComponent( typeof( MeshRenderer ) );
		
		Shader s = Shader.Find("Unlit/Transparent");
		// If the shader is not found, the renderer gets no material.
		if( null != s )
		{
			mr.sharedMaterial = new Material( s );
			mr.sharedMaterial.mainTexture = mTexture;
		}
	}
}
