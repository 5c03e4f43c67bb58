/*
 * Plays sounds when animation events fire, matching each event's text against a configured list.
 * It hooks the sprite's animation event delegate directly or, when a BodyExpression is set, that
 * component's arms event callback one frame after Awake.
 */
using UnityEngine;
using System.Collections;

public class EventTriggeredSound : MonoBehaviour
{
	
	[System.Serializable]
	public class EventSoundRelation 
	{
		public string mEventName = string.Empty;
		public string mSound = string.Empty;
	}
	
	public tk2dAnimatedSprite mSprite;	
	public BodyExpression mBodyExpression;
	public EventSoundRelation[] mRelations;
	
	private void Awake () 
	{
		if(mSprite == null) {
			return;
		}
		
		if(mBodyExpression != null) {
			StartCoroutine("AddEventDelegate");
		}
		else
		{
			mSprite.animationEventDelegate = 
				new tk2dAnimatedSprite.AnimationEventDelegate(EventsDelegate);
		}
	}
	
	private IEnumerator AddEventDelegate()
	{
		yield return null;
		mBodyExpression.AddEventCallback(new BodyExpression.ArmsAnimationEventCallback(ArmsEventCallback));
	}

	public void ArmsEventCallback(string eventInfo)
	{
		tk2dSpriteAnimationFrame f = new tk2dSpriteAnimationFrame();
		f.eventInfo = eventInfo;
		// Wraps the text in a frame so both event sources share one matching path.
		EventsDelegate(null, null, f, 0);
	}
	
	public void EventsDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// Events are ignored while the sprite is hidden, and the first matching relation wins.
		if(!mSprite.renderer.enabled) {
			return;
		}
		
		for(int i = 0; i < mRelations.Length; i++) {
			if(mRelations[i].mEventName == frame.eventInfo) {
				SoundReference.Play(mRelations[i].mSound);
				return;
			}
		}
	}
}
