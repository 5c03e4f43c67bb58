/*
 * Base eyebrow controller that plays clips on the tk2dAnimatedSprite of its own object, cached by
 * Startup, which must run first. Expressions change through paired forward/backward clips in
 * mTransitionAnimations, indexed by the expression's integer value minus one; NEUTRO is the
 * resting state and is never used as an index. Subclasses override these methods to move the
 * eyebrow instead of playing clips.
 */
using UnityEngine;

public class EyebrowControl : MonoBehaviour {

	[System.Serializable]
	public class Transition
	{
		public string mForward;
		public string mBackward;
	}

	public Transition[] mTransitionAnimations;
	public FacialExpression.Expressions mStartExpression;
	
	protected FacialExpression.Expressions mvCurrentExpression;
	
	protected tk2dAnimatedSprite mvSprite;
	protected int mvStartSprite;
	
	protected FacialExpression.Expressions mvPendingExpression;

	public virtual void Startup ()
	{
		mvSprite = GetComponent<tk2dAnimatedSprite>();
		if(mvSprite == null) return;
		mvStartSprite = mvSprite.spriteId;
	}
	
	public virtual void Play (string animation)
	{
		if(mvSprite == null || string.IsNullOrEmpty(animation)) return;
		
		mvSprite.Play(animation);
	}
	
	public virtual void Play (string animation, tk2dAnimatedSprite.AnimationEventDelegate eventDelegate, tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		if(mvSprite == null || string.IsNullOrEmpty(animation)) return;
		
		// Replaces any delegates already set on the sprite.
		mvSprite.animationEventDelegate = eventDelegate;
		mvSprite.animationCompleteDelegate = completeDelegate;
		mvSprite.Play(animation);
	}
	
	public virtual void SetExpression (FacialExpression.Expressions expression)
	{
		// Requests are ignored while a clip is still playing or when the expression is already
		// current.
		if(mvSprite == null || mvSprite.Playing || expression == mvCurrentExpression) return;
		
		// From a non-neutral expression, the current expression's backward clip plays first. Going
		// A to B plays A backward, then CompletionDelegate plays B forward; going to NEUTRO stops
		// after the backward clip.
		if(mvCurrentExpression != FacialExpression.Expressions.NEUTRO)
		{
			if(expression == FacialExpression.Expressions.NEUTRO)
			{
				if(string.IsNullOrEmpty(mTransitionAnimations[(int)mvCurrentExpression - 1].mBackward)) return;
				
				mvSprite.Play(mTransitionAnimations[(int)mvCurrentExpression - 1].mBackward);
				mvCurrentExpression = expression;
			}
			else
			{
				if(string.IsNullOrEmpty(mTransitionAnimations[(int)mvCurrentExpression - 1].mBackward)) return;
				
				mvSprite.animationCompleteDelegate = CompletionDelegate;
				mvSprite.Play(mTransitionAnimations[(int)mvCurrentExpression - 1].mBackward);
				// Current and pending are set at once, before B's forward clip has started.
				mvPendingExpression = mvCurrentExpression = expression;
			}
		}
		else
		{
			if(string.IsNullOrEmpty(mTransitionAnimations[(int)expression - 1].mForward)) return;
			
			mvSprite.Play(mTransitionAnimations[(int)expression - 1].mForward);
			mvCurrentExpression = expression;
		}
	}
	
	public virtual void CompletionDelegate (tk2dAnimatedSprite sprite, int id)
	{
		if(mvSprite == null) return;
		
		//after the expression is over, transition to the new expression
		if(string.IsNullOrEmpty(mTransitionAnimations[(int)mvPendingExpression - 1].mForward)) return;
		
		mvSprite.Play(mTransitionAnimations[(int)mvPendingExpression - 1].mForward);
		// Cleared so later clips don't trigger the pending transition again.
		mvSprite.animationCompleteDelegate = null;
	}
	
	public virtual void Cancel ()
	{
		if(mvSprite == null) return;
		
		mvSprite.Stop();
		mvCurrentExpression = mStartExpression;
		// Shows frame 0 of the first forward clip if the sprite has that clip; otherwise restores
		// the sprite id captured in Startup.
		if(mTransitionAnimations[0].mForward.Length > 0 && mvSprite.GetClipByName(mTransitionAnimations[0].mForward) != null)
		{
			if(string.IsNullOrEmpty(mTransitionAnimations[0].mForward)) return;
			
			mvSprite.Play(mTransitionAnimations[0].mForward);
			mvSprite.Stop();
			mvSprite.SetFrame(0);
		}
		else
		{
			mvSprite.SetSprite(mvStartSprite);
		}
	}
	
	public virtual void Flip()
	{
		Vector3 position = transform.localPosition;
		// Mirrors depth by negating local z.
		position.z *= -1;
		transform.localPosition = position;
	}
	
	public virtual void SetRenderStatus (bool status)
	{
		if(renderer == null) return;
		
		renderer.enabled = status;
	}
}
