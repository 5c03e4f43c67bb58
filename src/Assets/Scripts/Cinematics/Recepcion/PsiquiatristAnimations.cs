/*
 * Handles the psychiatrist scene's messages: Randal taking a business card, the doctor drawing out
 * a Rorschach card, putting it back, and writing notes before a card is repeated. Each handler
 * receives message parameters whose callback ends the message, either at once or when an animation
 * completes. mCallback is shared by the card-showing, card-returning and writing steps, so one of
 * them has to finish before the next starts. The card sequence itself lives in RorschachTest,
 * whose ReturnMainCamera is called when a card is put back or repeated. After the last card, an
 * inventory check picks which scripted event closes the scene.
 */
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

    /// <summary>
    /// Holds the pending step's continuation; each completion handler runs it once and then clears
    /// it.
    /// </summary>
    private MultiplexedAnimation.Callback mCallback;

    private bool mvIsWriting;

    /// <summary>
    /// Kept apart from mCallback so the card step does not clash with the test steps.
    /// </summary>
    private MultiplexedAnimation.Callback mCardCallback;

    public void TakeBussinessCard(MessageInfo.MessageParameters parameters)
    {
        mCardCallback = parameters.mCallback;
        mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(TakeBussinessCardCompleted);
        mRandalSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(TakeBussinessCardEvent);
        mRandalSprite.renderer.enabled = true;
        mRandalSprite.Play("PsiquiatraTarjeta");
        // Scene Randal is hidden while the card clip shows him; the completion handler brings both
        // objects back.
        mRandalNPC.SetActive(false);
        mRandalSentado.SetActive(false);
    }

    public void TakeBussinessCardEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // Removing itself means only the first event frame of the clip plays the sound.
        mRandalSprite.animationEventDelegate = null;
        SoundReference.Play("Coger");
    }

    public void TakeBussinessCardCompleted(tk2dAnimatedSprite sprite, int id)
    {
        mRandalSprite.animationCompleteDelegate = null;
        mRandalSprite.renderer.enabled = false;
        mRandalSentado.SetActive(true);
        mRandalNPC.SetActive(true);
        mCardCallback();
    }

    public void StartRorschach(MessageInfo.MessageParameters parameters)
    {
        // Paired with the Pop in FinishedCallback, which ends the test and changes level.
        InputManager.Push(0);
        mCallback = new MultiplexedAnimation.Callback(ShowTestCallback);
        ShowImage();
        // The message ends at once; the test script runs only after the draw clip finishes.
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
        PsiquiatraAnimations.renderer.enabled = true;
        PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteDelegateShowImage);
        PsiquiatraAnimations.Play("PsiquiatraSacarImagen");
        SoundReference.Play("tarjetas");
    }

    private void CompleteDelegateShowImage(tk2dAnimatedSprite sprite, int id)
    {
        // Guards against running the continuation twice if the clip completes again.
        if (mCallback == null)
        {
            return;
        }
        mCallback();
        mCallback = null;
        PsiquiatraAnimations.animationCompleteDelegate = null;
    }

    public void RunPsiquiatraShowsRorschach(MessageInfo.MessageParameters parameters)
    {
        mCallback = new MultiplexedAnimation.Callback(ShowTestCallback);
        ShowImage();
        parameters.mCallback();
    }

    /// <summary>
    /// Runs when event 701340 finishes; the cancelled flag is not read.
    /// </summary>
    public void FinishedCallback(bool cancelled)
    {
        InputManager.Pop();
        GameData.ChangeLevel(mNextLevel, true, null, 0f);
    }

    public void RunTakeAnotherImage(MessageInfo.MessageParameters parameters)
    {
        mvIsWriting = false;
        mCallback = parameters.mCallback;
        // ReturnMainCamera runs RorschachTest's stored callback before the reverse clip starts.
        roschachTest.ReturnMainCamera();
        PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RunTakeAnotherImageCallback);
        PsiquiatraAnimations.Play("PsiquiatraSacarImagenInv");
    }

    public void RunTakeAnotherImageCallback(tk2dAnimatedSprite sprite, int id)
    {
        PsiquiatraAnimations.renderer.enabled = false;
        IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
        IZonesManager.SetZoneStatus("Dr Johnson_3", true);
        mCallback();
        mCallback = null;
        PsiquiatraAnimations.animationCompleteDelegate = null;
        // An ending is chosen only after the last card. With object 367 held, Randal's zone is
        // enabled, the variable is set and event 701340 runs with FinishedCallback; without it,
        // event 701341 runs.
        if (roschachTest.IsLastIndex())
        {
            if (Inventory.GetInstance().GotObject(367))
            {
                IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
                IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
                GameData.SetVariable("PisquiatraTerminadoTest_3");
                Persistence.GetEvent(701340).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(FinishedCallback), null);
            }
            else
            {
                Persistence.GetEvent(701341).ExecuteActions(IEvent.EventMode.NORMAL, null);
            }
        }
    }

    public void RunDocWrites(MessageInfo.MessageParameters parameters)
    {
        mvIsWriting = true;
        mCallback = parameters.mCallback;
        roschachTest.ReturnMainCamera();
        // Steps the card index back so the next showing repeats the same card.
        roschachTest.RepeatTest();
        // The save button stays hidden and GUI input stays locked until RestartTest undoes both.
        mButtonSave.SetActive(false);
        InputManager.Push(InputManager.LOCK_GUI);
        IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
        IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
        SpeakingEntityListener.SNewSpeaker(mPsyquiatrist);
        PsiquiatraAnimations.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RunDocWritesCallback);
        PsiquiatraAnimations.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RunDocWritesEvent);
        PsiquiatraAnimations.Play("PsiquiatraEscribir");
    }

    public void RunDocWritesEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "escribir")
        {
            SoundReference.Play("TOMAR NOTAS");
        }
    }

    public void RunDocWritesCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Cleanup runs as a coroutine so it can wait before unlocking input.
        StartCoroutine("RestartTest");
    }

    private IEnumerator RestartTest()
    {
        // Leaves drop mode and closes the inventory and action menu, resets the cursor and text
        // UI, and aborts running actions, so the scene is plain again before input returns.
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
        // A short pause before the save button and input come back.
        yield return new WaitForSeconds(0.1f);
        mButtonSave.SetActive(true);
        InputManager.Pop();
        PsiquiatraAnimations.renderer.enabled = false;
        IZonesManager.SetZoneVisibility("Dr Johnson_3", true);
        IZonesManager.SetZoneStatus("Dr Johnson_3", true);
        // One frame passes before the continuation runs.
        yield return null;
        mCallback();
        mCallback = null;
        PsiquiatraAnimations.animationCompleteDelegate = null;
    }
}
