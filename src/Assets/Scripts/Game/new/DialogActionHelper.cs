/*
 * Provides a lazily created singleton component on its own GameObject.
 */
using UnityEngine;

public class DialogActionHelper : MonoBehaviour 
{
	protected static DialogActionHelper sInstance = null;
	protected static Transform sInstanceTransform;
	
	public static DialogActionHelper GetInstance()
	{
		// A destroyed Unity object compares equal to null, so a destroyed helper causes a new
		// GameObject to be created.
		if(sInstanceTransform == null)
		{
			sInstance 		= null;
		}

		if(sInstance == null)
		{
			GameObject go 	= new GameObject("DialogActionHelper");
			sInstanceTransform = go.transform;
			sInstance 		= go.AddComponent<DialogActionHelper>();
		}

		return sInstance;
	}

	public static void AddPhrase( )
	{
		
	}

}
