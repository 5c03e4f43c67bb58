/*
 * Runs the bunk rescue as a tree of tk2d clips. RunRandalSavesCarl hides the character and plays
 * the main clip. Its "litera" event swaps the bunk zones and calls CarlGetsFree, which starts the
 * bed, feet and Carl clips together, and the Carl clip's "cabezaCarl" event in turn starts the
 * bottle clip. Each secondary clip's end callback hides its sprite and shows the zone that
 * replaces it. mvCallback is tied only to the end of the main clip, independently of the secondary
 * clips.
 */
using UnityEngine;

public class RandalSavesCarl : MonoBehaviour
{
    public tk2dAnimatedSprite               mRandalSetsFreeCarl;
    public tk2dAnimatedSprite               mBedGoesUp;
    public tk2dAnimatedSprite               mCarlFeet;
    public tk2dAnimatedSprite               mCarlsFreesHimself;
    public tk2dAnimatedSprite               mCarlsBottle;
    public InteractiveZone                  mLiteraSuperior;
    public InteractiveZone                  mTrappedCarlFeet;
    public InteractiveZone                  mCarlNPC;
    public InteractiveZone                  mBottle;
    public InteractiveZone                  mPillow1;
    public InteractiveZone                  mPillow2;
    public InteractiveZone                  mLitera;
    public InteractiveZone                  mLiteraMachacada;
    /// <summary>
    /// Callback from the last RunRandalSavesCarl call, invoked from
    /// RandalSavesCarlAnimationEndCallback.
    /// </summary>
    private MultiplexedAnimation.Callback   mvCallback = null;
    #region EDITOR
    /// <summary>
    /// Each clip name plays on the sprite field of the matching name.
    /// </summary>
    public string                           mRandalSetsFreeCarlAnimationName    = string.Empty;
    public string                           mBedGoesUpAnimationName             = string.Empty;
    public string                           mCarlFeetAnimationName              = string.Empty;
    public string                           mCarlsFreesHimselfAnimationName     = string.Empty;
    public string                           mCarlsBottleAnimationName           = string.Empty;
    #endregion EDITOR

    public void RunRandalSavesCarl( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus( false );
        CharacterController2D.GetCharacter().SetRendererStatus( false );
        mRandalSetsFreeCarl.animationEventDelegate                              = new tk2dAnimatedSprite.AnimationEventDelegate( RandalSavesCarlAnimationEventCallback );
        mRandalSetsFreeCarl.animationCompleteDelegate                           = new tk2dAnimatedSprite.AnimationCompleteDelegate( RandalSavesCarlAnimationEndCallback );
        mRandalSetsFreeCarl.renderer.enabled                                    = true;
        mRandalSetsFreeCarl.Play( mRandalSetsFreeCarlAnimationName );
    }

