/*
 * Plays a chained cutscene when a message arrives. A "MurrayAgacharse" frame event in
 * mRandalMagazine's clip swaps the NPC zones, plays mMurrayMagazine's crouch clip, and takes the
 * camera into a cinematic zoom and pan. When the crouch ends, the loop clip starts, mThief
 * escapes, and the dialog phrases in the configured ID range are shown one after another. After
 * the last phrase, the camera eases back and the stow and stand-up clips play. The stand-up
 * completion restores the zones and calls the stored callback.
 */
using UnityEngine;

public class RandalRevistaMurray : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalMagazine = null;
	public tk2dAnimatedSprite mMurrayMagazine = null;

	public int mRandalDistraeMurrayEventID = 0;
	public string mDistraerMurrayAgacharseAnimationName = System.String.Empty;
	public string mDistraerMurrayBucleAnimationName = System.String.Empty;
	public string mDistraerMurrayGuardarRevistaAnimationName = System.String.Empty;
	public string mDistraerMurrayLevantarseAnimationName = System.String.Empty;
	public string mDistraerMurraySacarRevistaAnimationName = System.String.Empty;
	/// <summary>
	/// The start and end IDs bound an inclusive range, so these defaults show five phrases, one ID
	/// at a time.
	/// </summary>
	public int mStartConversationID = 6407454;
	public int mEndConversationID = 6407458;
	public Vector3 mCameraDestination = new Vector3( 98.48f, 13.61f, -10f );
	public float mZoomTarget = 213.2133f;
	public InteractiveZone mRandalRevistaNPC = null;
	public InteractiveZone mMurrayNPC = null;
	public InteractiveZone mMurrayRevistaNPC = null;
	public ThiefEscaping mThief = null;

	// Internal vars
	int mvCurrentConversationID = 0;
	MultiplexedAnimation.Callback mvCallback = null;
	/// <summary>
	/// Filled in before the camera switches to cinematic mode and read back in AdvanceConversation
	/// to ease the camera home.
	/// </summary>
	Vector3 mOriginalPosition; 
	float mOriginalZoom = 0.0f;

	public void RunRandalShowsMagazineToMurray( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		DistraerMurraySacarRevistaAnimationExecute();
	}

	public void DistraerMurraySacarRevistaAnimationExecute() 
	{
		CharacterController2D.GetCharacter().SetVisiblity( false );
		mRandalMagazine.animationEventDelegate = DistraerMurraySacarRevistaAnimationEventCallback;
		mRandalMagazine.animationCompleteDelegate = DistraerMurraySacarRevistaAnimationEndCallback;
		mRandalMagazine.renderer.enabled = true;
		mRandalMagazine.Play( mDistraerMurraySacarRevistaAnimationName );
	}

	public void DistraerMurraySacarRevistaAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if ( frame.eventInfo.Equals( "MurrayAgacharse" ) )
			DistraerMurrayAgacharseAnimationExecute();
		else if ( frame.eventInfo.Equals( "sacaRevista" ) ) 
			SoundReference.Play( "SacarRevista" );
	}

	/// <summary>
	/// Only detaches the handlers; the sprite stays visible because the stow clip later plays on
	/// it.
	/// </summary>
	public void DistraerMurraySacarRevistaAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalMagazine.animationEventDelegate = null;
		mRandalMagazine.animationCompleteDelegate = null;
	}

	public void DistraerMurrayGuardarRevistaAnimationExecute() 
	{
		mRandalMagazine.animationEventDelegate = DistraerMurrayGuardarRevistaAnimationEventCallback;
		mRandalMagazine.animationCompleteDelegate = DistraerMurrayGuardarRevistaAnimationEndCallback;
		mRandalMagazine.Play( mDistraerMurrayGuardarRevistaAnimationName );
	}

	public void DistraerMurrayGuardarRevistaAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if ( frame.eventInfo.Equals( "guardaRevista" ) )
			SoundReference.Play( "GuardarRevista" );
	}

	/// <summary>
	/// Last step for the player side: hides the sprite, shows the character, then calls
	/// FastPuppetSwitch(false) and SetStatus(true) on it.
	/// </summary>
	public void DistraerMurrayGuardarRevistaAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mRandalMagazine.animationCompleteDelegate = null;
		mRandalMagazine.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity( true );
		CharacterController2D.GetCharacter().FastPuppetSwitch( false );
		CharacterController2D.GetCharacter().SetStatus( true );
	}

	public void DistraerMurrayAgacharseAnimationExecute() 
	{
		SetMurrayNPCStatus( false );
		mMurrayMagazine.renderer.enabled = true;
		mMurrayMagazine.animationCompleteDelegate = DistraerMurrayAgacharseAnimationEndCallback;
		mMurrayMagazine.Play( mDistraerMurrayAgacharseAnimationName );
		// Position and zoom are captured before SwitchToCinematic and the easing calls, because
		// AdvanceConversation restores exactly these values.
		mOriginalPosition = Camera2D.sInstance.transform.position;
		mOriginalZoom = Camera2D.sInstance.camera.orthographicSize;
		Camera2D.sInstance.SwitchToCinematic();
		CinematicCamera.sInstance.ZoomEasing( mZoomTarget, 1.0f, 0.3f, 0.2f );
		CinematicCamera.sInstance.MoveWithEasing( mCameraDestination, 1.0f, Vector2.zero, 0.3f, 0.2f );

	}

	public void DistraerMurrayAgacharseAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mMurrayMagazine.animationCompleteDelegate = null;
		DistraerMurrayBucleAnimationExecute();
	}

	public void DistraerMurrayBucleAnimationExecute() 
	{
		mMurrayMagazine.Play( mDistraerMurrayBucleAnimationName );
		// ShowPhrase takes the audio source by ref, so a local is needed only to fill that
		// parameter.
		AudioSource dummySource = null;
		mThief.Escape();

		mvCurrentConversationID = mStartConversationID;
		DialogAction.ShowPhrase( mvCurrentConversationID, true, true, ref dummySource, AdvanceConversation );
	}

	/// <summary>
	/// Passed to ShowPhrase as its own callback, so the chain advances one ID per finished phrase.
	/// Once the ID passes mEndConversationID, the camera eases back over 1.8 seconds, and
	/// RestoreCamera runs when the zoom ends.
	/// </summary>
	public void AdvanceConversation()
	{
		mvCurrentConversationID++;
		if ( mvCurrentConversationID > mEndConversationID )
		{
			CinematicCamera.sInstance.ZoomEasing( mOriginalZoom, 1.8f, 0.3f, 0.2f, RestoreCamera );
			CinematicCamera.sInstance.MoveWithEasing( mOriginalPosition, 1.8f, Vector2.zero, 0.3f, 0.2f );
		}
		else
		{
			AudioSource dummySource = null;
			DialogAction.ShowPhrase( mvCurrentConversationID, true, true, ref dummySource, AdvanceConversation );
		}
	}

	public void RestoreCamera()
	{
		RandalDespistaMurrayEventEndCallback( false );
	}

	public void RandalDespistaMurrayEventEndCallback( bool canceled ) 
	{
		// Stops the loop clip, then starts stow on mRandalMagazine and stand-up on mMurrayMagazine
		// in the same call.
		mMurrayMagazine.Stop();
		DistraerMurrayGuardarRevistaAnimationExecute();
		DistraerMurrayLevantarseAnimationExecute();
	}

	public void DistraerMurrayLevantarseAnimationExecute() 
	{
		mMurrayMagazine.animationCompleteDelegate = DistraerMurrayLevantarseAnimationEndCallback;
		mMurrayMagazine.Play( mDistraerMurrayLevantarseAnimationName );
	}

	public void DistraerMurrayLevantarseAnimationEndCallback( tk2dAnimatedSprite sprite, int id )
	{
		mMurrayMagazine.animationCompleteDelegate = null;
		mMurrayMagazine.renderer.enabled = false;
		SetMurrayNPCStatus( true );
		// The only place the cutscene reports completion; it relies on
		// RunRandalShowsMagazineToMurray having set mvCallback.
		mvCallback();
	}

	/// <summary>
	/// Keeps the two zones opposite: true enables and shows mMurrayNPC and hides mMurrayRevistaNPC,
	/// and false does the reverse.
	/// </summary>
	void SetMurrayNPCStatus( bool status )
	{
		mMurrayNPC.SetStatus( status );
		mMurrayNPC.SetVisibility( status );
		mMurrayRevistaNPC.SetStatus( !status );
		mMurrayRevistaNPC.SetVisibility( !status );
	}
}
