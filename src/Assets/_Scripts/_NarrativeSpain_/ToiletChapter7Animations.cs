/*
 * Runs the chapter 7 toilet puzzle. A fake Randal pees for a while and then walks back, unless the
 * player blocks him or has Charlie kill him first. Meanwhile Charlie switches between vomiting,
 * standing and a claw walk. Game variables hold the shared state: "RandalIsPeeing_7" gates the
 * return and the kill, "BlockRandalPeeing" holds the return timer, and "RandalWasComingBack" and
 * "FakeRandalIsDead_7" record outcomes. Randal steps keep their callback in mvCallback and Charlie
 * steps in mvCallbackCharlie, so both can be pending at once.
 */
using System.Collections;

using UnityEngine;


public class ToiletChapter7Animations : MonoBehaviour
{
    public InteractiveZone mRandalPeeing, mCharlieNPC, mFakeRandalNPC, mPlanoNegro, mCharliePukingNPC, mCharlieExhaustedNPC;
    public Vector3 mCharlieKillsRandalPosition;


    public float mFadeLength = .6f;

    public float mPeeingTime;
    public tk2dAnimatedSprite mCharlieGiro, mCharlieNPCBajonSprite, mCharliePaseoGarrasSprite, mRandalGiro, mRandalAndando, mCharlieJadeos;
    public int mDialogRandalCharlieKillID, mDialogRandalCharlieKillOptionID;
    public int mCharlieKillsFakeRandalEventID, mRandalPhraseAfterAnimationID;

    Vector2 mvPhraseData;
    MultiplexedAnimation.Callback mvCallback, mvCallbackCharlie;

    AudioSource mvAudioSource = new AudioSource();

    /// <summary>
    /// Once Randal has come back, he stays gone and the kill option is removed. Otherwise, if the
    /// peeing zone is active, the sound starts and the timer runs. The callback fires right away
    /// without waiting for the coroutine.
    /// </summary>
    public void RunRandalIsPeeing(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        
        if (GameData.IsSetVariable("RandalWasComingBack"))
        {
            DeactivateDialogOptionToKill();
            DisableRandalPeeing();
        }
        else if (mRandalPeeing.GetStatus())
        {
            EnableRandalPeeing();
            StartCoroutine("RandalIsPeeing");
        }

        mvCallback();
    }

    /// <summary>
    /// Waits mPeeingTime, then keeps waiting while the block flag is set. If the fake Randal died
    /// in the meantime, only the kill option is removed. Otherwise he is marked as coming back and
    /// FakeRandalReturnsToBar runs.
    /// </summary>
    private IEnumerator RandalIsPeeing() 
    {
        yield return new WaitForSeconds(mPeeingTime);

        while(GameData.IsSetVariable("BlockRandalPeeing"))
        {
            yield return null;
        }
        if (GameData.IsSetVariable("FakeRandalIsDead_7")) 
        {
            DeactivateDialogOptionToKill();
            yield break;
        }

        GameData.SetVariable("RandalWasComingBack");
        if (!GameData.IsSetVariable("BlockRandalPeeing"))
        {
            FakeRandalReturnsToBar();
        }
    }

    /// <summary>
    /// Blocks the return only while Randal is peeing; the callback fires either way.
    /// </summary>
    public void RunBlockRandalPeeing(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        if (GameData.IsSetVariable("RandalIsPeeing_7"))
        {
            BlockRandalPeeing();
        }
        else
        {
        }
        mvCallback();
    }

    /// <summary>
    /// Lifting the block lets a waiting RandalIsPeeing go on. Charlie then returns to vomiting with
    /// the same parameters, whose callback fires when that turn animation ends.
    /// </summary>
    public void RunUnBlockRandalPeeing(MessageInfo.MessageParameters parameters)
    {
        UnBlockRandalPeeing();
        CharlieVomitAgain(parameters);
    }

    public void RunFakeRandalReturnsToBar(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        if (GameData.IsSetVariable("RandalIsPeeing_7"))
        {
            FakeRandalReturnsToBar();
        }
        mvCallback();
    }

    /// <summary>
    /// The kill video plays only while Randal is peeing, and its end starts CharlieKillsFakeRandal.
    /// mvCallback then waits for the phrase at the end of that sequence. Otherwise the callback
    /// fires at once.
    /// </summary>
    public void RunKillFakeRandal(MessageInfo.MessageParameters parameters) 
    {
        mvCallback = parameters.mCallback;
        if (GameData.IsSetVariable("RandalIsPeeing_7")) 
        {
            SoundReference.Stop("Meada");
			VideoPlayer.PlayVideo("Matar", CharlieKillsVideoCallback, 0.2f, true);
        }
        else
        {
            mvCallback();
        }
    }
    
