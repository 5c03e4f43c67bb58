/*
 * Plays a left or right footstep clip whenever an animated sprite reaches a frame whose event info
 * is "left" or "right". Awake finds or adds an AudioSource, keeps its starting volume, and hooks
 * AnimationEventDelegate into the first tk2dAnimatedSprite on this object or its children.
 * ChangeAnimationDelegate points the hook at another sprite, and Restore points it back at this
 * object's sprite.
 */
using UnityEngine;

public class FootstepListener : MonoBehaviour {
	
	public AudioClip mLeft;
	public AudioClip mRight;
	
	private AudioSource mvAudioSource;
	private float mvStartVolume = 1.0f;
	
	// Use this for initialization
	void Awake () {
		
		// Without both clips Awake stops here, so no AudioSource is set up and no sprite is
		// hooked.
		if (mLeft == null || mRight == null) {
			return;	
		}
		mvAudioSource = GetComponent<AudioSource>();
		if (mvAudioSource == null) {
			mvAudioSource = gameObject.AddComponent<AudioSource>();
		}
		// The starting volume is kept as the base, so scaling never compounds: with start 0.8 and
		// FX 0.5, every step plays at 0.4 rather than shrinking each time.
		mvStartVolume = mvAudioSource.volume;
		
		tk2dAnimatedSprite animSprite = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		if (animSprite == null) {
			return;
		}
		animSprite.animationEventDelegate = AnimationEventDelegate;
	}
	
	public void ChangeAnimationDelegate(Transform newAnimSprite) {
		
		tk2dAnimatedSprite animSprite = newAnimSprite.GetComponentInChildren<tk2dAnimatedSprite>();
		if (animSprite == null) {
			return;
		}
		animSprite.animationEventDelegate = AnimationEventDelegate;
	}
			
	public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
		if (frame.eventInfo == "left") {	
			mvAudioSource.volume = mvStartVolume * SoundReference.GetVolume (SoundReference.SourceType.FX);
			mvAudioSource.PlayOneShot(mLeft);
		} else if (frame.eventInfo == "right") {
			mvAudioSource.volume = mvStartVolume * SoundReference.GetVolume (SoundReference.SourceType.FX);
			mvAudioSource.PlayOneShot(mRight);
		}
	}
	
	public void Restore() {
		
		tk2dAnimatedSprite animSprite = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		animSprite.animationEventDelegate = AnimationEventDelegate;
	}
}
