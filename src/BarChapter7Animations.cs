/*
 * Runs the scripted bar scenes: the four riders appearing and leaving, Elaine warning and serving
 * Randal, and the fake Randal's trips to and from the toilet. Each Run* method stores the
 * message's callback in mvCallback, changes zones, NPCs and game variables, and starts a tk2d
 * clip, a video or a RandalGoingToilet walk. Completion and frame-event delegates then pass
 * control from handler to handler until one of them calls mvCallback. Every Run* call replaces
 * mvCallback, so a sequence still pending will call the newer callback. Return trips from the
 * toilet run in coroutines that wait a set number of seconds and check GameData flags before
 * Randal reappears.
 */
using UnityEngine;
using System.Collections;

public class BarChapter7Animations : MonoBehaviour
{
    public int mHalfHourPhraseID = 70210710;
    public int m5RoundsPhraseID = 70210822;
    public InteractiveZone mLaMuerteNPC = null;
    public InteractiveZone mLaPesteNPC = null;
    public InteractiveZone mElHambreNPC = null;
    public InteractiveZone mLaGuerraNPC = null;

    public InteractiveZone mRandalFakeNPC = null;
    public InteractiveZone mRandalFakeBackwardsNPC = null;
    public InteractiveZone mRandalsWallet = null;

    public float mFadeLength = 0.6f;
    public float mTextDuration = 4.0f;
    public float mTextStartTime = 1.1f;
    public float mTextFadeSpeed = 2.0f;
    public float mAfterTextTime = 0.8f;

    public float mTimeUntilRandalComesBackToilet = 0.0f;
    public float mTimeUntilRandalComesBackToiletAfterVisitingIt = 0.0f;

    public Transform mRandalConv = null;
    public Transform mMattConv = null;

    public tk2dTextMesh mText = null;

    public tk2dAnimatedSprite mElaineWarnsRandal = null;
    public tk2dAnimatedSprite mElaineDrinks = null;
    public tk2dAnimatedSprite mRandalGiro = null;
    public tk2dAnimatedSprite mRandalDrink = null;

    public tk2dSprite mCervezaSuelta = null;

    public RandalGoingToilet mRandalGoToilet = null;

    public tk2dAnimatedSprite mJinetesSprite = null;

    /// <summary>
    /// Continuation for the Run* sequence in progress, called by whichever handler ends that
    /// sequence's chain.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback = null;
    private BarChapter7Animations.FadeCallback mvFadeCallback = null;
    /// <summary>
    /// Counts completions reported to RandalWarned; the warning scene continues only from the
    /// second one.
    /// </summary>
    private int mvAnimationsFinished = 0;

    /// <summary>
    /// Chain: the video ends in VideoPetadaFinished, the entrance clip ends in JinetesAparecen, and
    /// that handler calls mvCallback. The static NPCs and static Randal are switched on at once,
    /// before the video plays.
    /// </summary>
    public void RunEnableRidersTalk(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        VideoPlayer.PlayVideo("Petada", new VideoPlayer.VideoCallback(VideoPetadaFinished), 0, true);
        ConversacionFinalBar.SetStaticNPCs(true);
        SetStaticRandal(true);
    }

    /// <summary>
    /// Shows one of the two Randal zones and hides the other: true shows the static one, false the
    /// other one.
    /// </summary>
    public void SetStaticRandal(bool setStatic)
    {
        IZonesManager.SetZoneVisibility("Randal_estatico_7", setStatic);
        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", !setStatic);
    }

    public void VideoPetadaFinished()
    {
        mJinetesSprite.renderer.enabled = true;
        mJinetesSprite.Play("JinetesEntrada");
        SoundReference.Play("JinetesAparecenSalen");
        // When the entrance clip completes, JinetesAparecen hides this sprite and enables the four
        // rider NPCs in its place.
        mJinetesSprite.animationCompleteDelegate = JinetesAparecen;
    }

