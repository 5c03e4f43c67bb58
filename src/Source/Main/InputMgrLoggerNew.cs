/*
 * Records input into a shared static list of LoggedStep entries while InputManager does the
 * processing. Each Update compares the previous frame's cached button states with live Input and
 * logs the raw values if anything differs, then runs the base update and logs again if the cached
 * states changed. When position logging is on, mouse moves are logged at most once every
 * kPositionUpdateRate seconds. The list is written out every 60 seconds and, on quit, sent over
 * the network, with a local write when sending fails.
 */
using System.Collections.Generic;
using UnityEngine;

// Logger Manager deep copy from original Input Manager Class
public class InputMgrLoggerNew : InputManager
{
	/// <summary>
	/// Seconds that must pass between two logged mouse-position steps.
	/// </summary>
	public const float kPositionUpdateRate = 0.5f;

	private bool mvLogPosition;
	private float mvLastPositionUpdate;
	private float mvAutoWriteTime;

	/// <summary>
	/// The step list is static and created only once, so a new logger appends to steps already
	/// recorded by earlier instances.
	/// </summary>
	public InputMgrLoggerNew(bool logPosition) { 
		mvLogPosition = logPosition;
		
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
		// Not reset between the two checks, so a step stored before the base update also forces
		// one after it.
		bool storeStep = false;
		
		// Input states
		// Store state before
		if (mvLogPosition && mMousePosition != Input.mousePosition && Time.time - mvLastPositionUpdate > kPositionUpdateRate) { // If tracking positions and position changed and period is bigger than half a second
			mvLastPositionUpdate = Time.time;
			storeStep = true;
		}
		else if (mvRightButtonState != Input.GetMouseButtonDown(1))
			storeStep = true;
		else if (mvLeftButtonStates[0] != Input.GetMouseButtonDown(0))
			storeStep = true;		
		else if (mvLeftButtonStates[1] != Input.GetMouseButton(0))
			storeStep = true;
		else if (mvLeftButtonStates[2] != Input.GetMouseButtonUp(0))
			storeStep = true;
		else if (Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetKeyDown(PHRASE_SKIP_KEYCODE_1))
			storeStep = true;
		else if (Input.GetKeyDown(SCENE_SKIP_KEYCODE))
		storeStep = true;
		
		// Store last press
		if (storeStep) {
            bool[] keys = new bool[3];
            keys[0] = Input.GetMouseButtonDown(0);
            keys[1] = Input.GetMouseButton(0);
            keys[2] = Input.GetMouseButtonUp(0);

            mvSteps.Add(new LogData.LoggedStep(Time.time,
			                                        Input.mousePosition, 
                                                        keys,
			                                        Input.GetMouseButtonDown(1), 
			                                        Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetKeyDown(PHRASE_SKIP_KEYCODE_1), 
			                                        Input.GetKeyDown(SCENE_SKIP_KEYCODE)));
		}
		
		// Snapshot of the cached states taken before base.Update overwrites them, for the second
		// comparison; index 3 holds the right button.
		bool[]	prevMouseButtonStates = new bool[4];

		prevMouseButtonStates[0] = mvLeftButtonStates[0];
		prevMouseButtonStates[1] = mvLeftButtonStates[1];
		prevMouseButtonStates[2] = mvLeftButtonStates[2];
		prevMouseButtonStates[3] = mvRightButtonState;
	
		// Call base class to process inputs
		base.Update();
		
		////Store current state	
		// Input states
		if (mvLogPosition && mMousePosition != Input.mousePosition && Time.time - mvLastPositionUpdate > kPositionUpdateRate) { // If tracking positions and position changed and period is bigger than half a second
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
		if (storeStep) {
            bool[] keys = new bool[3];
            keys[0] = mvLeftButtonStates[0];
            keys[1] = mvLeftButtonStates[1];
            keys[2] = mvLeftButtonStates[2];
            mvSteps.Add(new LogData.LoggedStep(Time.time,
                                            Input.mousePosition,
                                            keys,
                                            mvRightButtonState, 
                                            Input.GetKeyDown(PHRASE_SKIP_KEYCODE_0) || Input.GetKeyDown(PHRASE_SKIP_KEYCODE_1),
                                            Input.GetKeyDown(SCENE_SKIP_KEYCODE)));
		}
		
		// Auto write if no applicationQuit is called
		if (Time.time - mvAutoWriteTime > 60.0f) {
			// Checked every frame; after 60 seconds the timer restarts and the whole list, not
			// just the new steps, is written.
			mvAutoWriteTime = Time.time;
			
			LogData.InputLogIO.WriteDown(mvSteps, true);
		}
	}
	
	protected override void _ApplicationQuit() {
		// A successful network send skips the local write.
		if (NetworkLogClient.Send(LogData.InputLogIO.GetDataString(mvSteps)))
			return;

		LogData.InputLogIO.WriteDown(mvSteps, false);
	}
	
	
	/////////////////////
	// PUBLIC METODS
	public void OnLoadCleanStates() {
		// Clears cached button states so presses from before a load are neither compared nor
		// reported; mvSteps is kept.
		mvLeftButtonStates[0] = mvLeftButtonStates[1] = mvLeftButtonStates[2] = false;
		mvRightButtonState = false;
	}
}
