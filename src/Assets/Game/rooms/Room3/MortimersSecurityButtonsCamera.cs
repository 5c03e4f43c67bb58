/*
 * Moves the view to a fixed cinematic camera position and back, locking input, hiding the action
 * menu and inventory, and forcing the non-casual cursor while the cinematic view is up.
 * PlayAnimationClass must run before ReturnMainCamera, which restores the saved position, pops the
 * input lock pushed here and then invokes and clears the stored callback.
 */
using UnityEngine;

public class MortimersSecurityButtonsCamera: AnimationClass
{
	CharacterCinematicControl.Callback mpCallback;

	Vector3 originalCameraPostion;
	public Vector3 cinematicCameraPosition;

	bool mvWasCasual;

	/**
	 * Switches to the cinematic camera
	 * @param callback Will be called when returning to the main camera
	 */
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		if (Cursor.IsCasualCursorActive())
		{
			mvWasCasual = true;
			Cursor.SetCurrentCursor(true);

		}

		mpCallback = callback;
		
		InputManager.FreeSuperLock("Theater");
		InputManager.Push(InputManager.LOCK_ACTION);

		Inventory.SetInstanceStatus(false);
		originalCameraPostion = Camera2D.sInstance.transform.position;
		
		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.SetPosition(cinematicCameraPosition);
		
		ActionMenu.GetInstance().SetStatus(false);
		Inventory.SetInstanceStatus(false);
	}

	public void ReturnMainCamera()
	{
		InputManager.Pop();
		InputManager.SuperLock("Theater");
		CinematicCamera.sInstance.SetPosition(originalCameraPostion);
		Camera2D.sInstance.SwitchToCamera2D();
		
		ActionMenu.GetInstance().SetStatus(true);
		Inventory.SetInstanceStatus(true);

		if (mvWasCasual)
			Cursor.SetCurrentCursor(false);
		// Requires PlayAnimationClass to have received a non-null callback, because invoking a
		// null delegate throws.
		mpCallback();
		mpCallback = null;
	}

}