    public void JinetesAparecen(tk2dAnimatedSprite sprite, int id)
    {
        // Cleared first so that later clips on this sprite do not run this handler again.
        mJinetesSprite.animationCompleteDelegate = null;
        mJinetesSprite.renderer.enabled = false;
        mLaMuerteNPC.SetStatus(true);
        mLaMuerteNPC.SetVisibility(true);
        mLaPesteNPC.SetStatus(true);
        mLaPesteNPC.SetVisibility(true);
        mElHambreNPC.SetStatus(true);
        mElHambreNPC.SetVisibility(true);
        mLaGuerraNPC.SetStatus(true);
        mLaGuerraNPC.SetVisibility(true);
        mvCallback();
    }

    /// <summary>
    /// Reverse of RunEnableRidersTalk: the rider NPCs are hidden at once and the exit clip stands
    /// in for them; JinetesDesaparecen undoes the static swap and calls back.
    /// </summary>
    public void RunDisableRidersTalk(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mLaMuerteNPC.SetStatus(false);
        mLaMuerteNPC.SetVisibility(false);
        mLaPesteNPC.SetStatus(false);
        mLaPesteNPC.SetVisibility(false);
        mElHambreNPC.SetStatus(false);
        mElHambreNPC.SetVisibility(false);
        mLaGuerraNPC.SetStatus(false);
        mLaGuerraNPC.SetVisibility(false);
        mJinetesSprite.renderer.enabled = true;
        mJinetesSprite.Play("JinetesSalida");
        SoundReference.Play("JinetesAparecenSalen");
        mJinetesSprite.animationCompleteDelegate = JinetesDesaparecen;
    }

    public void JinetesDesaparecen(tk2dAnimatedSprite sprite, int id)
    {
        mJinetesSprite.renderer.enabled = false;
        mJinetesSprite.animationCompleteDelegate = null;
        ConversacionFinalBar.SetStaticNPCs(false);
        SetStaticRandal(false);
        mvCallback();
    }

    /// <summary>
    /// Needs two completions before it calls back: this clip completes into RandalWarned, and so
    /// does mRandalGiro, which only starts at this clip's "randalTocado" frame event.
    /// </summary>
    public void ElaineEnfado(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        IZonesManager.SetZoneVisibility("Elaine_7", false);
        IZonesManager.SetZoneStatus("Elaine_7", false);
        mElaineWarnsRandal.renderer.enabled = true;
        mElaineWarnsRandal.animationCompleteDelegate = RandalWarned;
        mElaineWarnsRandal.animationEventDelegate = ElaineEvents;
        mElaineWarnsRandal.Play();
    }

    /// <summary>
    /// Frame-event dispatcher shared by Elaine's and Randal's clips. Only the first four events
    /// change zones or start clips; the rest only play sounds. Both == and Equals compare string
    /// values here.
    /// </summary>
    public void ElaineEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {

        // Randal's bar zone gives way to the turning sprite, whose end is the second completion
        // RandalWarned waits for.
        if (frame.eventInfo == "randalTocado")
        {
            IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false);
            IZonesManager.SetZoneStatus("Otro Randal_Bar7", false);
            mRandalGiro.renderer.enabled = true;
            mRandalGiro.Play("RandalGiro1");
            mRandalGiro.animationCompleteDelegate = RandalWarned;
        }

        else if (frame.eventInfo == "randalBebe")
        {
            // Randal's drink reuses this dispatcher for its own frame events, and its completion
            // goes to RandalDrinkEnd, which sends him to the toilet.
            mRandalDrink.Play("RandalBebe");
            mRandalDrink.animationCompleteDelegate = RandalDrinkEnd;
            mRandalDrink.animationEventDelegate = ElaineEvents;
        }
        else if (frame.eventInfo == "randalCogeCerveza")
        {
            SoundReference.Play("Coger");
            mCervezaSuelta.renderer.enabled = false;
        }

