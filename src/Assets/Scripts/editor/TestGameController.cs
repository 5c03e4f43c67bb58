using UnityEngine;

public class TestGameController : MonoBehaviour {
	private GamepadInputManager	gpadIM;

	// Use this for initialization
	void Awake () {
		gpadIM = new GamepadInputManager();
	}
	
	// Update is called once per frame
	void Update () {
		gpadIM.Update();
	}
}
