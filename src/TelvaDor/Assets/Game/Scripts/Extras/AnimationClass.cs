/*
 * Base MonoBehaviour whose virtual PlayAnimationClass does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class AnimationClass : MonoBehaviour
{
	public virtual void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		
	}
}
