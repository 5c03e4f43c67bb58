/*
 * Persists across level loads. Two seconds after a load it records the Portal on the object named
 * mName as the last used portal, then destroys itself; if no such object exists, it stays.
 */
using UnityEngine;
using System.Collections;

public class LastDoorSetter : MonoBehaviour
{
	public	string	mName = string.Empty;

	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad(this);
	}
	
	void OnLevelWasLoaded()
	{
		StartCoroutine("SetCoroutine");
	}
	
	IEnumerator SetCoroutine()
	{
		yield return new WaitForSeconds(2.0f);
		
		GameObject go = GameObject.Find(mName);
		if(go == null)
		{
			yield break;
		}
		
		Portal p = go.GetComponent<Portal>();
		
		if(p != null)
		{
			Portal.sLastUsedPortal = p;
		}
		
		DestroyImmediate(gameObject);
	}
}
