/*
 * Shows the Rorschach cards one at a time. Each PlayAnimationClass call shows the next image with
 * its dialog and swaps the scene zones for card-view ones. ReturnMainCamera swaps back and runs
 * the stored callback. currentTest is both the card to show and, after showing, the count that
 * IsLastIndex checks; RepeatTest steps it back by one.
 */
using UnityEngine;

public class RorschachTest : AnimationClass
{
    public UnityEngine.GameObject[] roscharchImages;

    /// <summary>
    /// Matched to roscharchImages by index.
    /// </summary>
    public int[] dialogIDs;

    public int currentTest;

    public Transform mRandalEyesTarget;

    public CharacterCinematicControl.Callback mpCallback;

    public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
    {
        mpCallback = callback;
        InputManager.FreeSuperLock("Theater");
        // Wraps to 0..4; e.g. 7 becomes 2, so card 2 and dialogIDs[2] are shown and currentTest
        // ends at 3. Both arrays need an entry at that index.
        currentTest = currentTest % 5;
        foreach (GameObject image in roscharchImages)
        {
            image.SetActive(false);
        }
        roscharchImages[currentTest].SetActive(true);
        ChangeNPCsToCinematic();
        InputManager.Push(InputManager.LOCK_TOTAL);
        DialogManager.ShowDialog(dialogIDs[currentTest], true, null);
        currentTest++;
    }

    public void ReturnMainCamera()
    {
        ChangeNPCsToScene();
        InputManager.SuperLock("Theater");
        // mpCallback must have been set by an earlier PlayAnimationClass; clearing it makes it run
        // once.
        mpCallback();
        mpCallback = null;
    }

    private void ChangeNPCsToCinematic()
    {
        IZonesManager.SetZoneVisibility("Dr Johnson_3", false);
        IZonesManager.SetZoneStatus("Dr Johnson_3", false);
        IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", false);
        IZonesManager.SetZoneStatus("Randal_Psiquiatra3", false);
        IZonesManager.SetZoneVisibility("Dr Johnson_Rorschach_3", true);
        IZonesManager.SetZoneStatus("Dr Johnson_Rorschach_3", true);
        IZonesManager.SetZoneVisibility("Randal_Rorschach_3", true);
        IZonesManager.SetZoneStatus("Randal_Rorschach_3", true);
    }

    private void ChangeNPCsToScene()
    {
        // Only the card-view zones are hidden here; the callers re-enable the scene zones.
        IZonesManager.SetZoneVisibility("Dr Johnson_Rorschach_3", false);
        IZonesManager.SetZoneStatus("Dr Johnson_Rorschach_3", false);
        IZonesManager.SetZoneVisibility("Randal_Rorschach_3", false);
        IZonesManager.SetZoneStatus("Randal_Rorschach_3", false);
        SpeakingEntityListener.SNewSpeaker(mRandalEyesTarget);
    }

    public void RepeatTest()
    {
        currentTest--;
    }

    public bool IsLastIndex()
    {
        // With five images, this is true right after the fifth card is shown, when currentTest is
        // 5.
        return currentTest == roscharchImages.Length;
    }
}