        else if (frame.eventInfo == "elaineRecoge")
        {
            // Both Elaine zones are hidden while the pick-up clip plays; ElaineRecogido shows
            // Elaine_7 again afterwards.
            IZonesManager.SetZoneVisibility("Elaine_Girada7", false);
            IZonesManager.SetZoneStatus("Elaine_Girada7", false);
            IZonesManager.SetZoneVisibility("Elaine_7", false);
            IZonesManager.SetZoneStatus("Elaine_7", false);
            SoundReference.Play("dejarJarra");
            mElaineDrinks.renderer.enabled = true;
            mElaineDrinks.Play("ElaineRecogeCerveza");
            mElaineDrinks.animationCompleteDelegate = ElaineRecogido;
            // Null here, so the pick-up clip's own frame events are not dispatched.
            mElaineDrinks.animationEventDelegate = null;
        }
        else if (frame.eventInfo.Equals("sirveCerveza"))
        {
            SoundReference.Play("ponerCerveza");
        }
        else if (frame.eventInfo.Equals("trago1"))
        {
            SoundReference.Play("beber");
        }
        else if (frame.eventInfo.Equals("trago2"))
        {
            SoundReference.Play("beber");
        }
        else if (frame.eventInfo.Equals("aviso1"))
        {
            SoundReference.Play("ElaineTocaRandal");
        }
        else if (frame.eventInfo.Equals("aviso2"))
        {
            SoundReference.Play("ElaineTocaRandal");
        }
        else if (frame.eventInfo.Equals("ElaineCogeCerveza"))
        {
            SoundReference.Play("Coger");
        }
        else if (frame.eventInfo.Equals("dejaCerveza"))
        {
            SoundReference.Play("dejarJarra");
        }
        else if (frame.eventInfo.Equals("dejaCervezaBajoBarra"))
        {
            SoundReference.Play("dejarJarra");
        }
    }

    /// <summary>
    /// Same event-to-sound mapping as ElaineEvents but with no zone changes or clip starts.
    /// PonerCervezaRandal uses it for the first drink, so that serving does not also start Randal's
    /// drink.
    /// </summary>
    public void ElaineEventsOnlySounds(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {

        if (frame.eventInfo == "randalCogeCerveza")
        {
            SoundReference.Play("Coger");
        }

        else if (frame.eventInfo == "elaineRecoge")
        {
            SoundReference.Play("dejarJarra");
        }
        else if (frame.eventInfo.Equals("sirveCerveza"))
        {
            SoundReference.Play("ponerCerveza");
        }
        else if (frame.eventInfo.Equals("trago1"))
        {
            SoundReference.Play("beber");
        }
        else if (frame.eventInfo.Equals("trago2"))
        {
            SoundReference.Play("beber");
        }
        else if (frame.eventInfo.Equals("aviso1"))
        {
            SoundReference.Play("ElaineTocaRandal");
        }
        else if (frame.eventInfo.Equals("aviso2"))
        {
            SoundReference.Play("ElaineTocaRandal");
        }
        else if (frame.eventInfo.Equals("ElaineCogeCerveza"))
        {
            SoundReference.Play("Coger");
        }
        else if (frame.eventInfo.Equals("dejaCerveza"))
        {
            SoundReference.Play("dejarJarra");
        }
        else if (frame.eventInfo.Equals("dejaCervezaBajoBarra"))
        {
            SoundReference.Play("dejarJarra");
        }
    }

    public void ElaineRecogido(tk2dAnimatedSprite sprite, int id)
    {
        // Ends only Elaine's pick-up; mvCallback is not called here.
        IZonesManager.SetZoneVisibility("Elaine_7", true);
        IZonesManager.SetZoneStatus("Elaine_7", true);
        mElaineDrinks.animationCompleteDelegate = null;
        mElaineDrinks.renderer.enabled = false;
    }

    /// <summary>
    /// Example: the first completion raises the counter to 1 and returns; the second raises it to
    /// 2, hides both sprites, shows the turned Elaine and Randal from behind, and calls back.
    /// </summary>
    public void RandalWarned(tk2dAnimatedSprite sprite, int id)
    {
        mvAnimationsFinished++;
        if (mvAnimationsFinished < 2)
        {
            return;
        }

        mElaineWarnsRandal.renderer.enabled = false;
        mRandalGiro.renderer.enabled = false;

        IZonesManager.SetZoneVisibility("Elaine_Girada7", true);
        IZonesManager.SetZoneStatus("Elaine_Girada7", true);
        IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldas7", true);
        IZonesManager.SetZoneStatus("Otro Randal_BarEspaldas7", true);

        mvCallback();
    }

    /// <summary>
    /// Swaps the fake Randal for his backwards version plus the wallet, turns Elaine back to the
    /// front, and calls back straight away.
    /// </summary>
    public void RunFakeRandalTurns(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mRandalFakeNPC.SetStatus(false);
        mRandalFakeNPC.SetVisibility(false);
        mRandalFakeBackwardsNPC.SetStatus(true);
        mRandalFakeBackwardsNPC.SetVisibility(true);
        mRandalsWallet.SetStatus(true);
        mRandalsWallet.SetVisibility(true);

         IZonesManager.SetZoneVisibility("Elaine_Girada7", false);
         IZonesManager.SetZoneStatus("Elaine_Girada7", false);
         IZonesManager.SetZoneVisibility("Elaine_7", true);
         IZonesManager.SetZoneStatus("Elaine_7", true);
        mvCallback();
    }

    /// <summary>
    /// First toilet trip: RandalBebePrimeraVez, then RandalFirstDrinkEnd, then GoToilet, then
    /// RandalIsInToilet0, which sets the puzzle variable and calls back.
    /// </summary>
    public void RunFakeRandalGoesToiletFirstTime(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        IZonesManager.SetZoneVisibility("Elaine_Girada7", false);
        IZonesManager.SetZoneStatus("Elaine_Girada7", false);
        IZonesManager.SetZoneVisibility("Elaine_7", true);
        IZonesManager.SetZoneStatus("Elaine_7", true);

        IZonesManager.SetZoneVisibility("Otro Randal_BarEspaldasSinCartera7", false);
        IZonesManager.SetZoneStatus("Otro Randal_BarEspaldasSinCartera7", false);

        mRandalDrink.renderer.enabled = true;

        mRandalDrink.Play("RandalBebePrimeraVez");
        mRandalDrink.animationCompleteDelegate = RandalFirstDrinkEnd;
        // ElaineEvents handles this clip's frame events, so a "randalCogeCerveza" event in it
        // hides the loose beer.
        mRandalDrink.animationEventDelegate = ElaineEvents;

       
    }

    public void RandalFirstDrinkEnd(tk2dAnimatedSprite sprite, int id)
    {
        mRandalDrink.animationCompleteDelegate = null;
        mRandalDrink.animationEventDelegate = null;
        mRandalDrink.renderer.enabled = false;

        mRandalGoToilet.GoToilet(RandalIsInToilet0);
    }

    public void RandalIsInToilet0()
    {
        // Set only on the first trip; later trips set RandalIsPeeing_7 instead.
        GameData.SetVariable("RandalPeeingPuzleEnabled_7");
        mvCallback();
    }

    public void RunFakeRandalComesBackToiletFirstTime(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // Randal's bar zone is shown, and the callback run, only once the walk back ends.
        mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToilet0);
    }

    public void RandalReturnsFromToilet0()
    {
        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
        IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);
        mvCallback();
    }

    /// <summary>
    /// Later toilet trips: Randal appears in the toilet zone and leaves the bar, then Elaine serves
    /// him through PonerCervezaRandal. With "N" that path uses ElaineEvents, so a "randalBebe"
    /// event in the serving clip starts Randal's drink, which ends in RandalDrinkEnd.
    /// </summary>
    public void RunFakeRandalGoesToilet(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", true);
        IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", true);
        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", false);
        IZonesManager.SetZoneStatus("Otro Randal_Bar7", false);

        mRandalDrink.renderer.enabled = true;

        // The null callback keeps the mvCallback stored above, because PonerCervezaRandal replaces
        // it only when it is not null.
        PonerCervezaRandal(new MessageInfo.MessageParameters(new string[] { "N" }, null));
    }

    public void RandalDrinkEnd(tk2dAnimatedSprite sprite, int id)
    {
        mRandalDrink.animationCompleteDelegate = null;
        mRandalDrink.animationEventDelegate = null;
        mRandalDrink.renderer.enabled = false;

        mRandalGoToilet.GoToilet(RandalIsInToiletN);
    }

    public void RandalIsInToiletN()
    {
        // The sequence's callback fires as soon as Randal reaches the toilet; his return is then
        // timed by the coroutine, which is started by name.
        GameData.SetVariable("RandalIsPeeing_7");
        mvCallback();
        StartCoroutine("RandalComesBackToilet");
    }

    /// <summary>
    /// After the delay the toilet zone is always hidden. Randal walks back only while
    /// FakeRandalIsDead_7 is unset, and RandalWasComingBack marks that his walk back has started.
    /// </summary>
    IEnumerator RandalComesBackToilet()
    {
        yield return new WaitForSeconds(mTimeUntilRandalComesBackToilet);

        IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", false);
        IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", false);

        if (!GameData.IsSetVariable("FakeRandalIsDead_7"))
        {
            GameData.SetVariable("RandalWasComingBack");
            GameData.UnsetVariable("RandalIsPeeing_7");
            mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToiletN);
        }
    }

    /// <summary>
    /// Clears both flags and puts Randal back at the bar. It calls no callback, because the Run
    /// sequence already ended when he reached the toilet.
    /// </summary>
    public void RandalReturnsFromToiletN()
    {
        GameData.UnsetVariable("RandalWasComingBack");
        GameData.UnsetVariable("RandalIsPeeing_7");

        IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
        IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);
    }

    /// <summary>
    /// If a walk back has already started, it is ended at once by restoring Randal's bar zone and
    /// clearing both flags. Otherwise a second, separately timed return is scheduled. The callback
    /// runs at once either way.
    /// </summary>
    public void RunResetCountRandalComesBackToilet(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        if (GameData.IsSetVariable("RandalWasComingBack"))
        {
            GameData.UnsetVariable("RandalWasComingBack");
           
            IZonesManager.SetZoneVisibility("Otro Randal_Bar7", true);
            IZonesManager.SetZoneStatus("Otro Randal_Bar7", true);

            GameData.UnsetVariable("RandalIsPeeing_7");
        }
        else
        {
            StartCoroutine("RandalComesBackToiletAfterVisitingIt");   
        }

        mvCallback();
    }

    /// <summary>
    /// Same as RandalComesBackToilet with its own delay, except that RandalIsPeeing_7 stays set
    /// until RandalReturnsFromToiletN clears it.
    /// </summary>
    IEnumerator RandalComesBackToiletAfterVisitingIt()
    {
        yield return new WaitForSeconds(mTimeUntilRandalComesBackToiletAfterVisitingIt);

        IZonesManager.SetZoneStatus("Otro Randal_AseoBar7", false);
        IZonesManager.SetZoneVisibility("Otro Randal_AseoBar7", false);

        if (!GameData.IsSetVariable("FakeRandalIsDead_7"))
        {
            GameData.SetVariable("RandalWasComingBack");
            mRandalGoToilet.ReturnFromToilet(RandalReturnsFromToiletN);
        }
    }

    /// <summary>
    /// Completes at once: shows the backwards fake Randal and calls back.
    /// </summary>
    public void RunEnableBackwardsRandal(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        EnableFakeRandalBackwards();
        mvCallback();
    }

    public void EnableFakeRandalBackwards()
    {
        mRandalFakeBackwardsNPC.SetStatus(true);
        mRandalFakeBackwardsNPC.SetVisibility(true);
    }

    public void DisableFakeRandalBackwars()
    {
        mRandalFakeBackwardsNPC.SetStatus(false);
        mRandalFakeBackwardsNPC.SetVisibility(false);
    }

    /// <summary>
    /// The callback replaces mvCallback only when it is not null. With exactly one parameter, "0"
    /// serves the first drink with the sound-only dispatcher and ElaineServedFirstDrink, while any
    /// other value uses ElaineEvents and ElaineServedDrink. With none or several parameters,
    /// Elaine_7 stays hidden and mvCallback runs at once.
    /// </summary>
    public void PonerCervezaRandal(MessageInfo.MessageParameters parameters)
    {
        if (parameters.mCallback != null)
        {
            mvCallback = parameters.mCallback;
        }

        IZonesManager.SetZoneVisibility("Elaine_7", false);
        IZonesManager.SetZoneStatus("Elaine_7", false);

        if (parameters.mParameters != null && parameters.mParameters.Length == 1)
        {
            if (parameters.mParameters[0] == "0")
            {
                mElaineDrinks.animationEventDelegate = ElaineEventsOnlySounds;
                mElaineDrinks.animationCompleteDelegate = ElaineServedFirstDrink;
            }
            else
            {
                mElaineDrinks.animationEventDelegate = ElaineEvents;
                mElaineDrinks.animationCompleteDelegate = ElaineServedDrink;
            }

            mElaineDrinks.renderer.enabled = true;
            mElaineDrinks.Play("ElaineSirveBebida");
        }
        else
        {
            mvCallback();
        }
    }

    /// <summary>
    /// Elaine is left turned and the loose beer stays on show until a "randalCogeCerveza" event
    /// hides it. mvCallback is checked because it may never have been set.
    /// </summary>
    public void ElaineServedFirstDrink(tk2dAnimatedSprite sprite, int id)
    {
        mElaineDrinks.renderer.enabled = false;
        IZonesManager.SetZoneVisibility("Elaine_Girada7", true);
        IZonesManager.SetZoneStatus("Elaine_Girada7", true);

        mCervezaSuelta.renderer.enabled = true;

        if (mvCallback != null)
        {
            mvCallback();
        }
    }

    /// <summary>
    /// Does not call mvCallback; on the "N" path, RandalIsInToiletN calls it later.
    /// </summary>
    public void ElaineServedDrink(tk2dAnimatedSprite sprite, int id)
    {
        mElaineDrinks.renderer.enabled = false;

        IZonesManager.SetZoneVisibility("Elaine_7", true);
        IZonesManager.SetZoneStatus("Elaine_7", true);
    }

    /// <summary>
    /// Started by name so that the phrase id reaches the coroutine as its argument; the fade
    /// callback is kept in a field for the end of the coroutine.
    /// </summary>
    void TextFade(int textId, BarChapter7Animations.FadeCallback callback)
    {
        mvFadeCallback = callback;
        StartCoroutine("TextFadeCoroutine", textId);
    }

    /// <summary>
    /// Timeline: the text is set fully transparent, the camera fades out, and after mTextStartTime
    /// the alpha rises at mTextFadeSpeed per second, holds for mTextDuration, then falls. After
    /// that the text is hidden, the code waits mAfterTextTime, and the camera fades back in. With
    /// the defaults each ramp takes about 0.5 s, so the callback comes about 7 s after the start.
    /// </summary>
    IEnumerator TextFadeCoroutine(int textID)
    {
        XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);
        if (ph == null)
        {
            Debug.Log("Phrase not found");
        }

        mText.text = ph.mText;
        Material m = mText.renderer.material;
        Color c = Color.white;
        c.a = 0.0f;
        m.color = c;
        mText.Commit();

        mText.renderer.enabled = true;
        SecondaryCamera.sInstance.FadeOut(mFadeLength);
        yield return new WaitForSeconds(mTextStartTime);

        while (c.a < 1.0f)
        {
            c.a += Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;
        }
        // Clamped because the last step of the ramp can overshoot 1 (or go below 0 on the way
        // down).
        c.a = 1.0f;
        m.color = c;

        yield return new WaitForSeconds(mTextDuration);

        while (c.a > 0.0f)
        {
            c.a -= Time.deltaTime * mTextFadeSpeed;
            m.color = c;
            yield return null;
        }
        c.a = 0.0f;
        m.color = c;

        mText.renderer.enabled = false;
        yield return new WaitForSeconds(mAfterTextTime);

        SecondaryCamera.sInstance.FadeIn(mFadeLength);
        // The callback comes 0.5 s before the fade-in ends, for example 0.1 s after it starts when
        // mFadeLength is 0.6.
        yield return new WaitForSeconds(mFadeLength - 0.5f);

        mvFadeCallback();
    }

    public delegate void FadeCallback();
}