    /// <summary>
    /// Removes the kill option even when the peeing zone is already off, and in that case does
    /// nothing more. With the zone on, the zone is hidden. The turn-and-walk animation then plays
    /// only if "RandalIsPeeing_7" is set.
    /// </summary>
    public void FakeRandalReturnsToBar()
    {
        DeactivateDialogOptionToKill();
        if (!mRandalPeeing.GetStatus())
            return;
        DisableRandalPeeing();
        if (GameData.IsSetVariable("RandalIsPeeing_7")) 
        {
            UnBlockRandalPeeing();
            DeactivateDialogOptionToKill();
            mRandalGiro.GetComponent<Renderer>().enabled = true;
            mRandalGiro.animationEventDelegate = RandalGiradoEvent;
            mRandalGiro.animationCompleteDelegate = RandalGirado;
            mRandalGiro.Play();
        }
    }

    public void RandalGiradoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) 
    {
        if (frame.eventInfo.Equals("bragueta"))
        {
            SoundReference.Play("Bragueta");
        }
    }

    /// <summary>
    /// The turn is done, so the walking sprite replaces it and starts moving toward the bar.
    /// </summary>
    public void RandalGirado(tk2dAnimatedSprite sprite, int id) 
    {
        mRandalGiro.GetComponent<Renderer>().enabled = false;
        mRandalAndando.GetComponent<Renderer>().enabled = true;
        mRandalAndando.Play();
        StartCoroutine("MoveRandal");
    }

    /// <summary>
    /// Scale speed is set so the scale reaches 1.65 in the time the move takes. Time = distance /
    /// 240, so 120 units gives 0.5 s, and from a scale of 1.25 the speed is (1.65 - 1.25) / 0.5 =
    /// 0.8 per second.
    /// </summary>
    private IEnumerator MoveRandal() 
    {
        Vector3 destination = new Vector3(408.0708f, -222, 0);
        float speed = 240;
        ObjectMovement om = new ObjectMovement(mRandalAndando.transform, destination, speed, 30f, true);
        float time = Vector3.Distance(mRandalAndando.transform.position, destination) / speed;
        float scaleSpeed = Mathf.Abs(mRandalAndando.transform.localScale.x - 1.65f) / time;
        ObjectScale os = new ObjectScale(mRandalAndando.transform, 1.65f, scaleSpeed, 0);
        SoundReference.Play("Pasos");
        // Loops while UpdateWithZ returns true; after that the footsteps stop and the sprite is
        // hidden.
        while (om.UpdateWithZ()) 
        {
            os.Update();
            yield return null;
        }
        SoundReference.Stop("Pasos");
        mRandalAndando.GetComponent<Renderer>().enabled = false;
    }

    public void BlockRandalPeeing() 
    {
        GameData.SetVariable("BlockRandalPeeing");
    }
    public void UnBlockRandalPeeing() 
    {
        GameData.UnsetVariable("BlockRandalPeeing");
    }

    public void SetRandalPeeing() 
    {
        GameData.SetVariable("RandalIsPeeing_7");
    }
    public void UnsetRandalPeeing() 
    {
        GameData.UnsetVariable("RandalIsPeeing_7");
    }

    /// <summary>
    /// Turns off Charlie's kill option in the dialog set by the two inspector ids.
    /// </summary>
    public void DeactivateDialogOptionToKill()
    {
        DialogManager.SetDialogOptionActiveStatus(mDialogRandalCharlieKillID, mDialogRandalCharlieKillOptionID, false);
    }

    public void EnableRandalPeeing()
    {
        SoundReference.Play("Meada");
        mRandalPeeing.SetStatus(true);
        mRandalPeeing.SetVisibility(true);
    }


    public void DisableRandalPeeing()
    {
        SoundReference.Stop("Meada");
        mRandalPeeing.SetStatus(false);
        mRandalPeeing.SetVisibility(false);
    }

    public void CharlieKillsVideoCallback()
    {
        StartCoroutine("CharlieKillsFakeRandal");
    }

    /// <summary>
    /// Fades to black over mFadeLength, puts up the black plane, moves Charlie into place and fades
    /// back in. It then shows the killing zone, calls FastPuppetSwitch(false) and runs the kill
    /// event, whose end calls CharlieKillsFakeRandalEventEndCallback.
    /// </summary>
    private IEnumerator CharlieKillsFakeRandal() 
    {
        SecondaryCamera.sInstance.FadeOut(0);
        yield return new WaitForSeconds(mFadeLength);

        mPlanoNegro.SetStatus(true);
        mPlanoNegro.SetVisibility(true);
        mCharlieNPC.SetPosition(mCharlieKillsRandalPosition);
        SecondaryCamera.sInstance.FadeIn(.1f);
        yield return null;

        IZonesManager.SetZoneVisibility("Charlie_AseoBarMatanza7", true);
        IZonesManager.SetZoneStatus("Charlie_AseoBarMatanza7", true);
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
        yield return null;

        Persistence.GetEvent(mCharlieKillsFakeRandalEventID).ExecuteActions(IEvent.EventMode.NORMAL, CharlieKillsFakeRandalEventEndCallback);
    }

    public void CharlieKillsFakeRandalEventEndCallback(bool canceled)
    {
        SoundReference.Play("GolpeCadaverContenedor");
        StartCoroutine("CharlieKillsFakeRandalEventEnd");
    }

    /// <summary>
    /// Fades out and clears the black plane and the Charlie NPC, then records the outcome. The
    /// peeing, block and puzzle flags are unset and "FakeRandalIsDead_7" is set, so a waiting
    /// RandalIsPeeing exits instead of sending Randal back. Charlie's panting starts and the blood
    /// shows. After the fade-in, the puppet is switched back and Randal's phrase plays; its end
    /// fires mvCallback.
    /// </summary>
    private IEnumerator CharlieKillsFakeRandalEventEnd() 
    {
        mCharliePaseoGarrasSprite.GetComponent<Renderer>().enabled = false;
        IZonesManager.SetZoneVisibility("Charlie_AseoBarMatanza7", true);
        IZonesManager.SetZoneStatus("Charlie_AseoBarMatanza7", true);
        IZonesManager.SetZonePosition("Charlie_AseoBarMatanza7", new Vector3(420.4629f, -191.1235f, 948));
        
        SecondaryCamera.sInstance.FadeOut(.1f);
        yield return null;

        mPlanoNegro.SetStatus(false);
        mPlanoNegro.SetVisibility(false);
        mCharlieNPC.SetStatus(false);
        mCharlieNPC.SetVisibility(false);
        
        UnsetRandalPeeing();
        UnBlockRandalPeeing();
        GameData.UnsetVariable("RandalPeeingPuzleEnabled_7");
        GameData.SetVariable("FakeRandalIsDead_7");
        DeactivateDialogOptionToKill();

        DisableRandalPeeing();
        mCharlieJadeos.animationEventDelegate = JadeoEvents;
        mCharlieJadeos.Play();

        IZonesManager.SetZoneVisibility("fondo_sangre_aseo7", true);

        SecondaryCamera.sInstance.FadeIn(mFadeLength);

        yield return new WaitForSeconds(mFadeLength);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
        yield return null;
        mvPhraseData = DialogAction.ShowPhrase(mRandalPhraseAfterAnimationID, false, false, ref mvAudioSource, EndPhraseCallback, true, true, true);
    }


    public void JadeoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("jadeo"))
        {
            SoundReference.Play("CharlieJadeo");
        }
    }

    public void EndPhraseCallback()
    {
        mvCallback();
    }

    public void CharlieStand(MessageInfo.MessageParameters parameters) 
    {
        mvCallbackCharlie = parameters.mCallback;
        StartCoroutine("CharlieStandCoroutine");
    }

    /// <summary>
    /// Waits until the puking clip is on frame 0 or 1 before stopping it. The frame is (int)(time *
    /// fps) modulo the clip's frame count. For example, 2.5 s at 12 fps over 10 frames gives 30 %
    /// 10 = 0, which ends the wait at once.
    /// </summary>
    private IEnumerator CharlieStandCoroutine() 
    {
        int currentFrame = (int)(mCharlieNPCBajonSprite.ClipTimeSeconds * mCharlieNPCBajonSprite.ClipFps) % mCharlieNPCBajonSprite.CurrentClip.frames.Length;
        while (currentFrame > 1)
        {
            yield return null;

            currentFrame = (int)(mCharlieNPCBajonSprite.ClipTimeSeconds * mCharlieNPCBajonSprite.ClipFps) % mCharlieNPCBajonSprite.CurrentClip.frames.Length;
        }
        IZonesManager.SetZoneVisibility("Charlie_AseoBarBajon7", false);
        IZonesManager.SetZoneStatus("Charlie_AseoBarBajon7", false);
        mCharlieNPCBajonSprite.Stop();
        SoundReference.Stop("ArcadaCharlie");
        mCharlieGiro.GetComponent<Renderer>().enabled = true;
        mCharlieGiro.Play("CharlieBajonGiro");
        // CharlieGirado hides the turn sprite, shows the standing zone and fires
        // mvCallbackCharlie.
        mCharlieGiro.animationCompleteDelegate = CharlieGirado;
    }

    public void CharlieGirado(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieGiro.GetComponent<Renderer>().enabled = false;
        mCharlieGiro.animationCompleteDelegate = null;
        IZonesManager.SetZoneVisibility("Charlie_AseoBar7", true);
        IZonesManager.SetZoneStatus("Charlie_AseoBar7", true);
        mvCallbackCharlie();
    }

    /// <summary>
    /// Hides the standing zone and plays the other turn clip. CharlieVomitando then shows the
    /// puking zone, restarts its animation with the "arcada" sound event and fires the callback.
    /// </summary>
    public void CharlieVomitAgain(MessageInfo.MessageParameters parameters)
    {
        mvCallbackCharlie = parameters.mCallback;
        IZonesManager.SetZoneVisibility("Charlie_AseoBar7", false);
        IZonesManager.SetZoneStatus("Charlie_AseoBar7", false);
        mCharlieGiro.GetComponent<Renderer>().enabled = true;
        mCharlieGiro.animationCompleteDelegate = CharlieVomitando;
        mCharlieGiro.Play("CharlieBajonGiroInv");
    }

    public void CharlieVomitando(tk2dAnimatedSprite sprite, int id)
    {
        mCharlieGiro.GetComponent<Renderer>().enabled = false;
        mCharlieGiro.animationCompleteDelegate = null;
        IZonesManager.SetZoneVisibility("Charlie_AseoBarBajon7", true);
        IZonesManager.SetZoneStatus("Charlie_AseoBarBajon7", true);
        mCharlieNPCBajonSprite.animationEventDelegate = CharlieBajonEvents;
        mCharlieNPCBajonSprite.Play();
        mvCallbackCharlie();
    }

    public void CharlieBajonEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("arcada"))
        {
            SoundReference.Play("ArcadaCharlie");
        }
    }

    public void CharliePaseo(MessageInfo.MessageParameters parameters) 
    {
        // Stops every coroutine on this component, including a waiting RandalIsPeeing or a kill
        // sequence, before the claw walk starts. PaseoFinalizado switches the puppet back and
        // fires mvCallbackCharlie.
        base.StopAllCoroutines();
        mvCallbackCharlie = parameters.mCallback;
        IZonesManager.SetZoneVisibility("Charlie_AseoBar7", false);
        IZonesManager.SetZoneStatus("Charlie_AseoBar7", false);
        mCharliePaseoGarrasSprite.GetComponent<Renderer>().enabled = true;
        mCharliePaseoGarrasSprite.animationEventDelegate = PaseoEvents;
        mCharliePaseoGarrasSprite.animationCompleteDelegate = PaseoFinalizado;
        mCharliePaseoGarrasSprite.Play();
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, true);
    }

    /// <summary>
    /// Maps frame event names to sounds: "pasos" starts the footsteps that "finPasos" stops, and
    /// "ponerseGarrasFin" stops the sound that "ponerseGarras" starts.
    /// </summary>
    public void PaseoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("pasos"))
        {
            SoundReference.Play("Pasos");
        }
        else if(frame.eventInfo.Equals("finPasos"))
            SoundReference.Stop("Pasos");
        else if (frame.eventInfo.Equals("ponerseGarras"))
        {
            SoundReference.Play("CharlieSePoneGarras");
        }
        else if (frame.eventInfo.Equals("ponerseGarrasFin"))
        {
            SoundReference.Stop("CharlieSePoneGarras");
        }
        else if (frame.eventInfo.Equals("CharlieEnfado"))
        {
            SoundReference.Play("CharlieCabreo");
        }
		else if (frame.eventInfo.Equals("salenGarras"))
		{
			SoundReference.Play("CharlieSacaGarras");
		}
    }

    public void PaseoFinalizado(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
        mvCallbackCharlie();
    }
    
    /// <summary>
    /// Restarts the Charlie animation that matches the active zone so its sound events fire. The
    /// puking zone is checked first, and nothing plays if both are off. The callback always fires.
    /// </summary>
    public void RunCheckInitialSoundStatus(MessageInfo.MessageParameters parameters)
    {
        if (mCharliePukingNPC.GetStatus())
        {
            mCharlieNPCBajonSprite.animationEventDelegate = CharlieBajonEvents;
            mCharlieNPCBajonSprite.Play();
        }
        else if (mCharlieExhaustedNPC.GetStatus())
        {
            mCharlieJadeos.animationEventDelegate = JadeoEvents;
            mCharlieJadeos.Play();
        }

        parameters.mCallback();
    }
}
