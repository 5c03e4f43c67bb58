/*
 * Runs two rabbit-paw cutscenes with tk2d clips. RunMortimerCatchesRabbitPaw plays one clip on the
 * paw sprite while the NPC zone is hidden. RunRandalLightsUpMatch plays the match clip, whose
 * frame events start the flare sprite and, on "sustoMortimer", the give-back clip on that same paw
 * sprite. The catch sequence invokes mvCallback from its own end callback. The match sequence
 * leaves that to MortimerGivesBackRabbitPawAnimationEndCallback, so it only completes if the
 * "sustoMortimer" event fires.
 */
using UnityEngine;

public class MortimersRabbitPaw : MonoBehaviour
{
    public tk2dAnimatedSprite               mMortimerRabbitPawAnimatedSprite;
    public tk2dAnimatedSprite               mRandalLightsUpMatchAnimatedSprite;
    public tk2dAnimatedSprite               mRandalLlamaradaAnimatedSprite;
    public InteractiveZone                  mMortimerNPC;
    public InteractiveZone                  mRabbitPaw;
    public InteractiveZone                  mRabbitPawPickable;
    /// <summary>
    /// Callback from the latest Run call. The callback stored by RunRandalLightsUpMatch is invoked
    /// when the give-back clip ends, not when the match clip ends.
    /// </summary>
    private MultiplexedAnimation.Callback   mvCallback = null;
    #region EDITOR
    /// <summary>
    /// The first two clip names play on mMortimerRabbitPawAnimatedSprite.
    /// </summary>
    public string                           mMortimerCatchesPawAnimationName    = string.Empty;
    public string                           mMortimerGivesBackPawAnimationName  = string.Empty;
    public string                           mRandalLightsUpMatchAnimationName   = string.Empty;
    #endregion EDITOR

    public void RunMortimerCatchesRabbitPaw( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        mMortimerNPC.SetStatus( false );
        mMortimerNPC.SetVisibility( false );
        mMortimerRabbitPawAnimatedSprite.animationEventDelegate                 = new tk2dAnimatedSprite.AnimationEventDelegate( MortimerCatchesRabbitPawAnimationEventCallback );
        mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate              = new tk2dAnimatedSprite.AnimationCompleteDelegate( MortimerCatchesRabbitPawAnimationEndCallback );
        mMortimerRabbitPawAnimatedSprite.renderer.enabled                       = true;
        mMortimerRabbitPawAnimatedSprite.Play( mMortimerCatchesPawAnimationName );
    }

    public void MortimerCatchesRabbitPawAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // At the grab frame the pickup zone mRabbitPaw is hidden and the theft sound plays, so the
        // paw vanishes mid-clip rather than at the clip's end.
        if( frame.eventInfo.Equals( "MortimerCogePata" ) )
        {
            mRabbitPaw.SetStatus( false );
            mRabbitPaw.SetVisibility( false );

            SoundReference.Play( "MortimerRobaPataConejo" );
        }
    }

    public void MortimerCatchesRabbitPawAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        // Clearing both delegates matters because MortimerGivesBackRabbitPaw later reuses this
        // sprite with its own handlers.
        mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate              = null;
        mMortimerRabbitPawAnimatedSprite.animationEventDelegate                 = null;
        mMortimerRabbitPawAnimatedSprite.renderer.enabled                       = false;

        mMortimerNPC.SetStatus( true );
        mMortimerNPC.SetVisibility( true );

        mvCallback.Invoke();
    }

    /// <summary>
    /// Disables the character with SetStatus and SetRendererStatus rather than FastPuppetSwitch.
    /// Play is called without a clip name, so the sprite plays its default clip.
    /// </summary>
    public void RunRandalLightsUpMatch( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus( false );
        CharacterController2D.GetCharacter().SetRendererStatus( false );
        mRandalLightsUpMatchAnimatedSprite.animationCompleteDelegate            = new tk2dAnimatedSprite.AnimationCompleteDelegate( RandalLightsUpMatchAnimationEndCallback );
        mRandalLightsUpMatchAnimatedSprite.animationEventDelegate               = new tk2dAnimatedSprite.AnimationEventDelegate( RandalLightsUpMatchAnimationEventCallback );
        mRandalLightsUpMatchAnimatedSprite.renderer.enabled                     = true;
        mRandalLightsUpMatchAnimatedSprite.Play();
    }

    public void RandalLightsUpMatchAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // "sustoMortimer" starts the give-back clip, which runs alongside the rest of the match
        // clip and is the step that later invokes mvCallback.
        if( frame.eventInfo.Equals( "sustoMortimer" ) )
        {
            SoundReference.Play( "SustoRandal" );

            MortimerGivesBackRabbitPaw();
        }
        else if( frame.eventInfo.Equals( "llamarada" ) )
        {
            SoundReference.Play( "LanzarCerilla" );

            // The flare runs on its own sprite at the same time as the match clip. Its handlers
            // add a sound and hide the sprite when its clip ends.
            mRandalLlamaradaAnimatedSprite.animationEventDelegate               = new tk2dAnimatedSprite.AnimationEventDelegate( EventLlamarada );
            mRandalLlamaradaAnimatedSprite.animationCompleteDelegate            = new tk2dAnimatedSprite.AnimationCompleteDelegate( FinishLlamarada );
            mRandalLlamaradaAnimatedSprite.renderer.enabled                     = true;
            mRandalLlamaradaAnimatedSprite.Play();
        }
        else if( frame.eventInfo.Equals( "prendeCerilla" ) )
        {
            SoundReference.Play( "EncenderCerilla" );
        }
    }

    public void EventLlamarada( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // Uses the same "llamarada" event name as the match clip, but this event is fired by the
        // flare sprite's own clip.
        if( frame.eventInfo.Equals( "llamarada" ) )
        {
            SoundReference.Play( "PrenderFuego" );
        }
    }

    public void FinishLlamarada( tk2dAnimatedSprite sprite, int id )
    {
        mRandalLlamaradaAnimatedSprite.renderer.enabled                         = false;
    }

    public void RandalLightsUpMatchAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mRandalLightsUpMatchAnimatedSprite.animationCompleteDelegate            = null;
        mRandalLightsUpMatchAnimatedSprite.animationEventDelegate               = null;
        mRandalLightsUpMatchAnimatedSprite.renderer.enabled                     = false;

        // Restores the character in the reverse order of disabling it. mvCallback is not invoked
        // here.
        CharacterController2D.GetCharacter().SetRendererStatus( true );
        CharacterController2D.GetCharacter().SetStatus( true );
    }

    /// <summary>
    /// Hides the NPC zone again and plays the give-back clip on the paw sprite. It is triggered by
    /// the match clip's event, not by a message.
    /// </summary>
    public void MortimerGivesBackRabbitPaw()
    {
        mMortimerNPC.SetStatus( false );
        mMortimerNPC.SetVisibility( false );
        mMortimerRabbitPawAnimatedSprite.animationEventDelegate                 = new tk2dAnimatedSprite.AnimationEventDelegate( MortimerGivesBackRabbitPawAnimationEventCallback );
        mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate              = new tk2dAnimatedSprite.AnimationCompleteDelegate( MortimerGivesBackRabbitPawAnimationEndCallback );
        mMortimerRabbitPawAnimatedSprite.renderer.enabled                       = true;
        mMortimerRabbitPawAnimatedSprite.Play( mMortimerGivesBackPawAnimationName );
    }

    public void MortimerGivesBackRabbitPawAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        if( frame.eventInfo.Equals( "MortimerSueltaPataConejo" ) )
        {
            // At the drop frame the pickable paw zone appears, before the clip ends.
            mRabbitPawPickable.SetStatus( true );
            mRabbitPawPickable.SetVisibility( true );
        }
        else if( frame.eventInfo.Equals( "susto" ) )
        {
            SoundReference.Play( "MortimerAsustado" );
        }
        else if( frame.eventInfo.Equals( "pataConejoSuelo1" ) )
        {
            SoundReference.Play( "PataConejoSuelo" );
        }
        else if( frame.eventInfo.Equals( "pataConejoSuelo2" ) )
        {
            SoundReference.Play( "PataConejoSuelo" );
        }
    }

    public void MortimerGivesBackRabbitPawAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mMortimerRabbitPawAnimatedSprite.animationEventDelegate                 = null;
        mMortimerRabbitPawAnimatedSprite.animationCompleteDelegate              = null;
        mMortimerRabbitPawAnimatedSprite.renderer.enabled                       = false;

        mMortimerNPC.SetStatus( true );
        mMortimerNPC.SetVisibility( true );

        // Invokes the callback stored by RunRandalLightsUpMatch, which ends that message's
        // sequence.
        mvCallback.Invoke();
    }
}
