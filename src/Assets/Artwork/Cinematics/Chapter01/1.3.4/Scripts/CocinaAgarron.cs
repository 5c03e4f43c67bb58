/*
 * Runs a two-stage cinematic on two animated sprites, with a keyframed head and a cigar sprite
 * shown between the stages. PlayAnimationClass stores the caller's callback and starts the first
 * clips. When Kramer's first clip completes, KramerCoroutine animates the head, hides the overlays
 * and starts the second clips. Rebinding the completion delegate makes the end of the second clip
 * call the stored callback.
 */
using UnityEngine;
using System.Collections;

public class CocinaAgarron : AnimationClass {
	
	public tk2dAnimatedSprite mKramerSprite;
	public tk2dAnimatedSprite mRandalSprite;
	public KeyableElement mKramerHead;
	public tk2dAnimatedSprite mCigar;
	
	public string mKramerAnimation = "Kramer";
	public string mRandalAnimation = "Randal";
	public string mKramerAnimation1 = "Kramer2";
	public string mRandalAnimation1 = "Randal2";
	public string mCigarAnimation = "Puro";
	
	public string mKramerBeheaded = "KramerPuppet";
	
	public bool mPlayPhrase = true;
	
	public CharacterCinematicControl.Callback mpCallback;
	
	void Awake()
	{
		// The head and cigar stay hidden until a frame event in the first clip reveals them.
		mKramerHead.renderer.enabled = false;
		mCigar.renderer.enabled = false;
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null) {
		mpCallback = callback;
		mKramerSprite.Play( mKramerAnimation );
		mKramerSprite.animationEventDelegate = AnimationHandler;
		mKramerSprite.animationCompleteDelegate = KramerCallback;
		mRandalSprite.Play( mRandalAnimation );
	}
		

	public void AnimationHandler( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr ) {
		// Any event name other than these two sound events reveals the overlays, so adding a new
		// event to the clip also shows them.
		if( frame.eventInfo == "agarronSound" ) {
			SoundReference.Play( "agarron" );
			SoundReference.Play( "gemidoAgarron" );
		}
		else if( frame.eventInfo == "soltarse" ) {
			SoundReference.Play( "randalSoltarse" );
			SoundReference.Play( "gemidoSoltarse" );
		}
		else {
			mKramerHead.renderer.enabled = true;
			mCigar.renderer.enabled = true;
		}
	}

	public void KramerCallback(tk2dAnimatedSprite sprite, int clipId) {
		StartCoroutine("KramerCoroutine");
	}
	
	IEnumerator KramerCoroutine() {
		// Waits one frame before the head animation starts.
		yield return null;
		
		mKramerHead.Play(null);
		
		if( mPlayPhrase ) {
			mCigar.Play(mCigarAnimation);
			AudioSource aSource = null;
			Vector2 phraseData = DialogAction.ShowPhrase( 1201253, true, false, ref aSource, null, false, false, true );
			
			float startTime = Time.time;
			
			// Head clip length in seconds, keyframes over FPS: 24 keyframes at 12 FPS give 2 s.
			float headAnimationLength = mKramerHead.mAnimationKF.Length / mKramerHead.mFPS;
			float elapsedTime = 0.0f;
			while( elapsedTime < phraseData.y ) {
				// On each 0.1 s tick, an idle head has a 10% chance to replay, but only while a
				// whole head clip fits in the phrase time left. With a 5 s phrase and a 2 s clip,
				// replays can start only during the first 3 s.
				if( !mKramerHead.IsPlaying && (phraseData.y - elapsedTime) >= headAnimationLength ) {
					if( Random.Range(0, 100) < 10 ) {
						mKramerHead.Play(null);
					}
				}
				
				yield return new WaitForSeconds(0.1f);
				elapsedTime = Time.time - startTime;
			}
		}
		else {
			yield return new WaitForSeconds(1.0f);
		}
		
		mKramerHead.renderer.enabled = false;
		mCigar.renderer.enabled = false;
		
		mKramerSprite.Play( mKramerAnimation1 );
		mRandalSprite.Play( mRandalAnimation1 );
		// Rebinding here keeps the second clip's completion from starting this coroutine again.
		mKramerSprite.animationCompleteDelegate = KramerCallback1;
		
	}
	
	public void KramerCallback1(tk2dAnimatedSprite sprite, int clipId) {
		mpCallback();
	}
}
