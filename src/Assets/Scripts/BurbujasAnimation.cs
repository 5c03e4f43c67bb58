/*
 * Starts the assigned sprite animation on wake and plays the "Burbujas" sound each time a frame
 * with the "burbujas" event is reached.
 */
using UnityEngine;

public class BurbujasAnimation : MonoBehaviour
{
	public tk2dAnimatedSprite mBurbujasAguaAnimation;

	void Awake()
	{
		mBurbujasAguaAnimation.animationEventDelegate = BurbujasAguaAnimationEventCallback;
		mBurbujasAguaAnimation.Play();
	}

	public void BurbujasAguaAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		if ( frame.eventInfo.Equals( "burbujas" ) )
			SoundReference.Play( "Burbujas" );
	}
}
