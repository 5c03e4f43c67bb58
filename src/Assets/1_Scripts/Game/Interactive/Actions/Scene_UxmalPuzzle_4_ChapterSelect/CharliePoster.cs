/*
 * Moves Charlie between the poster and the room with one shared animated sprite.
 * RunCharlieExitsHole hides the poster zone, plays the exit clip and, on completion, shows and
 * enables the Charlie NPC zone. RunCharlieEntersHole does the reverse with the enter clip. Both
 * store the message callback in mvCallback and call it only from their end handler. Starting one
 * routine before the other's clip ends replaces the sprite's delegates and the stored callback.
 */
using System;
using UnityEngine;

public class CharliePoster : MonoBehaviour
{
	public tk2dAnimatedSprite mCharliePosterAnimatedSprite;

	public InteractiveZone mCharlieNPC;

	public InteractiveZone mPoster;

	/// <summary>
	/// Empty by default; the scene supplies the clip names passed to Play by the two routines.
	/// </summary>
	public string mCharlieSalePosterAnimationName = string.Empty;

	public string mCharlieEntraPosterAnimationName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;

	public void RunCharlieExitsHole(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The poster zone is hidden before the clip starts, so the sprite replaces it visually.
		// Only CharlieEntersHoleAnimationEndCallback turns it back on.
		mPoster.SetStatus(false);
		mPoster.SetVisibility(false);
		mCharliePosterAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CharlieExitsHoleAnimationEventCallback);
		mCharliePosterAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CharlieExitsHoleAnimationEndCallback);
		mCharliePosterAnimatedSprite.renderer.enabled = true;
		mCharliePosterAnimatedSprite.Play(mCharlieSalePosterAnimationName);
	}

	public void CharlieExitsHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("salirPoster"))
		{
			SoundReference.Play("SalirEntrarPoster");
		}
	}

	public void CharlieExitsHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Only the completion delegate is cleared here; the event delegate stays in place until
		// the next Run method assigns its own.
		mCharliePosterAnimatedSprite.animationCompleteDelegate = null;
		mCharliePosterAnimatedSprite.renderer.enabled = false;
		// The NPC zone appears only once the clip has finished, so the animated sprite and the NPC
		// are never shown at the same time.
		mCharlieNPC.SetVisibility(true);
		mCharlieNPC.SetStatus(true);
		mvCallback();
	}

	public void RunCharlieEntersHole(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The mirror of the exit setup: the NPC goes away first, and the poster comes back only
		// when the enter clip completes.
		mCharlieNPC.SetVisibility(false);
		mCharlieNPC.SetStatus(false);
		mCharliePosterAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CharlieEntersHoleAnimationEventCallback);
		mCharliePosterAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CharlieEntersHoleAnimationEndCallback);
		mCharliePosterAnimatedSprite.renderer.enabled = true;
		mCharliePosterAnimatedSprite.Play(mCharlieEntraPosterAnimationName);
	}

	public void CharlieEntersHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("entrarPoster"))
		{
			SoundReference.Play("SalirEntrarPoster");
		}
	}

	public void CharlieEntersHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mCharliePosterAnimatedSprite.animationCompleteDelegate = null;
		mCharliePosterAnimatedSprite.renderer.enabled = false;
		mPoster.SetStatus(true);
		mPoster.SetVisibility(true);
		mvCallback();
	}
}
