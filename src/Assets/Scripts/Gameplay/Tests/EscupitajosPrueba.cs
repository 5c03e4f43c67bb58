/*
 * Runs a timed spitting sequence whose outcome comes from PavingStoneZone.GetCase over
 * mPavingStones, plus separate animated steps that other message handlers start with a
 * MessageParameters callback. RunStartEscupitajosTest sets "EscupitajosTest_6", releases its
 * caller at once, locks input, and after one second picks a branch. Case 0 chains three sprite
 * clips and ends in the win/lose check. Cases 1 to 5 play a two-stage throw and run a per-branch
 * event. Any other case plays the plain spit, then the win/lose check. Each branch pops the input
 * lock and clears the test flag when it ends; completion callbacks wait in fields between
 * animation stages.
 */
using UnityEngine;
using System.Collections;

public class EscupitajosPrueba : MonoBehaviour
{
    /// <summary>
    /// Clip played by RandalEscupeNormal on mRandalEscupeAnimatedSprite.
    /// </summary>
    public string mRandalEscupeNormalAnimationName = string.Empty;
    public string mRandalEscupeVendedorWonderMaticAnimationName = string.Empty;
    public string mIntercambioRevistaAnimationName = string.Empty;
    public string mRevistaImpactoAnimationName = string.Empty;
    public string mRandalEscupeSencillo = string.Empty;
    public string mEscupitajoName = string.Empty;
    /// <summary>
    /// First-stage clip played on mRandalEscupeRevistaAnimatedSprite by both RandalEscupeRevista
    /// and PrepareAnimations, before a second-stage clip on mEscupitajoAnimation.
    /// </summary>
    public string mEscupitajoBase = "Escupitajo00InicioRebotes";
    public int mWinEventID;
    public int mLoseEventID;
    public int mGradasEvent;
    public int mLejosEvent;
    public int mBaldosaEvent;

    public tk2dAnimatedSprite mRandalEscupeAnimatedSprite;
    public tk2dAnimatedSprite mRandalEscupeRevistaAnimatedSprite;
    public tk2dAnimatedSprite mIntercambioRevistaAnimatedSprite;
    public tk2dAnimatedSprite mRevistaImpactoAnimatedSprite;
    public InteractiveZone mZonaEscupitajosA;
    public InteractiveZone mZonaEscupitajosB;
    public InteractiveZone mZonaEscupitajosC;
    public InteractiveZone mReclusoB;
    public InteractiveZone mReclusoC;
    public InteractiveZone mReclusoD;
    public InteractiveZone mVendedorWonderMatic;
    public InteractiveZone mVendedorWonderMaticSinRevista;
    public tk2dSpriteCollectionData mEscupitajoCollection;
    public tk2dAnimatedSprite mEscupitajoAnimation;
    /// <summary>
    /// Second-stage clips indexed by the switch case: index 0 is used by the case 0 chain and
    /// indices 1 to 5 by the matching cases, so case 5 needs at least six entries.
    /// </summary>
    public string[] mAnimations;
    public LayerMask mLayer = 0;
    /// <summary>
    /// Added to mEscupitajoAnimation's position only for case 2 and subtracted again when that
    /// branch ends.
    /// </summary>
    public Vector3 mWokAnimOffset = Vector3.zero;
    /// <summary>
    /// GameData flag read by RecibeRevistaFrases to choose between its two phrases.
    /// </summary>
    public string mContrasenyaHermanas = "712_ContrasenyaHermanas_6";
    public PavingStoneZone[] mPavingStones;

    /// <summary>
    /// Records exactly what was added for case 2, so EscupeLejosEnd removes the same amount even if
    /// mWokAnimOffset changes meanwhile; e.g. an offset of (1,0,0) moves (5,2,0) to (6,2,0) and
    /// back to (5,2,0). Zero while no offset is applied.
    /// </summary>
    private Vector3 mvAppliedOffset = Vector3.zero;
    /// <summary>
    /// Clip that PrepareAnimationsCallback plays once the first stage completes.
    /// </summary>
    protected string mPendingAnimation = string.Empty;

    /// <summary>
    /// When true, RandalEscupeNormal's end handler invokes mvCallback.
    /// </summary>
    private bool mvDoCallbackAfterExecution;
    /// <summary>
    /// When true, the plain spit switches the character's puppet mode off before the clip and back
    /// on after it.
    /// </summary>
    private bool mvExecutedBetweenEvent;

