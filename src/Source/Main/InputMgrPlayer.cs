using System.Collections.Generic;
using UnityEngine;
using System;

public class InputMgrPlayer : InputManager
{
	// The "InputLogReplay" setting of config.cfg names the log (in inputLog/) to replay.
	public static string kLogFileString = "InputLogReplay";

	public InputMgrPlayer(string file) {
		if (mpSteps != null)
			return;			// Already init
		
		// Look for file
		if (string.IsNullOrEmpty(file)) {
			if (string.IsNullOrEmpty(mpLastFile))
				mpLastFile = GameConfiguration.GetString(kLogFileString);
			if (string.IsNullOrEmpty(mpLastFile))
				return;		// Cannot find file

			file = mpLastFile;
		}
		
		// Create and set file
		if (string.IsNullOrEmpty(mpLastFile))
			mpSteps = LogData.InputLogIO.ReadFile(file);
		else
			mpSteps = LogData.InputLogIO.ReadFile(mpLastFile);
		
		// Fichero nulo
		if (mpSteps == null || mpSteps.Count == 0) {
			Debug.Log("*** Error: log file not found ***");
			return;
		}
		
		InputMgrPlayer.mInputMode = GameManager.InputLogMode.READER;
	}
	
	
	// Name of log file
	// Never reset in OnLoad
	protected static string mpLastFile = string.Empty;

	// Logged steps
	// Do not reset in OnLoad
	protected static List<LogData.LoggedStep> mpSteps;
	protected static int mpLastStep = 0;
	
	// Default values
	protected bool mSkipPhrase = false;
	protected bool mSkipScene = false;

	protected Vector3 mLastMouse = Vector3.zero;
	

	// Update Mouse Button states
	public override void Update() {
		// A skip lasts the frame of its step
		mSkipPhrase = mSkipScene = false;

		// Avanzar el evento
		if (mpLastStep < mpSteps.Count) {
			if (Time.time >= mpSteps[mpLastStep].mSeconds) {
				mMousePosition = mpSteps[mpLastStep].mMousePosition;
				
				// Limpiamos los eventos de entrada
				mpIsDoubleClick	= false;
				mvRightButtonState = mpSteps[mpLastStep].mRightButtonState;
				mvLeftButtonStates[0] = mpSteps[mpLastStep].mLeftButtonStates[0];
				mvLeftButtonStates[1] = mpSteps[mpLastStep].mLeftButtonStates[1];
				mvLeftButtonStates[2] = mpSteps[mpLastStep].mLeftButtonStates[2];
				
				if (mvLeftButtonStates[0]) {
					if ((Time.time - mpLastClickTime) <= DOUBLE_CLICK_TIME)
						mpIsDoubleClick = true;
					
					// Si se arrastra un item del inventario no tiene en cuenta el doble
					//  click
					if (Inventory.GetInstance() == null || !Inventory.GetInstance().IsDragging())
						mpLastClickTime = Time.time;
				}
				
				if (mvLeftButtonStates[0]) {
					mvLeftButtonDownInfo.SetClick(Time.time, mMousePosition);
				}
				
				// Read Skip action states
				mSkipPhrase = mpSteps[mpLastStep].mSkipPhrase;
				mSkipScene = mpSteps[mpLastStep].mSkipScene;

				mLastMouse = mpSteps[mpLastStep].mMousePosition;

				mpLastStep ++;
			}
		}
		
		// Actualizar los IZones
		if ((Time.time - mpLastIZoneUpdate) > IZONE_UPDATE_TIME) {
			// Patch para controlar IZonas en capas. Si hay IZonas en varias
			//  capas y una de ellas esta bloqueada, tomaria la IZona que nos
			//  valga
			//  En lugar de modificar TODAS las IZonas, hacemos una llamada sobre
			//  aqui si solo queremos que sea por iteracion pero, como el input
			//  es muy fluido, llamaremos que compruebe cada cierto tiempo
			IZonesManager.GetIZonesManager().IsZoneUnderMouse();
			mpLastIZoneUpdate = Time.time;
		}
		
	}

	protected override bool IIsSkipPhrasePressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mSkipPhrase || mvLeftButtonStates[0];
	}
	
	protected override bool IIsSkipScenePressed(int lockNumber) {
		if (_IsLocked(lockNumber))
			return false;
		
		return mSkipScene;
	}

	protected override Vector3 IGetRealWorldMousePosition(Camera cam, Vector3 defaultPosition) {
		RaycastHit hit;
		Ray	ray	 = cam.ScreenPointToRay(mLastMouse);
		var retVec = defaultPosition;
		if (Physics.Raycast(ray, out hit, 10000.0f, mRaycastLayer))
			retVec = hit.point;

		return retVec;
	}
}
