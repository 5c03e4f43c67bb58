/*
 * Three cinematic handlers: the extinguisher, Charlie showing his claws, and Charlie storing them.
 * Each stores the caller's callback in mCallback, hides the player or an interactive zone, plays
 * an animated sprite and reacts to its frame events. When the claws are shown, the callback comes
 * from the end of the bandage sub-animation, which a frame event starts, not from the end of the
 * claw clip.
 */
using UnityEngine;

public class ComicsCinematic4 : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalExtintor;
	
	public tk2dSprite mRandalExtintorFijo;
	
	public tk2dAnimatedSprite mCharlieGarrasAnimatedSprite;
	
	public tk2dAnimatedSprite mVendasAnimatedSprite;
	
	public InteractiveZone mCharlieNPC;
	
	public InteractiveZone mCharlieGarrasNPC;
	
	private MultiplexedAnimation.Callback mCallback;
	
	public string mCharlieSacaGarrasAnimationName = string.Empty;
	
	public string mCharlieGuardaGarrasAnimationName = string.Empty;
	
	public string mVendasAnimationName = string.Empty;
	
	public void RunExtintor(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		// The player stays hidden until the "RecuperarRandal" frame event; ExtintorFinish does not
		// restore the player.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalExtintor.renderer.enabled = true;
		mRandalExtintor.animationCompleteDelegate = ExtintorFinish;
		mRandalExtintor.animationEventDelegate = ExtintorEvents;
		// Play with no name plays the sprite's default clip.
		mRandalExtintor.Play();
	}
	
	public void ExtintorEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "ActivarFijo")
		{
			mRandalExtintorFijo.renderer.enabled = true;
		}
		else
		{
			if (frame.eventInfo == "DesactivarFijo")
			{
				mRandalExtintorFijo.renderer.enabled = false;
			}
			else
			{
				if (frame.eventInfo == "RecuperarRandal")
				{
					CharacterController2D.GetCharacter().SetRendererStatus(true);
				}
				else
				{
					if (frame.eventInfo == "extintorOn")
					{
						SoundReference.Play("extintor", null);
					}
					else
					{
						// Stops the looping extinguisher sound and replaces the glowing laser zone
						// with the plain broken one.
						if (frame.eventInfo == "extintorOff")
						{
							SoundReference.Stop("extintor");
							IZonesManager.SetZoneStatus("laserRotoIncandescente_4", false);
							IZonesManager.SetZoneVisibility("laserRotoIncandescente_4", false);
							IZonesManager.SetZoneStatus("laserRoto_4", true);
							IZonesManager.SetZoneVisibility("laserRoto_4", true);
						}
					}
				}
			}
		}
	}
	
	public void ExtintorFinish(tk2dAnimatedSprite sprite, int id)
	{
		mRandalExtintor.renderer.enabled = false;
		mCallback();
		// Cleared after the call; the other completion handlers in this class leave it set.
		mCallback = null;
	}
	
	public void RunCharlieShowsClaws(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		mCharlieNPC.SetStatus(false);
		mCharlieNPC.SetVisibility(false);
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = CharlieShowsClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.animationEventDelegate = CharlieShowsClawsAnimationEventCallback;
		mCharlieGarrasAnimatedSprite.renderer.enabled = true;
		SoundReference.Play("Garras Salen", null);
		mCharlieGarrasAnimatedSprite.Play(mCharlieSacaGarrasAnimationName);
	}
	
	public void CharlieShowsClawsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Starts the bandage overlay, whose end invokes the callback; without this event the
		// caller is never notified.
		if (frame.eventInfo.Equals("vendas"))
		{
			SoundReference.Play("Vendas", null);
			BandagesAnimation();
		}
	}
	
	/// <summary>
	/// Swaps the claw animation for the claw NPC zone and does not invoke the callback.
	/// </summary>
	public void CharlieShowsClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
		mCharlieGarrasAnimatedSprite.animationEventDelegate = null;
		mCharlieGarrasAnimatedSprite.renderer.enabled = false;
		mCharlieGarrasNPC.SetStatus(true);
		mCharlieGarrasNPC.SetVisibility(true);
	}
	
	public void BandagesAnimation()
	{
		mVendasAnimatedSprite.animationCompleteDelegate = BandagesAnimationEndCallback;
		mVendasAnimatedSprite.renderer.enabled = true;
		mVendasAnimatedSprite.Play(mVendasAnimationName);
	}
	
	public void BandagesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVendasAnimatedSprite.animationCompleteDelegate = null;
		mVendasAnimatedSprite.renderer.enabled = false;
		mCallback();
	}
	
	public void RunCharlieStoresClaws(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		mCharlieGarrasNPC.SetStatus(false);
		mCharlieGarrasNPC.SetVisibility(false);
		// No event delegate is set; the show-claws end handler has already cleared it.
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = CharlieStoresClawsAnimationEndCallback;
		mCharlieGarrasAnimatedSprite.renderer.enabled = true;
		SoundReference.Play("Garras Entran", null);
		mCharlieGarrasAnimatedSprite.Play(mCharlieGuardaGarrasAnimationName);
	}
	
	/// <summary>
	/// Hides the claw sprite, restores the normal NPC zone, then notifies the caller.
	/// </summary>
	public void CharlieStoresClawsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieGarrasAnimatedSprite.animationCompleteDelegate = null;
		mCharlieGarrasAnimatedSprite.renderer.enabled = false;
		mCharlieNPC.SetStatus(true);
		mCharlieNPC.SetVisibility(true);
		mCallback();
	}
}