    /// <summary>
    /// Completion for the current sequence; overwritten by each Run* entry point and the default
    /// switch branch, and read by the end handlers, WinEventCallback, LoseEventCallback and
    /// RecibeRevistaEnd.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;
    /// <summary>
    /// Holds the start caller's callback only until EscupitajoUpdate invokes and clears it.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback0;
    /// <summary>
    /// Separate slot for RunRandalCatchesMagazine, so that sequence does not replace mvCallback.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback2;
    /// <summary>
    /// Completion handler handed to mEscupitajoAnimation in PrepareAnimationsCallback and cleared
    /// right after.
    /// </summary>
    protected tk2dAnimatedSprite.AnimationCompleteDelegate mPendingDelegate;

    /// <summary>
    /// Sets "EscupitajosTest_6", which the branch end handlers, RunEndEscupitajosTest and
    /// RunDisableEscupitajosTest clear, then defers the work to a coroutine.
    /// </summary>
    public void RunStartEscupitajosTest(MessageInfo.MessageParameters parameters)
    {
        mvCallback0 = parameters.mCallback;
        GameData.SetVariable("EscupitajosTest_6");    
        StartCoroutine("EscupitajoUpdate");
    }

    private IEnumerator EscupitajoUpdate()
    {        

        // The caller is released before the sequence runs, so the calling chain continues while
        // the spit plays.
        mvCallback0();
        mvCallback0 = null;

        // Pushed here and popped by whichever branch ends the sequence, keeping one pop per push.
        InputManager.Push(InputManager.LOCK_ACTION);
        yield return new WaitForSeconds(1);

        // Both flags are set so the default branch's plain spit toggles puppet mode and then calls
        // EscupitajoEndCallback through mvCallback.
        mvDoCallbackAfterExecution = true;
        mvExecutedBetweenEvent = true;

        RandalEscupeSwitch();
    }

    /// <summary>
    /// Maps the case from mPavingStones to a branch; every branch's completion clears the test flag
    /// and pops the input lock.
    /// </summary>
    public void RandalEscupeSwitch()
    {
        int _case;

        _case = PavingStoneZone.GetCase(mPavingStones);
        
        switch (_case)
        {
            // EscupitajoEndCallback closes the chain; RunRandalEscupeRevista also sets the flag
            // that makes the end step choose the win event.
            case 0:
                RunRandalEscupeRevista(new MessageInfo.MessageParameters(null, new MultiplexedAnimation.Callback(EscupitajoEndCallback)));
                break;
            // Cases 1 and 3 share a branch, as do 4 and 5; only the clip index differs.
            case 1:                
                RandalEscupeGradas(mAnimations[_case]);
                break;
            case 2:
                // Shifts the second-stage sprite before its clip plays; EscupeLejosEnd undoes this
                // using mvAppliedOffset.
                mEscupitajoAnimation.transform.position += mWokAnimOffset;
                mvAppliedOffset = mWokAnimOffset;
                RandalEscupeLejos(mAnimations[_case]);
                break;
            case 3:                
                RandalEscupeGradas(mAnimations[_case]);
                break;
            case 4:                
                RandalEscupeBaldosa(mAnimations[_case]);
                break;
            case 5:                
                RandalEscupeBaldosa(mAnimations[_case]);
                break;
            default:
                // Unmatched cases end in RunEndEscupitajosTest through RandalEscupeNormal's end
                // handler, using the flags set in EscupitajoUpdate.
                mvCallback = new MultiplexedAnimation.Callback(EscupitajoEndCallback);
                RandalEscupeNormal();
                break;
        }
    }

    /// <summary>
    /// Sets the cursor text to the hover phrase of the zone under the mouse; leaves it unchanged
    /// when there is none.
    /// </summary>
    public void UpdateText()
    {
        InteractiveZone _zone;
        _zone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();
        
        if( _zone == null)
            return;

        Cursor.SetText(_zone.GetHoverPhrase());

    }

