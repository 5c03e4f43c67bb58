/*
 * A portal that, when clicked, disables itself and runs a persisted event. After the event, a
 * climb-down sprite animation plays in place of the character. Animation events flip, offset and
 * rescale the sprite and start or stop a walk toward mWalkTarget. The end of the clip records
 * mUsedLadderVariable, changes level and swaps the state of two zones.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GoToStreetControl : Portal
{
	public tk2dAnimatedSprite mRandalSprite;
	public CharacterController2D mCharacterController2D;
	public string mRandalAnimation = "BajarEscalera";
	public float mWalkFrames = 12.0f;
	public Vector3 mWalkTarget = Vector3.zero;
	public string mUsedLadderVariable = "escalera_callejon_usada";
	public string mVentanaRandalID = "portal_dormitorioRandal_escalera";
	public string mVentanaRandalObjetoID = "portalobj_dormitorio_escalera";
	
	public override bool LeftClickDown(IEvent.EventMode eventMode)
	{
		if(mStatus == false)
			return false;
		SetStatus(false);
		
		Persistence.GetEvent(708118).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(MonologCallback), null);
		
		return true;
	}
	
	public void MonologCallback(bool aborted)
	{
		StartCoroutine("MonologCoroutine");
	}
	
	IEnumerator MonologCoroutine()
	{
		mCharacterController2D.FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		
		// The short wait puts the renderer swap on a later frame than the puppet switch.
		yield return new WaitForSeconds(0.01f);
		
		mCharacterController2D.SetRendererStatus(false);
		mRandalSprite.renderer.enabled = true;
		
		InputManager.Lock(1);
		
		mRandalSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(EndCallback);
		mRandalSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventCallback);
		mRandalSprite.Play(mRandalAnimation);
	}
	
	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		Vector3 tmpPosition = mRandalSprite.transform.position;
		
		// Event int 0 moves and shrinks the sprite and starts Walk; any other value reverses the
		// same offset and flip. The two scale factors multiply to about 1, so a pair leaves the
		// scale almost unchanged.
		if(frame.eventInt == 0)
		{
			mRandalSprite.FlipX();
			tmpPosition.x += 79.5008f;
			tmpPosition.y += 224.83679f;
			mRandalSprite.transform.position = tmpPosition;
			mRandalSprite.transform.localScale *= 0.002435061f;
			
			StartCoroutine("Walk");
		}
		else
		{
			tmpPosition.x -= 79.5008f;
			tmpPosition.y -= 224.83679f;
			mRandalSprite.transform.position = tmpPosition;
			mRandalSprite.FlipX();
			mRandalSprite.transform.localScale *= 410.66733f;
			
			StopCoroutine("Walk");
		}
	}
	
	public void EndCallback(tk2dAnimatedSprite sprite, int id)
	{
		GameData.SetVariable(mUsedLadderVariable);
		
		GameData.ChangeLevel(mNextLevel);
		IZonesManager.SetZoneStatus(mVentanaRandalID, false);
		IZonesManager.SetZoneStatus(mVentanaRandalObjetoID, true);
		
		InputManager.FreeLock();
	}
	
	IEnumerator Walk()
	{
		Vector3 velocity = mWalkTarget - mRandalSprite.transform.position;
		// Velocity is the offset divided by mWalkFrames/12 seconds: with the default 12 the offset
		// is covered in one second, with 24 in two. The loop never ends on its own; EventCallback
		// stops it.
		velocity.x /= mWalkFrames / 12.0f;
		velocity.y /= mWalkFrames / 12.0f;
		Vector3 newPosition = mRandalSprite.transform.position;
		
		while(true)
		{
			newPosition.x += velocity.x * Time.deltaTime;
			newPosition.y += velocity.y * Time.deltaTime;
			mRandalSprite.transform.position = newPosition;
			
			yield return null;
		}
	}
	
	public override void LoadAid()
	{
		// The aid gizmo is named after this portal and its ID and hidden, then AidPositioning
		// places it.
		mpAidTransform = (Transform)Instantiate(Resources.Load(kDoorAidGizmo, typeof(Transform)));
		mpAidTransform.rotation = Quaternion.Euler(0.0f, 0.0f, mCursorRotation);
		mpAidTransform.name += ("_" + name + "_" + mID);
		mpAidTransform.renderer.enabled = false;
		
		AidPositioning();
	}
	
}
