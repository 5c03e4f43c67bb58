using System.Collections.Generic;
using UnityEngine;

// Logger Manager deep copy from original Input Manager Class
public class InputMgrLogger : InputManager
{
	public const float kPositionUpdateRate = 0.5f;

	private bool mvLogPosition;
	private float mvLastPositionUpdate;
	private float mvAutoWriteTime;

	public InputMgrLogger(bool logPosition) { 
		mvLogPosition = logPosition;
		InputMgrLogger.mInputMode = GameManager.InputLogMode.WRITER;
		
		if (mvSteps == null)
			mvSteps = new List<LogData.LoggedStep>();
		
		// For autowrite
		mvAutoWriteTime = Time.time;
	}

	// Logged steps
	// Do not reset in OnLoad
	protected static List<LogData.LoggedStep> mvSteps = null;

	// Update Mouse Button states
	public override void Update() {
		bool storeStep = false;

		bool[]	prevMouseButtonStates = new bool[4];

		prevMouseButtonStates[0] = mvLeftButtonStates[0];
		prevMouseButtonStates[1] = mvLeftButtonStates[1];
		prevMouseButtonStates[2] = mvLeftButtonStates[2];
		prevMouseButtonStates[3] = mvRightButtonState;
		Vector3 prevMousePosition = mMousePosition;
		
		// Call base class to process inputs
		base.Update();
		
		////Store current state	
		// Input states
		if (mvLogPosition && prevMousePosition != Input.mousePosition && Time.time - mvLastPositionUpdate > kPositionUpdateRate) { // If tracking positions and position changed and period is bigger than half a second
			mvLastPositionUpdate = Time.time;
			storeStep = true;
		}
		else if (mvRightButtonState != prevMouseButtonStates[3])
			storeStep = true;
		else if (mvLeftButtonStates[0] != prevMouseButtonStates[0])
			storeStep = true;		
		else if (mvLeftButtonStates[1] != prevMouseButtonStates[1])
			storeStep = true;
		else if (mvLeftButtonStates[2] != prevMouseButtonStates[2])
			storeStep = true;
		else if (Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetKeyDown(PHRASE_SKIP_KEYCODE_1))
			storeStep = true;
		else if (Input.GetKeyDown(SCENE_SKIP_KEYCODE))
			storeStep = true;
		
		// Store last press
		if (storeStep){
            bool[] keys = new bool[3];
            keys[0] = this.mvLeftButtonStates[0];
            keys[1] = this.mvLeftButtonStates[1];
            keys[2] = this.mvLeftButtonStates[2];
            mvSteps.Add(new LogData.LoggedStep(Time.time,
                                               Input.mousePosition,
                                               keys,
                                               mvRightButtonState, 
			                                   Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetKeyDown(PHRASE_SKIP_KEYCODE_1),
			                                   Input.GetKeyDown(SCENE_SKIP_KEYCODE)));
		}
		
		// Auto write if no applicationQuit is called
		if (Time.time - mvAutoWriteTime > 60.0f) {
			mvAutoWriteTime = Time.time;
			
			LogData.InputLogIO.WriteDown(mvSteps, true);
		}
	}
	
	protected override void _ApplicationQuit() {
		if (NetworkLogClient.Send(LogData.InputLogIO.GetDataString(mvSteps)))
			return;

		LogData.InputLogIO.WriteDown(mvSteps, false);
	}
	
	
	/////////////////////
	// PUBLIC METODS
	public void OnLoadCleanStates() {
		mvLeftButtonStates[0] = mvLeftButtonStates[1] = mvLeftButtonStates[2] = false;
		mvRightButtonState = false;
	}
}