    /// <summary>
    /// Compares by mID rather than by reference, so any zone sharing mVendedorWonderMatic's ID
    /// counts.
    /// </summary>
    public bool IsClickOverWonderMatic()
    {
        InteractiveZone _zone;
        _zone = IZonesManager.GetIZonesManager().IsZoneUnderMouse();

        if (_zone == null)
            return false;

        if( _zone.mID == mVendedorWonderMatic.mID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adapts the parameterless animation callback to RunEndEscupitajosTest with a null completion.
    /// </summary>
    public void EscupitajoEndCallback()
    {
        RunEndEscupitajosTest(new MessageInfo.MessageParameters(null, null));
    }
    public void RunEndEscupitajosTest(MessageInfo.MessageParameters parameters)
    {        
        // Null when reached through EscupitajoEndCallback; the win and lose callbacks then finish
        // without calling anything.
        mvCallback = parameters.mCallback;
        // Matches the push in EscupitajoUpdate.
        InputManager.Pop();

        Cursor.GetCursor().RestoreTexture();
        GameData.UnsetVariable("EscupitajosTest_6");

        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        
        //Comprobar si ha ganado
        if (GameData.IsSetVariable("EscupitajoVendedorWonderMatic_6"))
        {
            // The flag checked above is set by RunRandalEscupeRevista, so case 0 leads here; other
            // paths reach the lose event unless the flag was set earlier.
            Persistence.GetEvent(mWinEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(WinEventCallback));
        }
        else
        {
            Persistence.GetEvent(mLoseEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(LoseEventCallback));
        }
        
    }

    public void WinEventCallback(bool canceled)
    {
        GameData.SetVariable("EscupitajosTestGanado_6");

        if (mvCallback == null)
            return;
        mvCallback();
    }

    /// <summary>
    /// On the first loss this runs twice: the first call sets "FirstLose" and runs event 7011251
    /// with this method as its completion. The second call sees the flag and reaches mvCallback, so
    /// later losses skip the extra event.
    /// </summary>
    public void LoseEventCallback(bool canceled)
    {

        if (!GameData.IsSetVariable("FirstLose"))
        {
            GameData.SetVariable("FirstLose");
            Persistence.GetEvent(7011251).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(LoseEventCallback));
            return;
        }  

        if (mvCallback == null)
            return;
        mvCallback();
    }

    /// <summary>
    /// Clears the test flag if present and calls back at once.
    /// </summary>
    public void RunDisableEscupitajosTest(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("EscupitajosTest_6"))
        {
            GameData.UnsetVariable("EscupitajosTest_6");
        }
        parameters.mCallback();
    }    

    /// <summary>
    /// Plays the plain spit after a one-second coroutine delay, toggling puppet mode around it and
    /// calling parameters.mCallback at the end.
    /// </summary>
    public void RunRandalEscupeNormal(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mvDoCallbackAfterExecution = true;
        mvExecutedBetweenEvent = true;

        StartCoroutine("EscupitajoNormalUpdate");
    }

    private IEnumerator EscupitajoNormalUpdate()
    {
        yield return new WaitForSeconds(1);
        RandalEscupeNormal();
    }

    /// <summary>
    /// Same as RunRandalEscupeNormal, but starts at once and leaves puppet mode untouched.
    /// </summary>
    public void RunRandalEscupeNormalNotEvent(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        mvDoCallbackAfterExecution = true;
        mvExecutedBetweenEvent = false;

        RandalEscupeNormal();
    }

