using System.Collections;
using UnityEngine;

public class PsiquiatristAnimations : MonoBehaviour
{
    public tk2dAnimatedSprite PsiquiatraAnimations;

    public RorschachTest roschachTest;

    public NPC mPsyquiatrist;

    public string mNextLevel = "recepcionPsiquiatra_3";

    public GameObject mRandalNPC;

    public GameObject mRandalSentado;

    public tk2dAnimatedSprite mRandalSprite;

    public GameObject mButtonSave;

    private MultiplexedAnimation.Callback mCallback;

    private bool mvIsWriting;

    private MultiplexedAnimation.Callback mCardCallback;

    public void TakeBussinessCard(MessageInfo.MessageParameters parameters)
    {
        this.mCardCallback = parameters.mCallback;
        this.mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.TakeBussinessCardCompleted);
        this.mRandalSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.TakeBussinessCardEvent);
        this.mRandalSprite.renderer.enabled = true;
        this.mRandalSprite.Play("PsiquiatraTarjeta");
        this.mRandalNPC.SetActive(false);
        this.mRandalSentado.SetActive(false);
    }

    public void TakeBussinessCardEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        this.mRandalSprite.animationEventDelegate = null;
        SoundReference.Play("Coger", null);
    }

    public void TakeBussinessCardCompleted(tk2dAnimatedSprite sprite, int id)
    {
        this.mRandalSprite.animationCompleteDelegate = null;
        this.mRandalSprite.renderer.enabled = false;
        this.mRandalSentado.SetActive(true);
        this.mRandalNPC.SetActive(true);
        this.mCardCallback();
    }

    public void StartRorschach(MessageInfo.MessageParameters parameters)
    {
        InputManager.Push(0);
        this.mCallback = new MultiplexedAnimation.Callback(this.ShowTestCallback);
        this.ShowImage();
        parameters.mCallback();
    }

    public void ShowTestCallback()
    {
        CinematicsTheater.RunScript("RunRoscharchTest", null);
    }

    public void ShowImage()
    {
        IZonesManager.SetZoneVisibility("Dr Johnson_3", false);
        IZonesManager.SetZoneStatus("Dr Johnson_3", false);
        this.PsiquiatraAnimations.renderer.enabled = true;
        this.PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CompleteDelegateShowImage);
        this.PsiquiatraAnimations.Play("PsiquiatraSacarImagen");
        SoundReference.Play("tarjetas", null);
    }

    private void CompleteDelegateShowImage(tk2dAnimatedSprite sprite, int id)
    {
        if (this.mCallback == null)
        {
            return;
        }
        this.mCallback();
        this.mCallback = null;
        this.PsiquiatraAnimations.animationCompleteDelegate = null;
    }

    public void RunPsiquiatraShowsRorschach(MessageInfo.MessageParameters parameters)
    {
        this.mCallback = new MultiplexedAnimation.Callback(this.ShowTestCallback);
        this.ShowImage();
        parameters.mCallback();
    }

    public void FinishedCallback(bool cancelled)
    {
        InputManager.Pop();
        GameData.ChangeLevel(this.mNextLevel, true, null, 0f);
    }

    public void RunTakeAnotherImage(MessageInfo.MessageParameters parameters)
    {
        this.mvIsWriting = false;
        this.mCallback = parameters.mCallback;
        this.roschachTest.ReturnMainCamera();
        this.PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RunTakeAnotherImageCallback);
        this.PsiquiatraAnimations.Play("PsiquiatraSacarImagenInv");
    }

    public void RunTakeAnotherImageCallback(tk2dAnimatedSprite sprite, int id)
    {
        this.PsiquiatraAnimations.renderer.enabled = false;
        IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
        IZonesManager.SetZoneStatus("Dr Johnson_3", true);
        this.mCallback();
        this.mCallback = null;
        this.PsiquiatraAnimations.animationCompleteDelegate = null;
        if (this.roschachTest.IsLastIndex())
        {
            if (Inventory.GetInstance().GotObject(367))
            {
                IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
                IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
                GameData.SetVariable("PisquiatraTerminadoTest_3");
                Persistence.GetEvent(701340).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.FinishedCallback), null);
            }
            else
            {
                Persistence.GetEvent(701341).ExecuteActions(IEvent.EventMode.NORMAL, null);
            }
        }
    }

    public void RunDocWrites(MessageInfo.MessageParameters parameters)
    {
        this.mvIsWriting = true;
        this.mCallback = parameters.mCallback;
        this.roschachTest.ReturnMainCamera();
        this.roschachTest.RepeatTest();
        this.mButtonSave.SetActive(false);
        InputManager.Push(InputManager.LOCK_GUI);
        IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
        IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
        SpeakingEntityListener.SNewSpeaker(this.mPsyquiatrist);
        this.PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RunDocWritesCallback);
        this.PsiquiatraAnimations.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.RunDocWritesEvent);
        this.PsiquiatraAnimations.Play("PsiquiatraEscribir");
    }

    public void RunDocWritesEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "escribir")
        {
            SoundReference.Play("TOMAR NOTAS", null);
        }
    }

    public void RunDocWritesCallback(tk2dAnimatedSprite sprite, int id)
    {
        base.StartCoroutine("RestartTest");
    }

    private IEnumerator RestartTest()
    {
        if (Inventory.GetInstance().IsInDropMode())
        {
            Inventory.GetInstance().SetSceneDropObjectMode(false);
        }
        if (Inventory.IsOpen())
        {
            Inventory.CloseInventory(null);
        }
        if (ActionMenu.IsOpen())
        {
            ActionMenu.GetInstance().Close();
        }
        Cursor.GetCursor().RestoreTexture();
        TextUI.sInstance.SetStatus(false, true);
        ActionManager.AbortRunningActions(IAction.SkipMode.CLICK);
        yield return new WaitForSeconds(0.1f);
        this.mButtonSave.SetActive(true);
        InputManager.Pop();
        this.PsiquiatraAnimations.renderer.enabled = false;
        IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
        IZonesManager.SetZoneStatus("Dr Johnson_3", true);
        yield return null;
        this.mCallback();
        this.mCallback = null;
        this.PsiquiatraAnimations.animationCompleteDelegate = null;
        yield break;
    }
}
