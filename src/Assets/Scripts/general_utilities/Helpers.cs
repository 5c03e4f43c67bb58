/*
 * Holds static helpers: parsing vectors from space-separated text, a persisted unique ID, 2D
 * comparisons and distances on Vector3 values that ignore z, and building a flat coloured quad
 * mesh.
 */
using UnityEngine;
using System;
using System.Globalization;

public class Helpers
{
	public static Vector3 ParseVector3( string parameter )
	{
		// Expects single-space-separated numbers in invariant culture, such as "1.5 2 3"; extra
		// tokens are ignored, too few throw, and a doubled space yields an empty token that
		// float.Parse rejects.
		string[] splitted = parameter.Split(' ');
		return new Vector3(float.Parse(splitted[0], CultureInfo.InvariantCulture), float.Parse(splitted[1], CultureInfo.InvariantCulture), float.Parse(splitted[2], CultureInfo.InvariantCulture));
	}
	
	public static Vector2 ParseVector2( string parameter )
	{
		string[] splitted = parameter.Split(' ');
		return new Vector2(float.Parse(splitted[0], CultureInfo.InvariantCulture), float.Parse(splitted[1], CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Generates an unique uppercase hexadecimal ID, stored in the player prefs.
	/// </summary>
	/// <returns>
	/// The unique ID.
	/// </returns>
	public static string GetUniqueID()
	{
		// A new ID is built on every call, but only the first one is stored; from then on the
		// stored value is returned and the new one is discarded.
		string playerPrefsID = "ID";
		System.Random random 	= new System.Random();
		DateTime epochStart 	= new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double timestamp 		= (System.DateTime.UtcNow - epochStart).TotalSeconds;
		// Three hex fields joined by '-': whole seconds since epochStart, Time.time in
		// microseconds and a random number below 1e9. Example: Time.time 1.5 gives 1500000,
		// written as 16E360.
		string id 				= String.Format("{0:X}", Convert.ToInt32(timestamp))+"-"+(String.Format("{0:X}", Convert.ToInt32(Time.time*1000000)))+"-"+String.Format("{0:X}", random.Next(1000000000));
		Debug.Log("Generated Unique ID: "+id);

		if(PlayerPrefs.HasKey(playerPrefsID))
		{
			id					= PlayerPrefs.GetString(playerPrefsID);
		}
		else
		{
			PlayerPrefs.SetString(playerPrefsID, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	// vector 2 methods
	public static 	bool Vector2Equal(Vector3 a, Vector3 b, float precission = -1)
	{
		// round the given values and then compare.
		if(precission > -1)
		{
			// Truncates rather than rounds: precision 2 turns 1.239 into floor(123.9)/100 = 1.23,
			// so 1.999 and 2.0 compare unequal. Only x and y are compared.
			float factor 	= Mathf.Pow(10, precission);
			a 				*= factor;
			b *= factor;
			a.x = Mathf.Floor(a.x);
			a.y = Mathf.Floor(a.y);
			b.x = Mathf.Floor(b.x);
			b.y = Mathf.Floor(b.y);
			
			a /= factor;
			b /= factor;
		}
		return a.x == b.x && a.y == b.y;
	}
	public static 	float Vector2Distance( Vector3 a, Vector3 b )
	{
		return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
	}
	// unit length distance comparision, works faster
	public static 	float Vector2SqrDistance( Vector3 a, Vector3 b )
	{
		// Skips the square root; compare the result against a squared threshold.
		return Vector2.SqrMagnitude(new Vector2(a.x, a.y) - new Vector2(b.x, b.y));
	}

	/// <summary>
	/// Creates a colord plane pointing to the camera
	/// The plane is centered on the given position
	/// </summary>
	public static Transform CreatePlane(Vector2 size, Vector3 position, Color c, string name, string layerName = "default", Transform parent = null)
	{
		GameObject go 	= new GameObject(name);
		go.transform.parent 	= parent;
		go.layer = LayerMask.NameToLayer(layerName);
		
		
		MeshFilter meshFilter 	= go.AddComponent<MeshFilter>();
		Mesh mesh 				= new Mesh();
		meshFilter.mesh 		= mesh;
		Vector3[] vertices 		= new Vector3[ 4 ];
		size *= 0.5f;
		vertices[ 0 ] 			= new Vector3( -size.x, -size.y, 0f ); 
		vertices[ 1 ] 			= new Vector3( size.x, -size.y, 0f );
		vertices[ 2 ] 			= new Vector3( -size.x, size.y, 0f );
		vertices[ 3 ] 			= new Vector3( size.x, size.y, 0f );
		mesh.vertices = vertices;
		
		int[] indices 			= new int[6]; 
		indices[0] 				= 0;
		indices[1] 				= 2; 
		indices[2] 				= 1; 
		indices[3] 				= 2; 
		indices[4] 				= 3; 
		indices[5] 				= 1;
		mesh.triangles 			= indices;
		
		Vector3[] normals 		= new Vector3[ 4 ];
		normals[ 0 ] 			= -Vector3.forward;
		normals[ 1 ] 			= -Vector3.forward;
		normals[ 2 ] 			= -Vector3.forward;
		normals[ 3 ] 			= -Vector3.forward;
		mesh.normals 			= normals;
		
		Vector2[] uv 			= new Vector2[ 4 ]; 
		uv[0] 					= new Vector2( 0f, 0f ); 
		uv[1] 					= new Vector2( 1f, 0f ); 
		uv[2] 					= new Vector2( 0f, 1f ); 
		uv[3] 					= new Vector2( 1f, 1f );
		mesh.uv 				= uv;
		
		MeshRenderer meshRenderer 	= go.AddComponent<MeshRenderer>();
		Shader s 					= Shader.Find( "Custom/UnlitColorShader" );
		// Falls back to the built-in Diffuse shader when the custom unlit colour shader isn't
		// found.
		if(s == null)
			s = Shader.Find( "Diffuse" );
		meshRenderer.material 		= new Material( s );
		meshRenderer.material.color = c;
		go.transform.position = position;
		
		return go.transform;
	}

}
