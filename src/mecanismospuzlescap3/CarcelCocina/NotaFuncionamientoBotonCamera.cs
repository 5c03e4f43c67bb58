/*
 * Shows a fixed cinematic close-up of a note and returns from it. PlayAnimationClass refreshes
 * every label and locks input, the inventory and the action menu. Its coroutine then fades out,
 * saves the camera position, moves the cinematic camera and fades in before resuming the caller.
 * ReturnMainCamera fades back to the saved position, pops the input lock and re-enables the menus,
 * so each close-up must be followed by a return.
 */
using UnityEngine;
using System.Collections;

public class NotaFuncionamientoBotonCamera : MonoBehaviour
{
    public Vector3 cinematicCameraPosition;
    public TheaterLabel[] mLabels;
    private Vector3 originalCameraPostion;
    private MultiplexedAnimation.Callback mvCallback;
    private MultiplexedAnimation.Callback mvCallback2;

    public void PlayAnimationClass(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // The labels are refreshed before the fade, so they show current text once the close-up
        // appears.
        for (int i = 0; i < mLabels.Length; i++)
        {
            mLabels[i].UpdateText();
        }

        InputManager.Push(InputManager.LOCK_IZONE);
        Inventory.SetInstanceStatus(false);
        ActionMenu.GetInstance().SetStatus(false);

        StartCoroutine("StartupCoroutine");
    }

    private IEnumerator StartupCoroutine()
    {
        SecondaryCamera.sInstance.FadeOut(0.3f, null);
        yield return new WaitForSeconds(0.3f);

        // The position is captured while the screen is faded out, just before the switch.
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

        CinematicCamera.sInstance.SetPosition(originalCameraPostion);
        Camera2D.sInstance.SwitchToCamera2D();
        SecondaryCamera.sInstance.FadeIn(0.5f, null);

        yield return new WaitForSeconds(0.5f);

        // Pops the lock pushed in PlayAnimationClass; an unpaired call would pop some other entry.
        InputManager.Pop();
        ActionMenu.GetInstance().SetStatus(true);
        Inventory.SetInstanceStatus(true);

        // The field is cleared before invoking, so a new return started from the callback keeps
        // its own continuation.
        MultiplexedAnimation.Callback callback = mvCallback2;
        mvCallback2 = null;
        callback();
    }
}
