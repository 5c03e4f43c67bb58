/*
 * Runs the kitchen stove panel: a cinematic close-up plus a button-sequence puzzle.
 * PlayAnimationClass locks the menus, input, inventory and action menu. Its coroutine then fades
 * out, saves the camera position, switches to the cinematic camera and fades in before resuming
 * the caller. ReturnMainCamera reverses these steps and unlocks everything, so the two calls must
 * be paired. RunPressControlButton compares each press with mButtonsSequence. A full match sets
 * mFireCanBeTurnedOnVariableName, and a wrong press resets progress.
 */
using UnityEngine;
using System.Collections;

public class FogonMecanismo : MonoBehaviour
{
    public string mFireCanBeTurnedOnVariableName = string.Empty;
    public string[] mButtonsSequence;
    /// <summary>
    /// Index of the last button matched in order; -1 means no progress. For a sequence {A,B,C},
    /// pressing A gives 0, B gives 1, and C gives 2, which equals Length-1, so the variable is set.
    /// </summary>
    private int mvButtonsPressed = -1;
    public Vector3 cinematicCameraPosition;
    private Vector3 originalCameraPostion;
    private MultiplexedAnimation.Callback mvCallback;
    /// <summary>
    /// Separate slot for the return continuation, so it does not share storage with the startup
    /// one.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback2;

    public void PlayAnimationClass(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        
        MenuDaemon.SetLock(true);

        InputManager.Push(InputManager.LOCK_IZONE);
        Inventory.SetInstanceStatus(false);
        ActionMenu.GetInstance().SetStatus(false);

        StartCoroutine("StartupCoroutine");
    }

    private IEnumerator StartupCoroutine()
    {        
        SecondaryCamera.sInstance.FadeOut(0.3f, null);
        // The camera is moved only after this fade-out, while the screen is dark.
        yield return new WaitForSeconds(0.3f);

        originalCameraPostion = Camera2D.sInstance.transform.position;        
        Camera2D.sInstance.SwitchToCinematic();
        CinematicCamera.sInstance.SetPosition(cinematicCameraPosition);
        SecondaryCamera.sInstance.FadeIn(0.5f, null);

        yield return new WaitForSeconds(0.5f);

        Inventory.SetInstanceStatus(false);

        mvCallback();
        mvCallback = null;
    }

    public void ReturnMainCamera(MessageInfo.MessageParameters parameters)
    {
        mvCallback2 = parameters.mCallback;
        StartCoroutine("ReturnCoroutine");
    }

    private IEnumerator ReturnCoroutine()
    {
        SecondaryCamera.sInstance.FadeOut(0.3f, null);
        yield return new WaitForSeconds(0.3f);

        // The cinematic camera is put back at the saved position before control switches to
        // Camera2D.
        CinematicCamera.sInstance.SetPosition(originalCameraPostion);
        Camera2D.sInstance.SwitchToCamera2D();
        SecondaryCamera.sInstance.FadeIn(0.5f, null);

        yield return new WaitForSeconds(0.5f);
        
        InputManager.Pop();
        ActionMenu.GetInstance().SetStatus(true);
        Inventory.SetInstanceStatus(true);

        MenuDaemon.SetLock(false);
        
        // The field is cleared before the call, so a continuation that starts another return can
        // store its own callback without it being wiped.
        MultiplexedAnimation.Callback callback = mvCallback2;
        mvCallback2 = null;
        callback();
    }

    public void RunPressControlButton(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        string buttonName = parameters.mParameters[1];
        SoundReference.Play("PresionarBoton");

        // The index is incremented before checking, so the first press moves it from -1 to 0.
        mvButtonsPressed++;

        // A press after a completed sequence makes the index equal Length. That also resets the
        // puzzle and unsets the variable.
        if (mvButtonsPressed < mButtonsSequence.Length)
        {
            if (buttonName.Equals(mButtonsSequence[mvButtonsPressed]))
            {
                if (mvButtonsPressed == mButtonsSequence.Length - 1)
                {
                    GameData.SetVariable(mFireCanBeTurnedOnVariableName);
                }
            }
            else ResetKitchenFireMechanism();
        }
        else ResetKitchenFireMechanism();

        mvCallback();
        mvCallback = null;
    }

    public void RunResetKitchenFireMechanism(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        ResetKitchenFireMechanism();
        // Only this explicit reset marks the failure. Wrong presses reset silently. MakeSoup
        // checks this variable before granting the one-try achievement.
        GameData.SetVariable("JailKitchenHeaterFail");
        mvCallback();
        mvCallback = null;
    }

    public void ResetKitchenFireMechanism()
    {
        GameData.UnsetVariable(mFireCanBeTurnedOnVariableName);
        mvButtonsPressed = -1;
    }
}
