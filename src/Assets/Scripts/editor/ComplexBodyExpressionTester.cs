/*
 * Test component whose Callback plays the "Eructo" mouth animation on a character fetched by name
 * from the cinematic interface manager. Start and both tk2d delegate methods have empty bodies.
 */
using UnityEngine;

public class ComplexBodyExpressionTester : MonoBehaviour {
    public AudioClip audioclip;

	// Use this for initialization
	void Start () {
	}

    public void Callback() {
        CharacterCinematicInterfaceManager.GetCharacter("Matt").mBodyParts.mMouthControl.PlayAnimation("Eructo");
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId) {
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
    }
}
