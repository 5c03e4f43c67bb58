/*
 * On awake, if an action manager exists, logs an error and aborts its registered running actions
 * with skip mode SCENE.
 */
using UnityEngine;

public class ActionRemoval : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		if(ActionManager.sInstance == null) { return; }
        Debug.LogError("CHECK THIS!!");
        ActionManager.GetActionManager().AbortRegisteredRunningActions(IAction.SkipMode.SCENE);
	}
}
