/*
 * Turns the worker's head toward the player to start a conversation and back to work to end it.
 * There are two matching sets of sprites and zones, one with and one without the screwdriver,
 * chosen by the DestornilladorCaidoSusto_4 variable. RunObreroTalk disables the working NPC zone,
 * plays the head turn, then shows the puppet NPC and calls the callback. RunEndObreroTalk hides
 * the puppet, plays the clip named with "Inv" added, then enables the working zone again and calls
 * the callback. Each Run method reads the variable again, so if it changes between the two calls
 * the end step works on the other set.
 */
using UnityEngine;

public class ObreroTalkAnimations_4 : MonoBehaviour 
{
	public tk2dAnimatedSprite mObreroGiraCabeza = null;
	public tk2dAnimatedSprite mObreroGiraCabezaCuerpo = null;
	public string mObreroGiraCabezaAnimationClipName = string.Empty;
	
	public InteractiveZone mObreroTrabajandoClavosNPC = null;
	
	public InteractiveZone mObreroMarionetaNPC = null;

	public tk2dAnimatedSprite mObreroGiraCabezaSinDestornillador = null;
	public tk2dAnimatedSprite mObreroGiraCabezaSinDestornilladorCuerpo = null;
	public InteractiveZone mObreroTrabajandoClavosSinDestornilladorNPC = null;
	public InteractiveZone mObreroMarionetaSinDestornilladorNPC = null;
	/// <summary>
	/// Overwritten by each Run method, so a start and an end step must not overlap.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunObreroTalk(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if(GameData.IsSetVariable("DestornilladorCaidoSusto_4").Equals(false))
		{
			ObreroTalkWithScrewdriver();
		}
		else
		{
			ObreroTalksWithoutScrewdriver();
		}
	}

	public void ObreroTalkWithScrewdriver()
	{
		// Only the status is cleared, not the visibility, and
		// ObreroGiraCabezaInvAnimationEndCallback restores just the status.
		mObreroTrabajandoClavosNPC.SetStatus(false);
		mObreroGiraCabeza.renderer.enabled = true;
		mObreroGiraCabezaCuerpo.renderer.enabled = true;
		mObreroGiraCabeza.animationCompleteDelegate = ObreroGiraCabezaAnimationEndCallback;
		mObreroGiraCabeza.Play(mObreroGiraCabezaAnimationClipName);
	}
	
	public void ObreroGiraCabezaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the delegate keeps a later completion of this sprite from calling this handler
		// again.
		mObreroGiraCabeza.animationCompleteDelegate = null;
		mObreroGiraCabeza.renderer.enabled = false;
		mObreroGiraCabezaCuerpo.renderer.enabled = false;
		mObreroMarionetaNPC.SetStatus(true);
		mObreroMarionetaNPC.SetVisibility(true);
		mvCallback();
	}

	public void RunEndObreroTalk(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if(GameData.IsSetVariable("DestornilladorCaidoSusto_4").Equals(false))
		{
			EndObreroTalkWithScrewdriver();
		}
		else
		{
			EndObreroTalkWithoutScrewdriver();
		}
	}

	public void EndObreroTalkWithScrewdriver()
	{
		mObreroMarionetaNPC.SetStatus(false);
		mObreroMarionetaNPC.SetVisibility(false);
		mObreroGiraCabeza.renderer.enabled = true;
		mObreroGiraCabezaCuerpo.renderer.enabled = true;
		mObreroGiraCabeza.animationCompleteDelegate = ObreroGiraCabezaInvAnimationEndCallback;
		mObreroGiraCabeza.Play(mObreroGiraCabezaAnimationClipName + "Inv");
	}
	
	public void ObreroGiraCabezaInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGiraCabeza.animationCompleteDelegate = null;
		mObreroGiraCabeza.renderer.enabled = false;
		mObreroGiraCabezaCuerpo.renderer.enabled = false;
		mObreroTrabajandoClavosNPC.SetStatus(true);
		mvCallback();
	}

	public void EndObreroTalkWithoutScrewdriver()
	{
		mObreroMarionetaSinDestornilladorNPC.SetStatus(false);
		mObreroMarionetaSinDestornilladorNPC.SetVisibility(false);
		mObreroGiraCabezaSinDestornillador.renderer.enabled = true;
		mObreroGiraCabezaSinDestornilladorCuerpo.renderer.enabled = true;
		mObreroGiraCabezaSinDestornillador.animationCompleteDelegate = ObreroGiraCabezaSinDestornilladorInvAnimationEndCallback;
		// Uses the same base clip name as the with-screwdriver sprite, so this sprite needs a clip
		// under that name plus "Inv".
		mObreroGiraCabezaSinDestornillador.Play(mObreroGiraCabezaAnimationClipName + "Inv");
	}
	
	public void ObreroGiraCabezaSinDestornilladorInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGiraCabezaSinDestornillador.animationCompleteDelegate = null;
		mObreroGiraCabezaSinDestornillador.renderer.enabled = false;
		mObreroGiraCabezaSinDestornilladorCuerpo.renderer.enabled = false;
		mObreroTrabajandoClavosSinDestornilladorNPC.SetStatus(true);
		mvCallback();
	}

	public void ObreroTalksWithoutScrewdriver()
	{
		// Same steps as ObreroTalkWithScrewdriver, applied to the without-screwdriver sprites and
		// zones.
		mObreroTrabajandoClavosSinDestornilladorNPC.SetStatus(false);
		mObreroGiraCabezaSinDestornillador.renderer.enabled = true;
		mObreroGiraCabezaSinDestornilladorCuerpo.renderer.enabled = true;
		mObreroGiraCabezaSinDestornillador.animationCompleteDelegate = ObreroGiraCabezaSinDestornilladorAnimationEndCallback;
		mObreroGiraCabezaSinDestornillador.Play(mObreroGiraCabezaAnimationClipName);
	}
	
	public void ObreroGiraCabezaSinDestornilladorAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGiraCabezaSinDestornillador.animationCompleteDelegate = null;
		mObreroGiraCabezaSinDestornillador.renderer.enabled = false;
		mObreroGiraCabezaSinDestornilladorCuerpo.renderer.enabled = false;
		// The puppet zone is enabled before the callback, so the conversation that follows can use
		// it.
		mObreroMarionetaSinDestornilladorNPC.SetStatus(true);
		mObreroMarionetaSinDestornilladorNPC.SetVisibility(true);
		mvCallback();
	}
}
