/*
 * Quits the game through GameData when ExitGame is invoked.
 */
using UnityEngine;

public class ExitGameScript : MonoBehaviour 
{	
	void ExitGame()
	{
		GameData.Quit();
	}
}
