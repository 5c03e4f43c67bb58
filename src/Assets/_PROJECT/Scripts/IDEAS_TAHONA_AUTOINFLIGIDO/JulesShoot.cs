/*
 * Sequences a cutscene using sprite animations that stand in for interactive NPCs. Each Run method
 * stores the caller's callback, hooks the sprite's completion and keyframe handlers, hides the
 * current NPC and plays a clip. The completion handler hides the sprite and shows the next NPC, so
 * Jules goes to mJulesGunNPC and back, or to mJulesSilencedGunNPC and back after shooting.
 * Keyframe handlers match eventInfo strings to play sounds or start further animations. All runs
 * share mvCallback, so a run started before the previous one ends replaces its callback.
 */
using UnityEngine;

public class JulesShoot : MonoBehaviour
{
	public InteractiveZone ScrewWinder;

	/// <summary>
	/// Despite its name, RunJulesTakesSilencer plays this sprite; the shooting run uses
	/// mJulesShootInvAnimation.
	/// </summary>
	public tk2dAnimatedSprite mJulesShootAnimation;

	public tk2dAnimatedSprite mJulesShootInvAnimation;

	public tk2dAnimatedSprite mJulesShowsGunAnimation;

	public tk2dAnimatedSprite mJulesShowsGunInvAnimation;

	public tk2dAnimatedSprite mObreroGetsScaredAnimation;

	public tk2dAnimatedSprite mRandalGetsScaredAnimation;

	public tk2dAnimatedSprite mObreroClavos;

	public tk2dAnimatedSprite mObreroClavosSinDestornillador;

	public string mJulesShootAnimationClipName = string.Empty;

	public string mJulesShootInvAnimationClipName = string.Empty;

	public string mJulesShowsGunAnimationClipName = string.Empty;

	public string mJulesShowsGunInvAnimationClipName = string.Empty;

	public string mObreroGetsScaredAnimationClipName = string.Empty;

	public string mRandalGetsScaredAnimationName = string.Empty;

	public string mObreroClavosSinDestornilladorAnimationName = string.Empty;

	public InteractiveZone mJulesNPC;

	public InteractiveZone mJulesGunNPC;

	public InteractiveZone mJulesSilencedGunNPC;

	public InteractiveZone mObreroNPC;

	public InteractiveZone mObreroSinDestornilladorNPC;

	public InteractiveZone mCintaMetrica;

	public InteractiveZone mPistolaClavos;

