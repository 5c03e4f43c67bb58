/*
 * Plays an NPC's idle loop on a separate sprite: a breath repeats a random number of times, then
 * one random extra animation plays and the count restarts. The completion delegate that Startup
 * sets picks each next clip, so Startup must run first. A switch-off waits for the current clip to
 * end, then hides the idle sprite and shows the NPC's own renderers.
 */
using UnityEngine;

public class NPCIdleControl : MonoBehaviour
{
	public string mBreatheAnimation; // Breathe animation
	public string[] mAnimations; // Animations to play (one is picked at random)
	public int mMinRandom = 6;	// Min random animations before playing mBreatheAnimation again
	public int mMaxRandom = 18;	// Max random animations before playing mBreatheAnimation again
	public tk2dAnimatedSprite mAnimatedSprite;
	public NPC mNPC;

	private int mBreatheAhead;
	private bool mvSwitchRequested;

	public void Startup()
	{
		// Integer Random.Range excludes the maximum, so the count lies in [mMinRandom, mMaxRandom
		// - 1]; the breath played here counts as one.
		mBreatheAhead = Random.Range( mMinRandom, mMaxRandom );
		mAnimatedSprite.Play( mBreatheAnimation );
		mAnimatedSprite.animationCompleteDelegate = AnimationEnd;
		mBreatheAhead--;
	}

	public void SetVisibility( bool visible )
	{
		if (  !visible )
		{
			mAnimatedSprite.renderer.enabled = false;
			mNPC.SetRenderers( false );
		}
		else
		{
			// During an event the NPC's own renderers are shown instead of the idle sprite.
			if ( IEvent.IsCharacterInEvent( mNPC ) )
			{
				mNPC.SetRenderers( true );
				mAnimatedSprite.renderer.enabled = false;
			}
			else
			{
				mAnimatedSprite.renderer.enabled = true;
				mNPC.SetRenderers( false );
			}
		}
	}

	public void SwitchOff()
	{
		// Deferred while a clip plays; AnimationEnd completes the switch-off when that clip
		// finishes.
		if ( !mAnimatedSprite.Playing )
		{
			SwitchOffEffective();
		}
		else
		{
			mvSwitchRequested = true;
		}
	}

	private void SwitchOffEffective()
	{
		mAnimatedSprite.Stop();
		mAnimatedSprite.renderer.enabled = false;
		mNPC.SetRenderers(true);
		mvSwitchRequested = false;
	}

	public void SwitchOn()
	{
		mBreatheAhead = Random.Range( mMinRandom, mMaxRandom );
		mAnimatedSprite.renderer.enabled = true;
		mNPC.SetRenderers(false);
		mvSwitchRequested = false;
		PlayNextAnimation();
	}

	private void AnimationEnd( tk2dAnimatedSprite sprite, int id )
	{
		if ( mvSwitchRequested )
		{
			SwitchOffEffective();
		}
		else
		{
			PlayNextAnimation();
		}
	}

	private void PlayNextAnimation()
	{

		// A count of 3 gives three more breaths (2, 1, 0), then an extra animation. That animation
		// resets the count without decrementing it, since it isn't a breath.
		if ( mBreatheAhead == 0 )
		{
			if ( mAnimations.Length == 0 )
			{
				mBreatheAhead = Random.Range( mMinRandom, mMaxRandom );
				mAnimatedSprite.Play( mBreatheAnimation );
				mBreatheAhead--;
				return;
			}

			int lAnimIndex = Random.Range( 0, mAnimations.Length ); // Random animation

			mBreatheAhead = Random.Range( mMinRandom, mMaxRandom );
			mAnimatedSprite.Play( mAnimations[lAnimIndex] );
		}
		else
		{
			mAnimatedSprite.Play( mBreatheAnimation );
			mBreatheAhead--;
		}
	}

	/// <summary>
	/// True once the idle sprite is hidden, after a completed switch-off or SetVisibility(false).
	/// </summary>
	public bool IsReady()
	{
		return !mAnimatedSprite.renderer.enabled;
	}
}