    /// <summary>
    /// Hides and disables the character while mRandalEscupeAnimatedSprite stands in for it; the end
    /// handler reverses this.
    /// </summary>
    public void RandalEscupeNormal()
    {        

        if (mvExecutedBetweenEvent)
        {
            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        }
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        mRandalEscupeAnimatedSprite.renderer.enabled = true;
        mRandalEscupeAnimatedSprite.animationEventDelegate = RandalEscupeNormalAnimationEventCallback;
        mRandalEscupeAnimatedSprite.animationCompleteDelegate = RandalEscupeNormalAnimationEndCallback;        
        mRandalEscupeAnimatedSprite.Play(mRandalEscupeNormalAnimationName);       
    }
    /// <summary>
    /// Frame events only trigger sounds; other event names are ignored.
    /// </summary>
    public void RandalEscupeNormalAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
        {
            SoundReference.Play("Escupitajo");
        }
        else if (frame.eventInfo.Equals("escupitajoSuelo"))
        {
            SoundReference.Play("EscupitajoSuelo");
        }
    }
    /// <summary>
    /// Undoes RandalEscupeNormal and, if mvDoCallbackAfterExecution is set, invokes mvCallback; the
    /// complete delegate is detached before control leaves.
    /// </summary>
    void RandalEscupeNormalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {

        // ocultar animacion randalEscupe
        mRandalEscupeAnimatedSprite.renderer.enabled = false;
        mRandalEscupeAnimatedSprite.animationCompleteDelegate = null;

        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);

        if (mvExecutedBetweenEvent)
        {
            CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        }

        if (mvDoCallbackAfterExecution)
        {
            mvCallback();
        }

    }

    /// <summary>
    /// Sets "EscupitajoVendedorWonderMatic_6" before the chain, so RunEndEscupitajosTest later
    /// takes the win branch.
    /// </summary>
    public void RunRandalEscupeRevista(MessageInfo.MessageParameters parameters)
    {        
        mvCallback = parameters.mCallback;
        GameData.SetVariable("EscupitajoVendedorWonderMatic_6");
        RandalEscupeRevista();
    }

    /// <summary>
    /// First of three chained clips: this base clip, then mAnimations[0] on mEscupitajoAnimation,
    /// then the impact clip in VendedorWondermaticScared, which calls mvCallback.
    /// </summary>
    public void RandalEscupeRevista()
    {
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalEscupeRevistaAnimatedSprite.renderer.enabled = true;                
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = RandalBaseEvent;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = RandalBaseEnd;
        mRandalEscupeRevistaAnimatedSprite.Play(mEscupitajoBase);
    }

    void RandalBaseEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
        {
            // sonido escupitajo
            SoundReference.Play("Escupitajo");
        }
        else if (frame.eventInfo.Equals("ImpactoRevista"))
        {
            SoundReference.Stop("EscupitajoRevista");
        }
    }
    /// <summary>
    /// Restores the character after the first stage and starts the second stage on
    /// mEscupitajoAnimation.
    /// </summary>
    void RandalBaseEnd(tk2dAnimatedSprite sprite, int id)
    {
        RandalEscupeRevistaAnimationEndCallback(sprite, id);

        // sonido ReboteEscupitajoSarten
        SoundReference.Play("ReboteEscupitajoSarten");
        mEscupitajoAnimation.renderer.enabled = true;        
        mEscupitajoAnimation.animationCompleteDelegate = RandalEscupeRevistaAnimationCallback;        
        mEscupitajoAnimation.Play(mAnimations[0]);
    }

    /// <summary>
    /// Hides the second-stage sprite and starts the third stage.
    /// </summary>
    private void RandalEscupeRevistaAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {
        mEscupitajoAnimation.renderer.enabled = false;
        VendedorWondermaticScared();
    }

    /// <summary>
    /// Also called by RandalBaseEnd, so both first-stage handlers are detached before the next
    /// stage begins.
    /// </summary>
    private void RandalEscupeRevistaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalEscupeRevistaAnimatedSprite.renderer.enabled = false;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = null;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = null;

        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);

    }
    /// <summary>
    /// Cases 1 and 3: a two-stage throw ending in EscupeGradasEnd.
    /// </summary>
    void RandalEscupeGradas(string animationName)
    {
        PrepareAnimations(EscupeGradasEnd, mRandalEscupeSencillo, animationName);
    }

    /// <summary>
    /// Same shutdown as the other two-stage ends: restore sprites and character, pop the lock from
    /// EscupitajoUpdate, restore the cursor, clear the test flag. It then runs mGradasEvent with no
    /// completion, so no win or lose event follows.
    /// </summary>
    void EscupeGradasEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();

        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();
        GameData.UnsetVariable("EscupitajosTest_6");

        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        
        Persistence.GetEvent(mGradasEvent).ExecuteActions(IEvent.EventMode.NORMAL);
    }

    /// <summary>
    /// Case 2: a two-stage throw ending in EscupeLejosEnd.
    /// </summary>
    void RandalEscupeLejos(string animationName)
    {
        PrepareAnimations(EscupeLejosEnd, mRandalEscupeSencillo, animationName);
    }

    void EscupeLejosEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();

        InputManager.Pop();
        Cursor.GetCursor().RestoreTexture();
        GameData.UnsetVariable("EscupitajosTest_6");

        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);

        // Undoes the shift from RandalEscupeSwitch case 2 and zeroes the record, so a repeated
        // call subtracts nothing.
        mEscupitajoAnimation.transform.position -= mvAppliedOffset;
        mvAppliedOffset = Vector3.zero;
        Persistence.GetEvent(mLejosEvent).ExecuteActions(IEvent.EventMode.NORMAL);
    }

    /// <summary>
    /// Cases 4 and 5: a two-stage throw ending in EscupeBaldosaEnd.
    /// </summary>
    void RandalEscupeBaldosa(string animationName)
    {
        PrepareAnimations(EscupeBaldosaEnd, mRandalEscupeSencillo, animationName);
    }

    void EscupeBaldosaEnd(tk2dAnimatedSprite sprite, int id)
    {
        RestoreState();

        InputManager.Pop();

        Cursor.GetCursor().RestoreTexture();
        GameData.UnsetVariable("EscupitajosTest_6");

        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        Persistence.GetEvent(mBaldosaEvent).ExecuteActions(IEvent.EventMode.NORMAL);
    }

    

    /// <summary>
    /// Stage one of the two-stage throws: hides the character, plays mEscupitajoBase, and stores
    /// pendingAnim and completeD for PrepareAnimationsCallback.
    /// </summary>
    protected void PrepareAnimations(tk2dAnimatedSprite.AnimationCompleteDelegate completeD, string randalAnim, string pendingAnim)
    {
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        mRandalEscupeRevistaAnimatedSprite.renderer.enabled = true;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = PrepareAnimationsEvent;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = PrepareAnimationsCallback;
        mRandalEscupeRevistaAnimatedSprite.Play(mEscupitajoBase);
        // Read when the base clip completes; a second call before then replaces both values.
        mPendingAnimation = pendingAnim;
        mPendingDelegate = completeD;
    }

    void PrepareAnimationsEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("escupir"))
            SoundReference.Play("Escupitajo");
        else if (frame.eventInfo.Equals("escupitajoSuelo"))
            SoundReference.Play("EscupitajoSuelo");
    }

    /// <summary>
    /// Stage two: shows the character's renderer again, though its status stays off until
    /// RestoreState. Then plays the pending clip with the caller's completion handler.
    /// </summary>
    void PrepareAnimationsCallback(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mRandalEscupeRevistaAnimatedSprite.renderer.enabled = false;

        mEscupitajoAnimation.renderer.enabled = true;
        mEscupitajoAnimation.animationEventDelegate = PendingEvent;
        mEscupitajoAnimation.animationCompleteDelegate = mPendingDelegate;

        SoundReference.Play("ReboteEscupitajoSarten");
        mEscupitajoAnimation.Play(mPendingAnimation);

        // Cleared once attached to the sprite, so the next PrepareAnimations must supply a new
        // handler.
        mPendingDelegate = null;
    }

    /// <summary>
    /// Bounce and impact sounds for the second-stage clip.
    /// </summary>
    void PendingEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("choque1"))
            SoundReference.Play("ReboteEscupitajoSarten");
        else if (frame.eventInfo.Equals("choque2"))
            SoundReference.Play("ReboteEscupitajoSarten");
        else if (frame.eventInfo.Equals("choqueSuelo"))
            SoundReference.Play("EscupitajoSuelo");
        else if (frame.eventInfo.Equals("choqueRevista"))
            SoundReference.Play("EscupitajoRevista");
    }

    /// <summary>
    /// Hides both throw sprites, detaches the first-stage handlers, and gives control and
    /// visibility back to the character.
    /// </summary>
    protected void RestoreState()
    {

        mRandalEscupeRevistaAnimatedSprite.renderer.enabled = false;
        mRandalEscupeRevistaAnimatedSprite.animationCompleteDelegate = null;
        mRandalEscupeRevistaAnimatedSprite.animationEventDelegate = null;

        mEscupitajoAnimation.renderer.enabled = false;

        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
    }

    /// <summary>
    /// Swaps the vendor zone for the impact clip; its end handler restores the zone and calls
    /// mvCallback, closing the case 0 chain.
    /// </summary>
    public void VendedorWondermaticScared()
    {
        mVendedorWonderMatic.SetVisibility(false);
        mVendedorWonderMatic.SetStatus(false);
        mRevistaImpactoAnimatedSprite.renderer.enabled = true;
        mRevistaImpactoAnimatedSprite.animationEventDelegate = VendedorWondermaticScaredAnimationEventCallback;
        mRevistaImpactoAnimatedSprite.animationCompleteDelegate = VendedorWondermaticScaredAnimationEndCallback;
        mRevistaImpactoAnimatedSprite.Play(mRevistaImpactoAnimationName);
    }
    private void VendedorWondermaticScaredAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("susto"))
        {

            SoundReference.Play("SustoWonderMatic");
        }
    }

    private void VendedorWondermaticScaredAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRevistaImpactoAnimatedSprite.renderer.enabled = false;
        mRevistaImpactoAnimatedSprite.animationCompleteDelegate = null;

        mVendedorWonderMatic.SetVisibility(true);
        mVendedorWonderMatic.SetStatus(true);

        // For case 0 this is EscupitajoEndCallback, leading into RunEndEscupitajosTest.
        mvCallback();
    }

    /// <summary>
    /// Plays the exchange clip with the vendor zone hidden; frame events hide three zones and the
    /// character. The end handler restores them, shows mVendedorWonderMaticSinRevista, and turns
    /// the character through RotateRandal.
    /// </summary>
    public void RunRandalCatchesMagazine(MessageInfo.MessageParameters parameters)
    {
        mvCallback2 = parameters.mCallback;

        mVendedorWonderMatic.SetVisibility(false);
        mVendedorWonderMatic.SetStatus(false);
        mIntercambioRevistaAnimatedSprite.renderer.enabled = true;
        mIntercambioRevistaAnimatedSprite.animationCompleteDelegate = RunRandalCatchesMagazineAnimationEndCallback;
        mIntercambioRevistaAnimatedSprite.animationEventDelegate = RunRandalCatchesMagazineAnimationEventCallback;
        mIntercambioRevistaAnimatedSprite.Play(mIntercambioRevistaAnimationName);
    }
    /// <summary>
    /// Hiding is driven by named frame events, so its timing lives in the clip data.
    /// </summary>
    private void RunRandalCatchesMagazineAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("DesactivarReclusoD"))
        {
            mReclusoD.SetStatus(false);
            mReclusoD.SetVisibility(false);
        }
        else if (frame.eventInfo.Equals("DesactivarReclusoC"))
        {
            mReclusoC.SetStatus(false);
            mReclusoC.SetVisibility(false);
        }
        else if (frame.eventInfo.Equals("DesactivarReclusoB"))
        {
            mReclusoB.SetStatus(false);
            mReclusoB.SetVisibility(false);
        }
        else if (frame.eventInfo.Equals("DesactivarRandal"))
        {
            // Hidden here; RotateRandal later shows the character and switches puppet mode back
            // on.
            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().SetRendererStatus(false);
        }
        else if (frame.eventInfo.Equals("coger1"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger2"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger3"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("coger4"))
        {
            SoundReference.Play("PasarseRevista");
        }
        else if (frame.eventInfo.Equals("cogerRandal"))
        {
            SoundReference.Play("Coger");
        }
    }

    /// <summary>
    /// Shows the character facing front-right and waits 0.1 seconds before restoring puppet mode,
    /// then calls mvCallback2.
    /// </summary>
    IEnumerator RotateRandal()
    {

        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
        yield return new WaitForSeconds(0.1f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        mvCallback2();
    }

    private void RunRandalCatchesMagazineAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mIntercambioRevistaAnimatedSprite.renderer.enabled = false;
        mIntercambioRevistaAnimatedSprite.animationCompleteDelegate = null;

        // Keeps the original vendor zone hidden and shows the variant in its place.
        mVendedorWonderMatic.SetVisibility(false);
        mVendedorWonderMatic.SetStatus(false);

        mVendedorWonderMaticSinRevista.SetVisibility(true);
        mVendedorWonderMaticSinRevista.SetStatus(true);

        mReclusoD.SetStatus(true);
        mReclusoD.SetVisibility(true);
        mReclusoC.SetStatus(true);
        mReclusoC.SetVisibility(true);
        mReclusoB.SetStatus(true);
        mReclusoB.SetVisibility(true);

        StartCoroutine("RotateRandal");

    }

    /// <summary>
    /// Switches puppet mode on and shows one of two phrases depending on mContrasenyaHermanas;
    /// RecibeRevistaEnd receives the phrase completion and calls mvCallback.
    /// </summary>
    public void RecibeRevistaFrases(MessageInfo.MessageParameters parameters)
    {
        AudioSource _audioSource = null;
        mvCallback = parameters.mCallback;

        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);

        if (!GameData.IsSetVariable(mContrasenyaHermanas))
        { 
            DialogAction.ShowPhrase(64410940L, true, true, ref _audioSource, RecibeRevistaEnd, true, true, true, false, 0.1f, true);
        }
        else
        { 
            DialogAction.ShowPhrase(64410941L, true, true, ref _audioSource, RecibeRevistaEnd, true, true, true, false, 0.1f, true); 
        }
    }

    /// <summary>
    /// Completion passed to DialogAction.ShowPhrase.
    /// </summary>
    public void RecibeRevistaEnd()
    {
        mvCallback();
    }
}
