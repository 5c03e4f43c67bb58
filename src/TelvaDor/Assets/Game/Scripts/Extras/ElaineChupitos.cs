/*
 * Subclass of AnimationClass that holds a sprite, a keyable head and a clip name, but whose
 * startup method and PlayAnimationClass override are both empty.
 */
using UnityEngine;



public class ElaineChupitos : AnimationClass
{
    public tk2dAnimatedSprite mCinematicSprite;
    public KeyableElement mHead;

	public string mAnimationName = "CuerpoBebida";

	public void CinematicAnimationClassStartup()
	{
		
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		
	}
}
