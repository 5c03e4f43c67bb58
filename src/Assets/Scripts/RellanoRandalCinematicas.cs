/*
 * Two message handlers. StopMusic silences the sound system for a short time before restoring
 * music volume and calling back. PayMarconi swaps an inventory item and calls back when the
 * "Pagar" video ends.
 */
using UnityEngine;
using System.Collections;

public class RellanoRandalCinematicas : MonoBehaviour {

	MultiplexedAnimation.Callback mvCallback;

	public void StopMusic( MessageInfo.MessageParameters parameters )
	{
		SoundSystem.Stop( true );
		mvCallback = parameters.mCallback;
		StartCoroutine( "WaitOneCycle" );
		SoundSystem.Stop( true );
		if ( SoundSystem.GetInstance() != null )
			SoundSystem.GetInstance().audio.volume = 0.0f;
	}

	IEnumerator WaitOneCycle()
	{
		yield return null; // Sync with the rest of queued callbacks
		SoundSystem.Stop( true );
		float startTime = Time.time;
		// Keeps stopping sound for at least 0.01 seconds of game time, then resets volume to
		// mNormalVolume times the music setting.
		while ( Time.time - startTime < 0.01f )
		{
			SoundSystem.Stop( true );
			yield return null;
		}
		if ( SoundSystem.GetInstance() != null )
			SoundSystem.GetInstance().audio.volume = SoundSystem.GetInstance().mNormalVolume * SoundReference.GetVolume( SoundReference.SourceType.MUSIC );
		mvCallback();
	}

	public void PayMarconi( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		Inventory.GetInstance().SetNotificationStatus( false );
		// Object 166 becomes 280, or else 280 becomes 281; with neither, the inventory is
		// unchanged and the video still plays.
		if( Inventory.GetInstance().GotObject( 166 ) )
		{
			Inventory.GetInstance().DropObject( 166 );
			Inventory.GetInstance().CarryObject( 280 );
		}
		else if( Inventory.GetInstance().GotObject( 280 ) )
		{
			Inventory.GetInstance().DropObject( 280 ); 
			Inventory.GetInstance().CarryObject( 281 );
		}

		VideoPlayer.PlayVideo( "Pagar", Paid );
	}

	public void Paid()
	{
		Inventory.GetInstance().SetNotificationStatus( true );
		mvCallback();
	}
}