    public void RandalSavesCarlAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // At "litera", mPillow2 and the crushed bunk zone are hidden and the normal bunk zone is
        // shown. This happens mid-clip, just before the freeing clips start.
        if( frame.eventInfo.Equals( "litera" ) )
        {
            mPillow2.SetStatus( false );
            mPillow2.SetVisibility( false );
            mLitera.SetStatus( true );
            mLitera.SetVisibility( true );
            mLiteraMachacada.SetStatus( false );
            mLiteraMachacada.SetVisibility( false );

            CarlGetsFree();
        }
        else if( frame.eventInfo.Equals( "palanca1" ) )
        {
            SoundReference.Play( "PalancaLitera" );
        }
        else if( frame.eventInfo.Equals( "palanca2" ) )
        {
            SoundReference.Play( "PalancaLitera" );
        }
        else if( frame.eventInfo.Equals( "palanca3" ) )
        {
            SoundReference.Play( "PalancaLitera" );
        }
    }

    public void RandalSavesCarlAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mRandalSetsFreeCarl.animationEventDelegate                              = null;
        mRandalSetsFreeCarl.animationCompleteDelegate                           = null;
        mRandalSetsFreeCarl.renderer.enabled                                    = false;

        // mPillow1 appears only when the main clip ends, after mPillow2 was hidden at "litera".
        mPillow1.SetStatus( true );
        mPillow1.SetVisibility( true );

        CharacterController2D.GetCharacter().SetRendererStatus( true );
        CharacterController2D.GetCharacter().SetStatus( true );

        // Nothing here waits for the bed, feet, Carl or bottle clips, and their end callbacks
        // don't depend on this one.
        mvCallback.Invoke();
    }

    /// <summary>
    /// Starts three sprites in one call so that their clips begin together. The trapped-feet zone
    /// is hidden first because mCarlFeet's clip takes its place. Only mCarlsFreesHimself gets an
    /// event delegate; the bed and feet sprites report only their end.
    /// </summary>
    public void CarlGetsFree()
    {
        mTrappedCarlFeet.SetStatus( false );
        mTrappedCarlFeet.SetVisibility( false );
        mBedGoesUp.animationCompleteDelegate                                    = new tk2dAnimatedSprite.AnimationCompleteDelegate( BedGoesUpAnimationEndCallback );
        mCarlFeet.animationCompleteDelegate                                     = new tk2dAnimatedSprite.AnimationCompleteDelegate( CarlFeetAnimationEndCallback );
        mCarlsFreesHimself.animationCompleteDelegate                            = new tk2dAnimatedSprite.AnimationCompleteDelegate( CarlGetsFreeAnimationEndCallback );
        mCarlsFreesHimself.animationEventDelegate                               = new tk2dAnimatedSprite.AnimationEventDelegate( CarlGetsFreeAnimationEventCallback );
        mBedGoesUp.renderer.enabled                                             = true;
        mCarlFeet.renderer.enabled                                              = true;
        mCarlsFreesHimself.renderer.enabled                                               = true;
        mBedGoesUp.Play( mBedGoesUpAnimationName );
        mCarlFeet.Play( mCarlFeetAnimationName );
        mCarlsFreesHimself.Play( mCarlsFreesHimselfAnimationName );
    }

    public void BedGoesUpAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mBedGoesUp.animationCompleteDelegate                                    = null;
        mBedGoesUp.renderer.enabled                                             = false;

        // The unsticking sound plays when the bed clip ends, followed by showing mLiteraSuperior.
        SoundReference.Play( "DesatascarLitera" );

        mLiteraSuperior.SetStatus( true );
        mLiteraSuperior.SetVisibility( true );
    }

    public void CarlFeetAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mCarlFeet.animationCompleteDelegate                                     = null;
        mCarlFeet.renderer.enabled                                              = false;
    }

    public void CarlGetsFreeAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        if( frame.eventInfo.Equals( "cabezaCarl" ) )
        {
            // Swaps "CarlAuxilio" for "AlivioCarl" at this frame, then starts the bottle clip, so
            // the bottle falls while the Carl clip is still running.
            SoundReference.Stop( "CarlAuxilio" );
            SoundReference.Play( "AlivioCarl" );
            CarlsBottleDropsToFloor();
        }
    }

    public void CarlGetsFreeAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mCarlsFreesHimself.animationCompleteDelegate                            = null;
        mCarlsFreesHimself.renderer.enabled                                               = false;

        // The Carl NPC zone replaces the sprite when this clip ends.
        mCarlNPC.SetStatus( true );
        mCarlNPC.SetVisibility( true );
    }

    public void CarlsBottleDropsToFloor()
    {
        mCarlsBottle.animationEventDelegate                                     = new tk2dAnimatedSprite.AnimationEventDelegate(CarlsBottleDropsToFloorAnimationEventCallback);
        mCarlsBottle.animationCompleteDelegate                                  = new tk2dAnimatedSprite.AnimationCompleteDelegate(CarlsBottleDropsToFloorAnimationEndCallback);
        mCarlsBottle.renderer.enabled                                           = true;
        mCarlsBottle.Play( mCarlsBottleAnimationName );
    }

    public void CarlsBottleDropsToFloorAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
    {
        // Two events play the glass sound at two frames of the bottle clip.
        if( frame.eventInfo.Equals( "botella1" ) )
        {
            SoundReference.Play( "BotellaCristalSuelo" );
        }
        else if( frame.eventInfo.Equals( "botella2" ) )
        {
            SoundReference.Play( "BotellaCristalSuelo" );
        }
    }

    public void CarlsBottleDropsToFloorAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
    {
        mCarlsBottle.animationCompleteDelegate                                  = null;
        mCarlsBottle.renderer.enabled                                           = false;

        // The mBottle zone becomes available only after the bottle clip ends.
        mBottle.SetStatus( true );
        mBottle.SetVisibility( true );
    }
}