	/// <summary>
	/// Each Run method overwrites this callback, and the matching completion handler invokes it
	/// once.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunJulesShowsGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mJulesShowsGunAnimation.animationEventDelegate = JulesShowsGunAnimationEventCallback;
		mJulesShowsGunAnimation.animationCompleteDelegate = JulesShowsGunAnimationEndCallback;
		mJulesNPC.SetStatus(false);
		mJulesNPC.SetVisibility(false);
		mJulesShowsGunAnimation.renderer.enabled = true;
		mJulesShowsGunAnimation.Play(mJulesShowsGunAnimationClipName);
	}

	/// <summary>
	/// Only these two event names produce a sound; any other eventInfo is ignored.
	/// </summary>
	public void JulesShowsGunAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("sacaPistola"))
		{
			SoundReference.Play("JulesSacarArma");
		}
		else if (frame.eventInfo.Equals("maletinSuelo"))
		{
			SoundReference.Play("JulesMaletinSuelo");
		}
	}

	public void JulesShowsGunAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mJulesShowsGunAnimation.animationCompleteDelegate = null;
		mJulesShowsGunAnimation.renderer.enabled = false;
		mJulesGunNPC.SetStatus(true);
		mJulesGunNPC.SetVisibility(true);
		mvCallback();
	}

	public void RunJulesSavesGun(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mJulesShowsGunInvAnimation.animationEventDelegate = JulesSavesGunAnimationEventCallback;
		mJulesShowsGunInvAnimation.animationCompleteDelegate = JulesSavesGunAnimationEndCallback;
		mJulesGunNPC.SetStatus(false);
		mJulesGunNPC.SetVisibility(false);
		mJulesShowsGunInvAnimation.renderer.enabled = true;
		mJulesShowsGunInvAnimation.Play(mJulesShowsGunInvAnimationClipName);
	}

	public void JulesSavesGunAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("cogeMaletin"))
		{
			SoundReference.Play("JulesCogeMaletin");
		}
	}

	public void JulesSavesGunAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mJulesShowsGunInvAnimation.animationCompleteDelegate = null;
		mJulesShowsGunInvAnimation.renderer.enabled = false;
		mJulesNPC.SetStatus(true);
		mJulesNPC.SetVisibility(true);
		mvCallback();
	}

	public void RunJulesTakesSilencer(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mJulesShootAnimation.animationCompleteDelegate = JulesTakesSilencerAnimationEndCallback;
		mJulesShootAnimation.animationEventDelegate = JulesTakesSilencerAnimationKeyFrameEventCallback;
		mJulesNPC.SetStatus(false);
		mJulesNPC.SetVisibility(false);
		mJulesShootAnimation.renderer.enabled = true;
		mJulesShootAnimation.Play(mJulesShootAnimationClipName);
	}

	public void JulesTakesSilencerAnimationKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "RandalEntregarSilenciador")
		{
			// The character's puppet switch is turned off before PickUp.
			// RandalGivesSilencerToJulesCallback turns it back on when PickUp invokes it.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, RandalGivesSilencerToJulesCallback);
			SoundReference.Play("Coger");
		}
		else if (frame.eventInfo.Equals("maletinSuelo"))
		{
			SoundReference.Play("JulesMaletinSuelo");
		}
	}

	public void RandalGivesSilencerToJulesCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
	}

	/// <summary>
	/// Leaves Jules as mJulesSilencedGunNPC, which is the NPC RunJulesShoot hides.
	/// </summary>
	public void JulesTakesSilencerAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mJulesShootAnimation.animationCompleteDelegate = null;
		mJulesShootAnimation.animationEventDelegate = null;
		mJulesShootAnimation.renderer.enabled = false;
		mJulesSilencedGunNPC.SetStatus(true);
		mJulesSilencedGunNPC.SetVisibility(true);
		mvCallback();
	}

	/// <summary>
	/// Jules's clip is played directly, while the worker and Randal clips start from its keyframe.
	/// The stored callback fires only when Randal's scared clip ends, not when Jules's clip ends.
	/// </summary>
	public void RunJulesShoot(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mJulesShootInvAnimation.animationCompleteDelegate = JulesShootAnimationEndCallback;
		mJulesShootInvAnimation.animationEventDelegate = JulesShootAnimationKeyFrameEventCallback;
		mObreroGetsScaredAnimation.animationCompleteDelegate = ObreroGetsScaredAnimationEndCallback;
		mObreroGetsScaredAnimation.animationEventDelegate = ObreroEvents;
		mRandalGetsScaredAnimation.animationCompleteDelegate = RandalGetsScaredAnimationEndCallback;
		mJulesSilencedGunNPC.SetStatus(false);
		mJulesSilencedGunNPC.SetVisibility(false);
		mJulesShootInvAnimation.renderer.enabled = true;
		mJulesShootInvAnimation.Play(mJulesShootInvAnimationClipName);
	}

	public void JulesShootAnimationKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// On this keyframe the worker NPC and the player character are hidden and replaced by
		// their scared animations. The player's status and renderer stay off until
		// RandalGetsScaredAnimationEndCallback restores them.
		if (frame.eventInfo == "silenciadorEstalla")
		{
			SoundReference.Play("Disparo");
			mObreroNPC.SetVisibility(false);
			mObreroNPC.SetStatus(false);
			mObreroClavos.Stop();
			mObreroGetsScaredAnimation.renderer.enabled = true;
			mObreroGetsScaredAnimation.Play(mObreroGetsScaredAnimationClipName);
			CharacterController2D.GetCharacter().FastPuppetSwitch(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			mRandalGetsScaredAnimation.renderer.enabled = true;
			mRandalGetsScaredAnimation.Play(mRandalGetsScaredAnimationName);
		}
		else if (frame.eventInfo.Equals("cogeMaletin"))
		{
			SoundReference.Play("JulesCogeMaletin");
		}
	}

	public void ObreroEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "golpeDestornillador")
		{
			SoundReference.Play("DESTORNILLADOR CAE");
		}
	}

	/// <summary>
	/// Only returns Jules to mJulesNPC. It does not invoke mvCallback, because that belongs to the
	/// end of Randal's scared clip.
	/// </summary>
	public void JulesShootAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mJulesShootInvAnimation.animationCompleteDelegate = null;
		mJulesShootInvAnimation.animationEventDelegate = null;
		mJulesShootInvAnimation.renderer.enabled = false;
		mJulesNPC.SetStatus(true);
		mJulesNPC.SetVisibility(true);
	}

	/// <summary>
	/// After the worker's clip ends, the three items become visible and interactive. Unity
	/// SendMessage then calls WorkerLosesScrewdriver on this GameObject's components, and with the
	/// default options it logs an error if none defines it.
	/// </summary>
	public void ObreroGetsScaredAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGetsScaredAnimation.animationCompleteDelegate = null;
		mObreroGetsScaredAnimation.renderer.enabled = false;
		ScrewWinder.SetVisibility(true);
		ScrewWinder.SetStatus(true);
		mCintaMetrica.SetVisibility(true);
		mCintaMetrica.SetStatus(true);
		mPistolaClavos.SetVisibility(true);
		mPistolaClavos.SetStatus(true);
		SendMessage("WorkerLosesScrewdriver");
	}

	/// <summary>
	/// Restores the character in the reverse order of how the keyframe disabled it, then ends the
	/// shooting run by invoking the stored callback.
	/// </summary>
	public void RandalGetsScaredAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalGetsScaredAnimation.animationCompleteDelegate = null;
		mRandalGetsScaredAnimation.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvCallback();
	}
}
