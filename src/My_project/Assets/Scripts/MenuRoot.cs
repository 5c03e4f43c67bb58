/*
 * Makes sure GameConfiguration exists and keeps the menu's root object across scene loads.
 */
using UnityEngine;

public class MenuRoot : MonoBehaviour 
{
	void Awake()
	{
		if(MenuController.GetInstance() != null && MenuController.GetInstance().transform.root != this)
			return;
		
		GameConfiguration.GetInstance();
        DontDestroyOnLoad(gameObject);
	}
}
