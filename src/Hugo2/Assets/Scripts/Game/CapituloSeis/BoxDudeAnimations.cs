/*
 * Plays the box-trick cutscenes as chains of tk2d sprite clips. Each public Run method stores the
 * message's callback in mvCallback, hides the idle NPC zone, shows an animated sprite and plays a
 * named clip. Frame events and completion delegates then play sounds, start a second clip on
 * mRandalBoxDudeAnimatedSprite and restore the scene. The two chains that hide the character give
 * it back through the RotateRandal coroutine, and mvDoCallbackAfterExecution tells that coroutine
 * whether it must invoke mvCallback or leave that to the box dude's end callback. Run one sequence
 * at a time, because a new Run call overwrites the stored callback and the sprite delegates.
 */
using UnityEngine;
using System.Collections;

public class BoxDudeAnimations : MonoBehaviour
{
    public tk2dAnimatedSprite               mBoxDudeAnimatedSprite;
    public tk2dAnimatedSprite               mRandalBoxDudeAnimatedSprite;
    public InteractiveZone                  mBoxDudeNPC;
    public InteractiveZone                  mBoxDudeWithoutBoxNPC;
    /// <summary>
    /// Callback from the most recent Run call. It is invoked without a null check, so the message
    /// must carry one. Within a sequence it is invoked once, by the step that ends that sequence.
    /// </summary>
    private MultiplexedAnimation.Callback   mvCallback                  = null;
    /// <summary>
    /// The ball-giving chain sets this to false and the box-receiving chain sets it to true, just
    /// before each starts RotateRandal. RotateRandal reads it after its delay to decide whether to
    /// invoke mvCallback.
    /// </summary>
    private bool                            mvDoCallbackAfterExecution  = false;
    #region EDITOR
    /// <summary>
    /// Clip names set in the editor and passed to Play. The first, third and fifth play on
    /// mBoxDudeAnimatedSprite; the second and fourth play on mRandalBoxDudeAnimatedSprite.
    /// </summary>
    public string                           mBoxDudeGivesBoxAnimationName                   = string.Empty;
    public string                           mRandalReceivesBoxAnimationName                 = string.Empty;
    public string                           mBoxDudePutsBallInsideBoxAnimationName          = string.Empty;
    public string                           mRandalGivesBallAnimationName                   = string.Empty;
    public string                           mBoxDudeDoesTheBoxTrickAnimationName            = string.Empty;
    #endregion EDITOR

    /// <summary>
    /// Starts the trick-preparation chain. The box dude clip's "randalMeterBola" event starts the
    /// ball-giving clip on the second sprite, which then runs alongside it. This clip's end
    /// callback restores the NPC zone and invokes mvCallback. The character is restored separately,
    /// through RotateRandal.
    /// </summary>
    public void RunBoxDudePreparesTrick( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        // The NPC zone is hidden while the clip plays so that the sprite takes its place; the end
        // callback turns the zone back on.
        mBoxDudeNPC.SetStatus( false );
        mBoxDudeNPC.SetVisibility( false );
        mBoxDudeAnimatedSprite.animationEventDelegate                           = new tk2dAnimatedSprite.AnimationEventDelegate( BoxDudePreparesTrickAnimationEventCallback );
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = new tk2dAnimatedSprite.AnimationCompleteDelegate( BoxDudePreparesTrickAnimationEndCallback );
        mBoxDudeAnimatedSprite.renderer.enabled                                 = true;
        mBoxDudeAnimatedSprite.Play( mBoxDudePutsBallInsideBoxAnimationName );
    }

    public void BoxDudePreparesTrickAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // The event text must match exactly. Any other frame event on this clip is ignored.
        if( frame.eventInfo.Equals( "randalMeterBola" ) )
        {
            RandalGivesBallToBoxDude();
        }
    }

    public void BoxDudePreparesTrickAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        // Both delegates are cleared so that later clips on this shared sprite don't re-run this
        // chain's handlers.
        mBoxDudeAnimatedSprite.animationEventDelegate                           = null;
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = null;
        mBoxDudeAnimatedSprite.renderer.enabled                                 = false;

        mBoxDudeNPC.SetStatus( true );
        mBoxDudeNPC.SetVisibility( true );

        // For this chain, mvCallback is invoked here and not in RotateRandal, because the
        // ball-giving step sets mvDoCallbackAfterExecution to false.
        mvCallback.Invoke();
    }

    /// <summary>
    /// Hides the character (puppet switch off, renderer off) so that the combined sprite can show
    /// it. RotateRandal turns both back on.
    /// </summary>
    public void RandalGivesBallToBoxDude()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch( false );
        CharacterController2D.GetCharacter().SetRendererStatus( false );
        mRandalBoxDudeAnimatedSprite.animationEventDelegate                     = new tk2dAnimatedSprite.AnimationEventDelegate( RandalGivesBallToBoxDudeAnimationEventCallback );
        mRandalBoxDudeAnimatedSprite.animationCompleteDelegate                  = new tk2dAnimatedSprite.AnimationCompleteDelegate( RandalGivesBallToBoxDudeAnimationEndCallback );
        mRandalBoxDudeAnimatedSprite.renderer.enabled                           = true;
        mRandalBoxDudeAnimatedSprite.Play( mRandalGivesBallAnimationName );
    }

    public void RandalGivesBallToBoxDudeAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        if( frame.eventInfo.Equals( "meterBola" ) )
        {
            SoundReference.Play( "MeterPelotaCaja" );
        }
    }

    public void RandalGivesBallToBoxDudeAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mRandalBoxDudeAnimatedSprite.animationCompleteDelegate                  = null;
        mRandalBoxDudeAnimatedSprite.renderer.enabled                           = false;
        // Set to false because BoxDudePreparesTrickAnimationEndCallback owns the callback for this
        // chain. Invoking it from RotateRandal as well would fire it twice.
        mvDoCallbackAfterExecution                                              = false;

        // The coroutine is started by name, so renaming RotateRandal breaks this call without a
        // compile error.
        StartCoroutine( "RotateRandal" );
    }

    /// <summary>
    /// A single-clip sequence: frame events supply the sounds, and the end callback restores the
    /// NPC zone and invokes mvCallback.
    /// </summary>
    public void RunBoxDudeThrowsBall( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        mBoxDudeNPC.SetStatus( false );
        mBoxDudeNPC.SetVisibility( false );
        mBoxDudeAnimatedSprite.animationEventDelegate                           = new tk2dAnimatedSprite.AnimationEventDelegate( BoxDudeThrowsBallAnimationEventCallback );
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = new tk2dAnimatedSprite.AnimationCompleteDelegate( BoxDudeThrowsBallAnimationEndCallback );
        mBoxDudeAnimatedSprite.renderer.enabled                                 = true;
        mBoxDudeAnimatedSprite.Play( mBoxDudeDoesTheBoxTrickAnimationName );
    }

    public void BoxDudeThrowsBallAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        // "agitarCaja" starts the shaking sound and "finAgitarCaja" stops it, so the clip should
        // fire them in that order. The other three events each play their own sound.
        if( frame.eventInfo.Equals( "agitarCaja" ) )
        {
            SoundReference.Play( "AgitarCaja" );
        }
        else if( frame.eventInfo.Equals( "finAgitarCaja" ) )
        {
            SoundReference.Stop( "AgitarCaja" );
        }
        else if( frame.eventInfo.Equals( "pelotaSuelo" ) )
        {
            SoundReference.Play( "CaeBolaSuelo" );
        }
        else if( frame.eventInfo.Equals( "patadaPelota" ) )
        {
            SoundReference.Play( "PateoBolaSuelo" );
        }
        else if( frame.eventInfo.Equals( "rebotePelota" ) )
        {
            SoundReference.Play( "ReboteBolaSuelo" );
        }
    }

    public void BoxDudeThrowsBallAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = null;
        mBoxDudeAnimatedSprite.renderer.enabled                                 = false;

        mBoxDudeNPC.SetStatus( true );
        mBoxDudeNPC.SetVisibility( true );

        mvCallback.Invoke();
    }

    /// <summary>
    /// Starts the box-handing chain. The box dude clip's "randalRecibeCaja" event launches the
    /// receiving clip on the second sprite, and that clip's end path, through RotateRandal, invokes
    /// mvCallback. This clip's own end callback only swaps in the box-less NPC zone.
    /// </summary>
    public void RunBoxDudeGivesBoxToRandal( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        mBoxDudeNPC.SetStatus( false );
        mBoxDudeNPC.SetVisibility( false );
        mBoxDudeAnimatedSprite.animationEventDelegate                           = new tk2dAnimatedSprite.AnimationEventDelegate( BoxDudeGivesBoxToRandalAnimationEventCallback );
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = new tk2dAnimatedSprite.AnimationCompleteDelegate( BoxDudeGivesBoxToRandalAnimationEndCallback );
        mBoxDudeAnimatedSprite.renderer.enabled                                 = true;
        mBoxDudeAnimatedSprite.Play( mBoxDudeGivesBoxAnimationName );
    }

    public void BoxDudeGivesBoxToRandalAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
    {
        if( frame.eventInfo.Equals( "randalRecibeCaja" ) )
        {
            RandalReceivesBoxFromBoxDude();
        }
    }

    public void BoxDudeGivesBoxToRandalAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mBoxDudeAnimatedSprite.animationEventDelegate                           = null;
        mBoxDudeAnimatedSprite.animationCompleteDelegate                        = null;
        mBoxDudeAnimatedSprite.renderer.enabled                                 = false;

        // The zone shown here is mBoxDudeWithoutBoxNPC. mBoxDudeNPC, hidden at the start, stays
        // hidden after this sequence.
        mBoxDudeWithoutBoxNPC.SetStatus( true );
        mBoxDudeWithoutBoxNPC.SetVisibility( true );
    }

    public void RandalReceivesBoxFromBoxDude()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch( false );
        CharacterController2D.GetCharacter().SetRendererStatus( false );
        mRandalBoxDudeAnimatedSprite.animationCompleteDelegate                  = new tk2dAnimatedSprite.AnimationCompleteDelegate( RandalReceivesBoxFromBoxDudeAnimationEndCallback );
        mRandalBoxDudeAnimatedSprite.renderer.enabled                           = true;
        mRandalBoxDudeAnimatedSprite.Play( mRandalReceivesBoxAnimationName );
    }

    public void RandalReceivesBoxFromBoxDudeAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mRandalBoxDudeAnimatedSprite.animationCompleteDelegate                  = null;
        mRandalBoxDudeAnimatedSprite.renderer.enabled                           = false;
        // Set to true so that RotateRandal invokes mvCallback, because
        // BoxDudeGivesBoxToRandalAnimationEndCallback does not.
        mvDoCallbackAfterExecution                                              = true;

        StartCoroutine( "RotateRandal" );
    }

    /// <summary>
    /// Shows the character again and turns it to face BACK_LEFT. After 0.1 s it re-enables the
    /// puppet with FastPuppetSwitch(true), then invokes mvCallback only when
    /// mvDoCallbackAfterExecution is true.
    /// </summary>
    private IEnumerator RotateRandal()
    {
        CharacterController2D.GetCharacter().SetRendererStatus( true );
        CharacterController2D.GetCharacter().SetTalkDirection( Controller2D.TalkDirection.BACK_LEFT, false );

        yield return new WaitForSeconds( 0.1f );

        CharacterController2D.GetCharacter().FastPuppetSwitch( true );

        if( mvDoCallbackAfterExecution )
        {
            mvCallback.Invoke();
        }
    }
}
