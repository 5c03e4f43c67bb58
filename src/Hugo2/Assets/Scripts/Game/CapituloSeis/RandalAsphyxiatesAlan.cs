/*
 * Plays one combined sprite in place of both the character and Alan's NPC zone.
 * RunRandalAsphyxiatesAlan hides both and plays the clip, and frame events drive the sounds. The
 * end callback shows mAlanAsphyxiatedNPC and starts RotateRandal, which gives the character back
 * and invokes the stored callback.
 */
using UnityEngine;
using System.Collections;

public class RandalAsphyxiatesAlan : MonoBehaviour
{
    public tk2dAnimatedSprite               mRandalAsphyxiatesAlanAnimatedSprite;
    public InteractiveZone                  mAlanNPC;
    public InteractiveZone                  mAlanAsphyxiatedNPC;
    private MultiplexedAnimation.Callback   mvCallback = null;
    #region EDITOR
    public string                           mRandalAsphyxiatesAlanAnimationName = string.Empty;
    #endregion EDITOR

    public void RunRandalAsphyxiatesAlan( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch( false );
        CharacterController2D.GetCharacter().SetRendererStatus( false );
        // The standing zone is hidden here and is not shown again; the end callback shows
        // mAlanAsphyxiatedNPC in its place.
        mAlanNPC.SetStatus( false );
        mAlanNPC.SetVisibility( false );
        mRandalAsphyxiatesAlanAnimatedSprite.animationEventDelegate             = new tk2dAnimatedSprite.AnimationEventDelegate( RandalAsphyxiatesAlanAnimationEventCallback );
        mRandalAsphyxiatesAlanAnimatedSprite.animationCompleteDelegate          = new tk2dAnimatedSprite.AnimationCompleteDelegate( RandalAsphyxiatesAlanAnimationEndCallback );
        mRandalAsphyxiatesAlanAnimatedSprite.renderer.enabled                   = true;
        mRandalAsphyxiatesAlanAnimatedSprite.Play( mRandalAsphyxiatesAlanAnimationName );
    }

    public void RandalAsphyxiatesAlanAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // "AsfixiaAlan" starts here and is stopped at "dejaAsfixiarse"; "RandalEsfuerzo" is
        // stopped at "RandalEsfuerzoFin". The clip needs each stop event to come after its start
        // event.
        if( frame.eventInfo.Equals( "mierdaEnCara" ) )
        {
            SoundReference.Play( "RestregarMierdaAlan" );
            SoundReference.Play( "AsfixiaAlan" );
        }
        else if( frame.eventInfo.Equals( "golpe1" ) )
        {
            SoundReference.Play( "GolpeAlan" );
        }
        else if( frame.eventInfo.Equals( "golpe2" ) )
        {
            SoundReference.Play( "GolpeAlan" );
        }
        else if( frame.eventInfo.Equals( "golpe3" ) )
        {
            SoundReference.Play( "GolpeAlan" );
        }
        else if( frame.eventInfo.Equals( "dejaAsfixiarse" ) )
        {
            SoundReference.Stop( "AsfixiaAlan" );
        }
        else if( frame.eventInfo.Equals( "RandalEsfuerzo" ) )
        {
            SoundReference.Play( "RandalEsfuerzo" );
        }
        else if( frame.eventInfo.Equals( "RandalEsfuerzoFin" ) )
        {
            SoundReference.Stop( "RandalEsfuerzo" );
        }
        else if( frame.eventInfo.Equals( "mierdaEnSuelo" ) )
        {
            SoundReference.Play( "MierdaEnSuelo" );
        }
    }

    public void RandalAsphyxiatesAlanAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mRandalAsphyxiatesAlanAnimatedSprite.renderer.enabled                   = false;
        mRandalAsphyxiatesAlanAnimatedSprite.animationCompleteDelegate          = null;

        mAlanAsphyxiatedNPC.SetVisibility( true );
        mAlanAsphyxiatedNPC.SetStatus( true );

        // The coroutine is started by name, so RotateRandal must keep this exact name.
        StartCoroutine( "RotateRandal" );
    }

    /// <summary>
    /// Shows the character facing BACK_RIGHT, waits 0.1 s, re-enables the puppet and then always
    /// invokes mvCallback. The caller therefore resumes about 0.1 s after the clip ends.
    /// </summary>
    private IEnumerator RotateRandal()
    {
        CharacterController2D.GetCharacter().SetRendererStatus( true );
        CharacterController2D.GetCharacter().SetTalkDirection( Controller2D.TalkDirection.BACK_RIGHT, false );

        yield return new WaitForSeconds( 0.1f );

        CharacterController2D.GetCharacter().FastPuppetSwitch( true );

        mvCallback.Invoke();
    }
}
