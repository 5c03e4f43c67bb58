using UnityEngine;

public class RorschachTest : AnimationClass
{
    public UnityEngine.GameObject[] roscharchImages;

    public int[] dialogIDs;

    public int currentTest;

    public Transform mRandalEyesTarget;

    public CharacterCinematicControl.Callback mpCallback;

    public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
    {
        this.mpCallback = callback;
        InputManager.FreeSuperLock("Theater");
        int num = this.currentTest % 5;
        this.currentTest = num;
        UnityEngine.GameObject[] array = this.roscharchImages;
        for (int i = 0; i < array.Length; i++)
        {
            UnityEngine.GameObject gameObject = array[i];
            gameObject.SetActive(false);
        }
        this.roscharchImages[this.currentTest].SetActive(true);
        this.ChangeNPCsToCinematic();
        InputManager.Push(InputManager.LOCK_TOTAL);
        DialogManager.ShowDialog(this.dialogIDs[this.currentTest], true, null);
        this.currentTest++;
    }

    public void ReturnMainCamera()
    {
        this.ChangeNPCsToScene();
        InputManager.SuperLock("Theater");
        this.mpCallback();
        this.mpCallback = null;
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
        IZonesManager.SetZoneVisibility("Dr Johnson_Rorschach_3", false);
        IZonesManager.SetZoneStatus("Dr Johnson_Rorschach_3", false);
        IZonesManager.SetZoneVisibility("Randal_Rorschach_3", false);
        IZonesManager.SetZoneStatus("Randal_Rorschach_3", false);
        SpeakingEntityListener.SNewSpeaker(this.mRandalEyesTarget);
    }

    public void RepeatTest()
    {
        this.currentTest--;
    }

    public bool IsLastIndex()
    {
        return this.currentTest == this.roscharchImages.Length;
    }
}
