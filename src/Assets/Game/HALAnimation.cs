using UnityEngine;

public class HALAnimation : MonoBehaviour
{
	public tk2dAnimatedSprite mRandal;
	
	public tk2dAnimatedSprite mChispas;
	
	public tk2dSprite mHALRoto;
	
	public tk2dAnimatedSprite mHALDies;
	
	public InteractiveZone mHAL2;
	
	public InteractiveZone mLaser1;
	
	public InteractiveZone mLaser2;
	
	public InteractiveZone mLuzA;
	
	public InteractiveZone mLuzB;
	
	public InteractiveZone mSoporteHAL;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	public string mBreakHALPreviousAnimationName = string.Empty;
	
	public string mBreakHALAnimationName = string.Empty;
	
	private Vector3 mvPosition = Vector3.zero;
	
	private float mvOriginalZ;
	
	public void RunRandalPreparesToBreakHAL(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		mvPosition = CharacterController2D.GetCharacter().transform.position;
		// The original z is saved separately because mvPosition.z is overwritten; x and y stay in
		// mvPosition for the restore.
		mvOriginalZ = mvPosition.z;
		mvPosition.z = 10000F;
		CharacterController2D.GetCharacter().transform.position = mvPosition;
		mRandal.renderer.enabled = true;
		mRandal.animationCompleteDelegate = RandalPreparesToBreakHALAnimationEndCallback;
		mRandal.Play(mBreakHALPreviousAnimationName);
	}
	
	/// <summary>
	/// Leaves mRandal visible so that DarMartillazo can continue from it.
	/// </summary>
	public void RandalPreparesToBreakHALAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandal.animationCompleteDelegate = null;
		mvCallback();
	}
	
	/// <summary>
	/// Its completion restores the position captured by RunRandalPreparesToBreakHAL, so that
	/// handler must run first.
	/// </summary>
	public void DarMartillazo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandal.animationCompleteDelegate = CompleteCallback;
		mRandal.animationEventDelegate = EventsCallback;
		mRandal.Play(mBreakHALAnimationName);
	}
	
	private void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// The first strike shows the first broken-HAL zone, starts the sparks and disables the
		// lasers, the lights and the support.
		if (frame.eventInfo == "martillazo")
		{
			SoundReference.Play("MARTILLO", null);
			IZonesManager.SetZoneVisibility("HalRoto1_2", true);
			mChispas.renderer.enabled = true;
			mChispas.Play();
			SoundReference.Play("ApagarHAL", null);
			mLaser1.SetStatus(false);
			mLaser1.SetVisibility(false);
			mLaser2.SetStatus(false);
			mLaser2.SetVisibility(false);
			mLuzA.SetStatus(false);
			mLuzA.SetVisibility(false);
			mLuzB.SetStatus(false);
			mLuzB.SetVisibility(false);
			mSoporteHAL.SetStatus(false);
			mSoporteHAL.SetVisibility(false);
		}
		else
		{
			if (frame.eventInfo == "martillazo2")
			{
				SoundReference.Play("MARTILLO2", null);
			}
			else
			{
				if (frame.eventInfo == "martillazo3")
				{
					SoundReference.Play("MARTILLO3", null);
				}
				else
				{
					if (frame.eventInfo == "martillazo4")
					{
						SoundReference.Play("MARTILLO4", null);
					}
					else
					{
						// The final strike stops the alarm and swaps the first broken-HAL zone for
						// the second.
						if (frame.eventInfo == "martillazo5")
						{
							SoundReference.Stop("alarma");
							IZonesManager.SetZoneVisibility("HalRoto1_2", false);
							IZonesManager.SetZoneVisibility("HalRoto2_2", true);
						}
					}
				}
			}
		}
	}
	
	private void CompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		mChispas.renderer.enabled = false;
		mRandal.renderer.enabled = false;
		// Restores the saved x, y and z, so any change to the player's x or y since the
		// preparation is overwritten.
		mvPosition.z = mvOriginalZ;
		CharacterController2D.GetCharacter().transform.position = mvPosition;
		CharacterController2D.GetCharacter().SetStatus(true);
		mRandal.animationCompleteDelegate = null;
		mvCallback();
		mvCallback = null;
	}
	
	private void ApagarHAL(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mHAL2.SetStatus(false);
		mHAL2.SetVisibility(false);
		mHALDies.renderer.enabled = true;
		mHALDies.animationCompleteDelegate = HALDiesAnimationCompleteCallback;
		SoundReference.Play("HALHumoChispas", null);
		mHALDies.Play();
	}
	
	/// <summary>
	/// The death sprite is hidden at the end and the HAL2 zone stays disabled.
	/// </summary>
	public void HALDiesAnimationCompleteCallback(tk2dAnimatedSprite sprite, int id)
	{
		mHALDies.renderer.enabled = false;
		mHALDies.animationCompleteDelegate = null;
		mvCallback();
	}
}
