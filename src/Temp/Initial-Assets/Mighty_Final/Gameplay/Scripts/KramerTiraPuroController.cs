/*
 * Swaps the interactive Kramer zone for a one-off cigar animation. The zone is disabled and hidden
 * while the sprite plays, with frame events mapped to sound cues. On completion the sprite hides,
 * the zone returns and the caller's stored callback runs.
 */
using UnityEngine;

public class KramerTiraPuroController : MonoBehaviour
{
	public	InteractiveZone			mKramerNPC;
	public	tk2dAnimatedSprite		mKramerTiraPuroAnimatedSprite;
	
	private MultiplexedAnimation.Callback			mvCallback;
	
	public void KramerTiraPuro( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		mKramerNPC.SetStatus(false);
		mKramerNPC.SetVisibility(false);
		mKramerTiraPuroAnimatedSprite.animationCompleteDelegate = KramerTiraPuroEnd;
		mKramerTiraPuroAnimatedSprite.animationEventDelegate = KramerTiraPuroEvents;
		mKramerTiraPuroAnimatedSprite.renderer.enabled = true;
		mKramerTiraPuroAnimatedSprite.Play();
	}
	
	public void KramerTiraPuroEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("tiraPuro"))
		{
			SoundReference.Play("KramerTiraPuro");
		}
		else if(frame.eventInfo.Equals("golpeSuelo1"))
		{
			SoundReference.Play("PuroGolpeSuelo1");
		}
		else if(frame.eventInfo.Equals("golpeSuelo2"))
		{
			SoundReference.Play("PuroGolpeSuelo2");
		}
		else if(frame.eventInfo.Equals("pisarPuro"))
		{
			SoundReference.Play("KramerPisaPuro");
		}
		else if(frame.eventInfo.Equals("mecanismoMechero"))
		{
			SoundReference.Play("MecanismoMecheroAbrir");
		}
		else if(frame.eventInfo.Equals("fuegoMechero"))
		{
			SoundReference.Play("EncenderPuroFuego");
		}
		else if(frame.eventInfo.Equals("cerrarMechero"))
		{
			SoundReference.Play("MecanismoMecheroCerrar");
		}
		
	}
	
	public void KramerTiraPuroEnd(tk2dAnimatedSprite sprite, int id)
	{
		// The complete delegate is cleared so a later play of this sprite does not rerun this
		// teardown; the event delegate stays set.
		mKramerTiraPuroAnimatedSprite.animationCompleteDelegate = null;		
		mKramerTiraPuroAnimatedSprite.renderer.enabled = false;	
		
		mKramerNPC.SetStatus(true);
		mKramerNPC.SetVisibility(true);
		
		mvCallback();
	}
}
