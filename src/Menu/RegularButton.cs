/*
 * Forwards a click as a Unity message to a set target, passing this button's transform and a
 * string payload, and can show or hide the button.
 */
using UnityEngine;
public class RegularButton : MenuButton 
{	
	public Transform mTargetTransform;	
	public Renderer mExtraRenderer;

	public string mMessageString			 = string.Empty;
	public string mMessageData				 = string.Empty;
	
	public class MessageData
	{
		public Transform mT = null;
		public string mData = string.Empty;

		public MessageData(Transform t,string data)
		{
			mT = t;
			mData = data;
		}
	}

	public override void  Execute()
	{
		// SendMessage calls the method named mMessageString on every script of the target's
		// GameObject.
		mTargetTransform.SendMessage(mMessageString, new MessageData(transform, mMessageData));
	}
	
	public void SetVisible(bool state)
	{
		if (renderer != null)
		{
			renderer.enabled = state;
		}
		
		if (collider != null)
		{
			collider.enabled = state;
		}
		
		if (mExtraRenderer != null)
		{
			mExtraRenderer.enabled = state;
		}
	}

	/// <summary>
	/// Unlike SetVisible, this touches every renderer in the hierarchy, including this object's own
	/// renderer, but leaves colliders alone.
	/// </summary>
	public void SetRenderers(bool state)
	{
		Renderer[] tempRenderers = GetComponentsInChildren<Renderer>();
		for (int tI = 0; tI < tempRenderers.Length; tI++)
		{
			tempRenderers[tI].enabled = state;
		}
	}
}
