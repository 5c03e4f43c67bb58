/*
 * Runs a two-clip cutscene on one sprite when a message arrives. The first clip plays with the
 * player renderer off and mMurayNPC disabled and hidden. When it ends, CinematicsTheater runs the
 * "Botellazo" script, and its completion starts the second clip on the same sprite. Frame events
 * in both clips play sounds by name. When the second clip ends, the sprite is hidden, the hatless
 * and hat-on-floor zones are enabled and shown, the player is restored, and the stored message
 * callback runs.
 */
using UnityEngine;

public class RandalSmahesBottleOnMurray : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalSmashesBottleOnMurrayAnimatedSprite = null;
	public string mRandalSmashesBottleOnMurrayAnimationName = System.String.Empty;
	public string mRandalSmashesBottleOnMurraySecondPhaseAnimationName = System.String.Empty;
	public InteractiveZone mMurayNPC = null;
	public InteractiveZone mMurrayWithoutHatNPC = null;
	public InteractiveZone mMurrayHatOnFloor = null;

	/// <summary>
	/// Set at the start of RunRandalSmashesBottleOnMurray and called only after the second clip
	/// finishes.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback;

	public void RunRandalSmashesBottleOnMurray( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch( false );
		CharacterController2D.GetCharacter().SetRendererStatus( false );
		mMurayNPC.SetStatus( false );
		mMurayNPC.SetVisibility( false ); 

		mRandalSmashesBottleOnMurrayAnimatedSprite.animationEventDelegate = RandalSmashesBottleOnMurrayAnimationEventCallback;
		mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = RandalSmashesBottleOnMurrayAnimationEndCallback;

		mRandalSmashesBottleOnMurrayAnimatedSprite.renderer.enabled = true;
		mRandalSmashesBottleOnMurrayAnimatedSprite.Play( mRandalSmashesBottleOnMurrayAnimationName );
	}

	public void RandalSmashesBottleOnMurrayAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if ( frame.eventInfo.Equals( "botellazo" ) )
			SoundReference.Play( "RandaBotellazo" );
		else if ( frame.eventInfo.Equals( "gemido" ) )
			SoundReference.Play( "GemidoRandal" );
	}

	public void RandalSmashesBottleOnMurrayAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		// Only the completion delegate is cleared here, so this handler can't fire twice; the
		// event delegate stays until SmashBottleSecondPhase replaces it.
		mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = null;
		CinematicsTheater.RunScript( "Botellazo", SmashBootleCloseUp );		
	}

	/// <summary>
	/// Passed to CinematicsTheater.RunScript as its completion callback, and only forwards to the
	/// second phase.
	/// </summary>
	public void SmashBootleCloseUp()
	{
		SmashBottleSecondPhase();
	}

	public void SmashBottleSecondPhase()
	{
		mRandalSmashesBottleOnMurrayAnimatedSprite.animationEventDelegate = SmashBottleSecondPhaseAnimationEventCallback;
		mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = SmashBottleSecondPhaseAnimationEndCallback;
		mRandalSmashesBottleOnMurrayAnimatedSprite.renderer.enabled = true;
		mRandalSmashesBottleOnMurrayAnimatedSprite.Play( mRandalSmashesBottleOnMurraySecondPhaseAnimationName );
	}
	
	public void SmashBottleSecondPhaseAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if ( frame.eventInfo.Equals( "gorraSuelo" ) )
			SoundReference.Play( "GorraSuelo" );
	}

	public void SmashBottleSecondPhaseAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalSmashesBottleOnMurrayAnimatedSprite.animationCompleteDelegate = null;
		mRandalSmashesBottleOnMurrayAnimatedSprite.renderer.enabled = false;
		mMurrayWithoutHatNPC.SetStatus( true );
		mMurrayWithoutHatNPC.SetVisibility( true );
		mMurrayHatOnFloor.SetStatus( true );
		mMurrayHatOnFloor.SetVisibility( true );
		CharacterController2D.GetCharacter().SetRendererStatus( true );
		CharacterController2D.GetCharacter().FastPuppetSwitch( true );
		mvCallback();		
	}
}
