using UnityEngine;

public class ArmsControl : MonoBehaviour
{
	// Optional transform to the secondary animation. Assign only if needed.
	public Transform mSecondaryTransform = null;
	
	// Prefix to append in the secondary sprite to make it "sync".
	public string mSecondaryAnimPrefix = "B";
	
	// Animation to play when calling cancel.
	private string mOnCancelAnimation = string.Empty;

	// Internal variables to hold the sprite components.
    private tk2dAnimatedSprite mvArmsSprite = null;
	private tk2dAnimatedSprite mvSecondarySprite = null;

	public void SetOnCancelAnimation(string cancelAnimation)
	{
		mOnCancelAnimation = cancelAnimation;
	}
	
	// Gets the sprite components of the arms.
	public void Startup()
	{
		mvArmsSprite = GetComponent<tk2dAnimatedSprite>();
		if(mSecondaryTransform != null)
			mvSecondarySprite = mSecondaryTransform.GetComponent<tk2dAnimatedSprite>();
	}

	// Stops the current animation, and displays the pose of the provided animation.
	public void Cancel(string baseAnimation)
	{
		if (mvArmsSprite == null)
			return;

		mvArmsSprite.animationEventDelegate = null;
		mvArmsSprite.animationCompleteDelegate = null;
		mvArmsSprite.Play(baseAnimation);
		mvArmsSprite.Stop();
		mvArmsSprite.SetFrame(0);
		
		if(mvSecondarySprite != null)
		{
			mvSecondarySprite.Play(mSecondaryAnimPrefix + baseAnimation);
			mvSecondarySprite.Stop();
			mvSecondarySprite.SetFrame(0);
		}
		
		if(!string.IsNullOrEmpty(mOnCancelAnimation))
		{
			mvArmsSprite.Play(mOnCancelAnimation);
		}
	}
	
	// Sets a new delegate function on the animation's event.
	public void SetAnimationEventDelegate(tk2dAnimatedSprite.AnimationEventDelegate delegateFunction)
	{
		if (mvArmsSprite == null)
			return;

		mvArmsSprite.animationEventDelegate = delegateFunction;
	}
	
	// Sets a new delegate function on the animation's complete event.
	public void SetAnimationCompleteDelegate(tk2dAnimatedSprite.AnimationCompleteDelegate delegateFunction)
	{
		if (mvArmsSprite == null)
			return;

		mvArmsSprite.animationCompleteDelegate = delegateFunction;
	}
	
	// Asks to play a new animation and provides a new delegate functions for the animation events.
	public void Play(string animation, tk2dAnimatedSprite.AnimationEventDelegate eventDelegate, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		if (mvArmsSprite == null) return;

		// This condition is needed for poses without Animation, pretty much direct transitions.
		if (animation.Length == 0)
		{
			if(completeDelegate != null)
				completeDelegate(mvArmsSprite, 0);
			if(!string.IsNullOrEmpty(mOnCancelAnimation))
			{
				mvArmsSprite.Play(mOnCancelAnimation);
			}
			return;
		}

		mvArmsSprite.animationEventDelegate = eventDelegate;
		mvArmsSprite.animationCompleteDelegate = completeDelegate;
		
		mvArmsSprite.SetFrame(0);
		mvArmsSprite.Play(animation);
		
		if(mvSecondarySprite != null)
		{
			mvSecondarySprite.SetFrame(0);
			mvSecondarySprite.Play(mSecondaryAnimPrefix + animation);
		}
	}
	
	// Inverts the depth of the arms.
	public void Flip()
	{
		Vector3 position = transform.localPosition;
        position.z *= -1;
        transform.localPosition = position;
	}
	
    // Shows or hides the arms renderer.
    public void SetRenderStatus(bool visible)
    {
        if (renderer == null) return;

        renderer.enabled = visible;
    }
}
