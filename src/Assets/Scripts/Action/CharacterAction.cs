/*
 * Scripted actions that drive the player character. Each instance stores one Mode plus generic
 * slots (mBoolean, mInt, mString, mPositions) whose meaning depends on that mode; the matching
 * constructor fills them. Execute dispatches on mMode to a private handler that calls into
 * CharacterController2D, Inventory or SkinSwitch. The handler then ends the action in one of three
 * ways: through a completion callback when mWaitForActionEnd is set, through a delayed end
 * registered with GameData, or with an immediate OnFinish. SkipExecute jumps a mode straight to
 * its end state, and WriteToXml/ReadFromXml persist the same slots in one fixed element order.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterAction : IAction 
{
	/// <summary>
	/// Selects which handler Execute runs and how the generic fields are read. Values are persisted
	/// as their integer, so reordering or inserting members changes what previously saved data
	/// loads as.
	/// </summary>
	[Serializable]
	public enum Mode
	{
		ANIMATION,
		POSITION,
		PATH,
		DESTINATION,
		INVENTORY,
		BLOCK,
		PICKUP_EVENT,
		CINEMATIC_ANIM,
		TALK_POSITION,
		GETCLOSER,
		LOOK_TO,
		SWITCH_TO_TALK,
		PUPILS2NAME,
		CLEAR_PATH,
        SET_SKIN,
        STARE_AT_NPC
	}
	
	/// <summary>
	/// Stored in mInt for PICKUP_EVENT. PickupMode matches HIGH and LOW explicitly and treats every
	/// other value, MED included, as the medium pickup.
	/// </summary>
	public enum PickupHeight
	{
		HIGH,
		MED,
		LOW
	}

	/// <summary>
	/// Stored as an int in mInt for LOOK_TO and mapped to a talk-look animation event by
	/// ExecuteLookTo.
	/// </summary>
	[Serializable]
	public enum LookDirections
	{
		FRONT_LEFT,
		FRONT_RIGHT,
		BACK_LEFT,
		BACK_RIGHT
	}
	
	public Mode mMode;
	/// <summary>
	/// Mode-dependent flag: stop-character for ANIMATION, let-player-break for the movement
	/// constructors, carry versus drop for INVENTORY, block for BLOCK, and switch-when-finished for
	/// CINEMATIC_ANIM.
	/// </summary>
	public bool mBoolean = false;
	/// <summary>
	/// Mode-dependent integer: talk direction, inventory object index, pickup height or look
	/// direction. It stays -1 when the constructor sets none.
	/// </summary>
	public int mInt = -1;
	/// <summary>
	/// Clip name, skin name, or the name used for pupil or eye lookup, depending on mode.
	/// </summary>
	public string mString = string.Empty;
    /// <summary>
    /// Null for modes built without a point. Single-point modes read index 0, PATH uses the whole
    /// array, and GETCLOSER reads index 0's z as the approach distance.
    /// </summary>
    public Vector3[] mPositions;
	/// <summary>
	/// Set by SkipExecute so that a movement callback arriving later removes the action instead of
	/// finishing it.
	/// </summary>
	private bool mvCancelled = false;
	
	public CharacterAction(Mode mode)
	{ 
		mMode = mode;
	}
	
    /// <summary>
    /// A lone name always yields PUPILS2NAME; the (string, Mode) overload covers the other string
    /// modes, such as SET_SKIN or STARE_AT_NPC.
    /// </summary>
    public CharacterAction(string name) 
	{
		mString = name;
		mMode = Mode.PUPILS2NAME;
    }

	public CharacterAction(string name, Mode mode) 
	{
		mString = name;
		mMode = mode;
    }
	
	/// <summary>
	/// A string followed by a bool means ANIMATION, while the (bool, string) overload below means
	/// CINEMATIC_ANIM, so argument order picks the mode.
	/// </summary>
	public CharacterAction(String clip, bool stopCharacter)
	{
		mString = clip;
        mBoolean = stopCharacter;
        mMode = Mode.ANIMATION;
	}
	
	/// <summary>
	/// Single-point constructor for modes that read mPositions[0], such as POSITION, DESTINATION or
	/// GETCLOSER. For GETCLOSER the point's z carries the approach distance rather than a depth.
	/// </summary>
	public CharacterAction(Vector3 point, Mode mode, bool letPlayerBreak = false)
	{
        mPositions = new Vector3[1];
		mPositions[0] = point;
		mBoolean = letPlayerBreak;
        mMode = mode;
	}
	
	public CharacterAction(Controller2D.TalkDirection talkMode, Vector3 point)
	{
        mPositions = new Vector3[1];
		mPositions[0] = point;
        mInt = (int)talkMode;
		mMode = Mode.TALK_POSITION;
	}
	
	public CharacterAction(bool carry, int objIndex)
	{
		mBoolean = carry;
		mInt = objIndex;
		mMode = Mode.INVENTORY;
	}
	
	/// <summary>
	/// Copies the caller's array element by element, so later edits to that array don't reach this
	/// action. A null path throws on path.Length.
	/// </summary>
	public CharacterAction(Vector3[] path, bool letPlayerBreak = false)
	{
		mPositions = new Vector3[path.Length];
		mMode = Mode.PATH;
		for (int i = path.Length - 1; i >= 0; --i)
		{
			mPositions[i] = path[i];
		}
		
		mBoolean = letPlayerBreak;
	}
	
	public CharacterAction(bool  block)
	{
		mBoolean = block;
		mMode = Mode.BLOCK;
	}
	
	/// <summary>
	/// height is expected to be a PickupHeight value cast to int.
	/// </summary>
	public CharacterAction(int height, Vector3 position )
	{
		mMode = Mode.PICKUP_EVENT;
        mPositions = new Vector3[1];
		mPositions[0] = position;
		mInt = height;
	}
	
	public CharacterAction(bool switchWhenFinished, string clipName)
	{
		mMode = Mode.CINEMATIC_ANIM;
		mString = clipName;
		mBoolean = switchWhenFinished;
	}
	
	public CharacterAction(LookDirections lookDirection)
	{
		mMode = Mode.LOOK_TO;
		mInt = (int)lookDirection;
	}
	
	/// <summary>
	/// Starts from an arbitrary mode and then overwrites every public slot. mPositions gets a new
	/// array so the clone and the original don't share it, and mvCancelled is not copied, so a
	/// clone starts uncancelled.
	/// </summary>
	public override IAction Clone()
	{
		CharacterAction ret = new CharacterAction(Mode.SWITCH_TO_TALK);
		ret.mMode = mMode;
		ret.mInt = mInt;
		ret.mString = mString;
		ret.mBoolean = mBoolean;
		if (mPositions != null)
		{
	        ret.mPositions = new Vector3[mPositions.Length];
	        for (int c = 0; c < mPositions.Length; c++)
			{
	            ret.mPositions[c] = mPositions[c];
			}
		}
		IAction p = ret;
		BaseClone(ref p);
		return ret;
		
	}
	
	public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
	{
		// A DESTINATION that ActionManager reports as already running returns before base.Execute,
		// so a repeated trigger neither restarts the walk nor runs the base logic again.
		if ((mMode == Mode.DESTINATION) && (ActionManager.IsActionRunning(this)))
		{
			return;
		}
		
		base.Execute(eventMode, parentEventID, zone);
		
		if (mMode == Mode.ANIMATION)
		{
			AnimationMode();
		}
		else if (mMode == Mode.POSITION)
		{
			PositionMode();
		}
		else if (mMode == Mode.PATH)
		{
			PathMode();
		}
		else if (mMode == Mode.DESTINATION)
		{
			DestinationMode();
		}
		else if (mMode == Mode.INVENTORY)
		{
			InventoryMode();
		}
		else if (mMode == Mode.BLOCK)
		{
			BlockMode();
		}
		else if (mMode == Mode.PICKUP_EVENT)
		{
			PickupMode();
		}
		else if (mMode == Mode.CINEMATIC_ANIM)
		{
			CinematicPlayMode();
		}
		else if (mMode == Mode.TALK_POSITION)
		{
			TalkPositionMode();
		}
		else if (mMode == Mode.GETCLOSER)
		{
			GetCloserMode();
		}
		else if (mMode == Mode.LOOK_TO)
		{
			LookToMode();
		}
		else if (mMode == Mode.SWITCH_TO_TALK)
		{
			SwitchToTalkMode();
		}
		else if (mMode == Mode.PUPILS2NAME)
		{
			PupilsFollow();
		}
		else if (mMode == Mode.CLEAR_PATH)
		{
			ClearPathMode();
		}
		else if (mMode == Mode.SET_SKIN)
		{
			SetSkinMode();
        }
        else if (mMode == Mode.STARE_AT_NPC)
        {
            StareMode();
        }
		
	}

	/// <summary>
	/// Handlers below share one ending. With mWaitForActionEnd, the controller's callback calls
	/// OnFinish. Otherwise the action ends after mEndWaitSeconds through GameData, or at once when
	/// that value is zero or negative.
	/// </summary>
	private void AnimationMode()
	{
		if (mWaitForActionEnd)
		{
			CharacterController2D.sInstance.SetAnimation(mString, mBoolean, OnFinish, false);
		}
		else
		{
			CharacterController2D.sInstance.SetAnimation(mString, mBoolean, null, false);
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}
	}

	private void PositionMode()
	{
		
		CharacterController2D.sInstance.SetPosition(mPositions[0]);
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}
		
	}	

	private void PathMode()
	{
		// Waiting goes through FinishForcedMovementCallback rather than OnFinish, so a cancelled
		// or skipped walk removes the action instead of finishing it.
		if (mWaitForActionEnd)
		{
			CharacterController2D.sInstance.SetPath(mPositions, mBoolean, FinishForcedMovementCallback);
		}
		else
		{
			CharacterController2D.sInstance.SetPath(mPositions, mBoolean, null);
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}		
	}

	private void DestinationMode()
	{
		if (CharacterController2D.sInstance.IsInTalkMode())
		{
		}
		
		if (mWaitForActionEnd)
		{
			CharacterController2D.sInstance.ForceDestination(mPositions[0], mBoolean, false, FinishForcedMovementCallback);			
		}
		else
		{
			CharacterController2D.sInstance.ForceDestination(mPositions[0], mBoolean, false);
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}		
	}

	/// <summary>
	/// Only carrying while the inventory is already open hands OnFinish to CarryObject, and that
	/// path ignores mEndWaitSeconds. Dropping, or carrying while the inventory is closed, acts
	/// immediately and then uses the usual delay-or-finish ending.
	/// </summary>
	private void InventoryMode()
	{
		if (Inventory.IsOpen() && mBoolean)
		{
			Inventory.GetInstance().CarryObject(mInt, OnFinish);
		}
		else
		{
			if (mBoolean)
			{
				Inventory.GetInstance().CarryObject(mInt);
			}
			else
			{
				Inventory.GetInstance().DropObject(mInt);
			}			
			
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}		
	}

	private void BlockMode()
	{
		// SetStatus receives the inverse of mBoolean, so a block value of true passes false.
		CharacterController2D.GetCharacter().SetStatus(!mBoolean);
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}
	}

	/// <summary>
	/// Picks one of twelve pickup events from the character's position relative to the target and
	/// from the height. Example: character at (5,2), target at (3,4): 5 &gt; 3 and 2 &lt; 4 select
	/// BACK_LEFT, and mInt 2 (LOW) gives LOW_BACK_LEFT_PICKUP. Equal x falls to RIGHT and equal y
	/// to FRONT.
	/// </summary>
	private void PickupMode()
	{
		Vector3 objpos = CharacterController2D.GetCharacter().transform.position;
		CharacterAnimationManager.EventMode mode = CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP;
		if (objpos.x > mPositions[0].x)
		{
			if (objpos.y < mPositions[0].y)
			{
				if (mInt == (int)PickupHeight.HIGH)
				{
					mode = CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP;
				}
				else if (mInt == (int)PickupHeight.LOW)
				{
					mode = CharacterAnimationManager.EventMode.LOW_BACK_LEFT_PICKUP;
				}
				else
				{
					mode = CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP;
				}
			}
			else 
			{
				if (mInt == (int)PickupHeight.HIGH)
				{
					mode = CharacterAnimationManager.EventMode.HIGH_FRONT_LEFT_PICKUP;
				}
				else if (mInt == (int)PickupHeight.LOW)
				{
					mode = CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP;
				}
				else
				{
					mode = CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP;
				}
			}
		}
		else 
		{
			if (objpos.y < mPositions[0].y)
			{
				if (mInt == (int)PickupHeight.HIGH)
				{
					mode = CharacterAnimationManager.EventMode.HIGH_BACK_RIGHT_PICKUP;
				}
				else if (mInt == (int)PickupHeight.LOW)
				{
					mode = CharacterAnimationManager.EventMode.LOW_BACK_RIGHT_PICKUP;
				}
				else
				{
					mode = CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP;
				}
			}
			else 
			{
				if (mInt == (int)PickupHeight.HIGH)
				{
					mode = CharacterAnimationManager.EventMode.HIGH_FRONT_RIGHT_PICKUP;
				}
				else if (mInt == (int)PickupHeight.LOW)
				{
					mode = CharacterAnimationManager.EventMode.LOW_FRONT_RIGHT_PICKUP;
				}
				else
				{
					mode = CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP;
				}
			}
		}
		
		if (mWaitForActionEnd)
		{
			CharacterController2D.GetCharacter().PickUp(mode, PickupCallback);
		}
		else
		{
			CharacterController2D.GetCharacter().PickUp(mode);
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}
	}	

	/// <summary>
	/// Completion callback for PickUp; it is used only when mWaitForActionEnd is set.
	/// </summary>
	public void PickupCallback()
	{
		OnFinish();
	}
	
	private void CinematicPlayMode()
	{
		if (mWaitForActionEnd)
		{
			CharacterController2D.GetCharacter().PlayCinematic(mString, mBoolean, EndCinematicAnimationCallback);
		}
		else
		{
			CharacterController2D.GetCharacter().PlayCinematic(mString, mBoolean, null);
			if (mEndWaitSeconds > 0.0f)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
			}
			else
			{
				OnFinish();
			}			
		}
	}
	
	public void EndCinematicAnimationCallback()
	{
		OnFinish();
	}
	
	
	/// <summary>
	/// Always ends through the movement callback; mWaitForActionEnd and mEndWaitSeconds are not
	/// consulted here.
	/// </summary>
	public void TalkPositionMode()
	{
		CharacterController2D.GetCharacter().SetTalkPosition((Controller2D.TalkDirection)mInt, mPositions[0], FinishForcedMovementCallback);
	}
	
	public void GetCloserMode()
	{
		// Drops any destination callbacks already registered before this walk registers its own.
		CharacterController2D.GetCharacter().ClearDestinationCallbacks();
		Vector3 closePos = CalculateClosePosition();

		// When the zone overrides its object center, the facing in mInt is replaced by one derived
		// from that center relative to the approach point: a higher y gives FRONT, otherwise BACK,
		// and a higher x gives RIGHT, otherwise LEFT. Example: center (10,5), point (4,2) gives
		// FRONT_RIGHT. This overwrites mInt on the instance itself.
		if ((mpZone != null) && (mpZone.mOverrideObjectCenter))
		{
			if (mpZone.mObjectCenter.y > closePos.y)
			{
				if (mpZone.mObjectCenter.x > closePos.x)
				{
					mInt = (int)Controller2D.TalkDirection.FRONT_RIGHT;
				}
				else
				{
					mInt = (int)Controller2D.TalkDirection.FRONT_LEFT;
				}
			}
			else 
			{
				if (mpZone.mObjectCenter.x > closePos.x)
				{
					mInt = (int)Controller2D.TalkDirection.BACK_RIGHT;
				}
				else
				{
					mInt = (int)Controller2D.TalkDirection.BACK_LEFT;
				}
			}
		}
		
		CharacterController2D.GetCharacter().SetTalkPosition((Controller2D.TalkDirection)mInt, closePos, FinishForcedMovementCallback);
	}

	/// <summary>
	/// Returns the point at distance mPositions[0].z from the target's x and y, on the line toward
	/// the character. Example: character at (10,0), target (0,0) with z 3: dir (1,0), result
	/// (3,0,0). If the character stands on the target, Normalize leaves dir at zero and the target
	/// itself is returned.
	/// </summary>
	private Vector3 CalculateClosePosition()
	{
		Vector3 ret = CharacterController2D.GetCharacter().transform.position;
		Vector2 dir = new Vector2(ret.x - mPositions[0].x, ret.y - mPositions[0].y);
		dir.Normalize();
        ret.x = mPositions[0].x + (dir.x * mPositions[0].z);
        ret.y = mPositions[0].y + (dir.y * mPositions[0].z);		
		// z is forced to 0 whatever the character's z is.
		ret.z = 0.0f;
		DebugDraw.DrawCross(ret, 60.0f, Color.white, 10.0f);
		return ret;
	}
	
	public void LookToMode()
	{
		if (CharacterController2D.sInstance == null)
		{
			Debug.Log("Error: no character");
			return;
		}
		// Ends by the delay-or-finish pattern; no animation callback is awaited.
		ExecuteLookTo();	
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{		
			OnFinish();
		}
	}
	
	/// <summary>
	/// Shared by LookToMode and SkipExecute. An mInt outside the four LookDirections values sends
	/// no event.
	/// </summary>
	private void ExecuteLookTo()
	{
		switch((LookDirections)mInt)
		{
			case LookDirections.BACK_LEFT:
				CharacterController2D.sInstance.mAnimationMgr.SendEvent(CharacterAnimationManager.EventMode.TALK_LOOK_BACK_LEFT);
				break;
			case LookDirections.BACK_RIGHT:
				CharacterController2D.sInstance.mAnimationMgr.SendEvent(CharacterAnimationManager.EventMode.TALK_LOOK_BACK_RIGHT);
				break;
			case LookDirections.FRONT_LEFT:
				CharacterController2D.sInstance.mAnimationMgr.SendEvent(CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_LEFT);
				break;
			case LookDirections.FRONT_RIGHT:
				CharacterController2D.sInstance.mAnimationMgr.SendEvent(CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_RIGHT);
				break;
		}
	}
	
	/// <summary>
	/// Without a character the action finishes at once; otherwise it ends only when SwitchToTalk
	/// invokes SwitchCallback.
	/// </summary>
	private void SwitchToTalkMode()
	{
		if (CharacterController2D.GetCharacter() != null)
		{
			CharacterController2D.GetCharacter().SwitchToTalk(mpEventMode, mpZone, SwitchCallback);
		}
		else
		{
			OnFinish();
		}
	}
	
	private void SwitchCallback()
	{
		OnFinish();
	}
	
	private void PupilsFollow()
	{
		CharacterController2D.GetCharacter().PupilsFollow(mString);
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}
	}
	
	private void ClearPathMode()
	{
		CharacterController2D.GetCharacter().CancelPath();
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}
	}
	
	/// <summary>
	/// When waiting, the delay is the time SetSkin returns plus 0.1 seconds. Without a SkinSwitch
	/// the time stays 0, giving 0.1 seconds. Example: SetSkin returning 0.5 ends the action after
	/// 0.6 seconds. Without waiting, the usual delay-or-finish ending applies.
	/// </summary>
	private void SetSkinMode()
	{
		SkinSwitch skin = CharacterController2D.GetCharacter().GetComponent<SkinSwitch>();
		float time = 0.0f;
		if (skin != null)
		{
			time = skin.SetSkin(mString, false);		
		}
		if (mWaitForActionEnd)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, time + 0.1f);	
		}
		else if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}
	}
	
	/// <summary>
	/// An unknown name leaves the pupils unchanged, but the action still ends normally.
	/// </summary>
	private void StareMode()
	{
		Transform dude = DialogAction.GetEyeTransform(mString);
		
		if (dude != null)
		{
			CharacterController2D.GetCharacter().PupilsFollow(dude);
		}
		
		if (mEndWaitSeconds > 0.0f)
		{
			GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);	
		}
		else
		{
			OnFinish();
		}

	}
	
	
	/// <summary>
	/// Puts each mode straight into its end state: positions are set directly, paths are cancelled,
	/// and inventory and block changes are applied. mvCancelled is set first so that any movement
	/// callback arriving afterward removes the action. Modes without a case, such as PICKUP_EVENT
	/// and STARE_AT_NPC, do nothing beyond base.SkipExecute.
	/// </summary>
	public override void SkipExecute() 
	{
		base.SkipExecute();
		mvCancelled = true;
		switch (mMode)
		{
			case Mode.ANIMATION:
				break;
			case Mode.POSITION:
				CharacterController2D.sInstance.SetPosition(mPositions[0]);
				break;
			case Mode.PATH:
				CharacterController2D.sInstance.CancelPath();
				// A skipped path ends at its last waypoint.
				CharacterController2D.sInstance.SetPosition(mPositions[mPositions.Length - 1]);
				break;
			case Mode.DESTINATION:
				CharacterController2D.sInstance.CancelPath();
				CharacterController2D.sInstance.SetPosition(mPositions[0]);
				break;
			case Mode.INVENTORY:
				if (mBoolean)
				{
					Inventory.GetInstance().CarryObject(mInt);
				}
				else
				{
					Inventory.GetInstance().DropObject(mInt);			
				}
				break;
			case Mode.BLOCK:
				CharacterController2D.GetCharacter().SetStatus(!mBoolean);
				break;
			case Mode.CINEMATIC_ANIM:
				break;
			case Mode.TALK_POSITION:
				CharacterController2D.GetCharacter().SetPosition(mPositions[0]);
				CharacterController2D.GetCharacter().SetTalkDirection((Controller2D.TalkDirection)mInt, false);
				break;
			case Mode.GETCLOSER:
				CharacterController2D.sInstance.CancelPath();
				// Recomputes the approach point from the character's current location and places
				// the character there.
				CharacterController2D.GetCharacter().SetPosition(CalculateClosePosition());
				break;
			case Mode.LOOK_TO:
				ExecuteLookTo();
				break;
			case Mode.SWITCH_TO_TALK:
				// Switches the puppet to the opposite of its current talk state in one step.
				CharacterController2D.GetCharacter().FastPuppetSwitch(!CharacterController2D.GetCharacter().IsInTalkMode(), mpEventMode, mpZone);
				break;
			case Mode.PUPILS2NAME:
				CharacterController2D.GetCharacter().PupilsFollow(mString);
				break;
			case Mode.CLEAR_PATH:
				CharacterController2D.GetCharacter().CancelPath();
				break;
			case Mode.SET_SKIN:
				SkinSwitch skin = CharacterController2D.GetCharacter().GetComponent<SkinSwitch>();
				if (skin != null)
				{
					skin.SetSkin(mString, false);
				}
				break;
		}
	}
	
	/// <summary>
	/// A CLICK abort leaves the action running. Any other skip mode applies the end state through
	/// SkipExecute before the base abort handling.
	/// </summary>
	public override void OnAbort(SkipMode mode) 
	{
		if (mode == SkipMode.CLICK)
		{
			
		}
		else
		{
			SkipExecute();
			base.OnAbort(mode);
		}
	}
	
	/// <summary>
	/// Finishes only when the controller did not report cancellation and SkipExecute has not run.
	/// Otherwise the action is just removed from ActionManager without OnFinish.
	/// </summary>
	public void FinishForcedMovementCallback(bool cancelled)
	{
		if (!cancelled && !mvCancelled)
		{
			OnFinish();
		}
		else
		{
			ActionManager.RemoveAction(this);
		}
	}	
	
	
	/// <summary>
	/// Debug text built from the mode name, the base description, and then the fields that mode
	/// uses. PATH shows only its first point, and modes without a case add nothing more.
	/// </summary>
	public override string GetDescription()
	{
		string ret = string.Empty;
		ret = mMode.ToString();
		ret += ' ';
		ret += base.GetDescription();
		switch(mMode)
		{
			case Mode.ANIMATION:
				ret += ' ';
				ret += mString;
				break;
			case Mode.POSITION:
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.PATH:
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.DESTINATION:
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.INVENTORY:
				ret += ' ';
				ret += mInt;
				ret += ' ';
				ret += mBoolean;
				break;
			case Mode.BLOCK:
				ret += ' ';
				ret += mBoolean;
				break;
			case Mode.PICKUP_EVENT:
				ret += ' ';
				ret += mInt;
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.CINEMATIC_ANIM:
				ret += ' ';
				ret += mString;
				ret += ' ';
				ret += mBoolean;
				break;
			case Mode.TALK_POSITION:
				ret += ' ';
				ret += mInt;
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.GETCLOSER:
				ret += ' ';
				ret += mPositions[0];
				break;
			case Mode.LOOK_TO:
				ret += ' ';
				ret += mInt;
				break;
			case Mode.PUPILS2NAME:
				ret += ' ';
				ret += mString;
				break;
			case Mode.CLEAR_PATH:
				break;
            case Mode.SET_SKIN:
				ret += ' ';
				ret += mString;
				break;
		}
		return ret;
	}
	
	/// <summary>
	/// Writes mMode, mInt, mString and mBoolean, then a Positions element whose n attribute holds
	/// the count. ReadFromXml reads in exactly this order, so the two must change together. A null
	/// or empty mPositions is written as n = 0.
	/// </summary>
	public override void WriteToXml()
	{
		Persistence p = Persistence.GetInstance();
		p.StartElement("CharacterAction");
		base.WriteToXml();
		p.WriteString("mMode", (int)mMode);
		p.WriteString("mInt", mInt);
		p.WriteString("mString", mString);
		p.WriteString("mBoolean", mBoolean);
		if (mPositions != null && mPositions.Length > 0)
		{
			p.StartElement("Positions", "n", mPositions.Length.ToString());
			for (int i = 0; i < mPositions.Length; ++i)
			{
				p.WriteString("p" + i.ToString(), mPositions[i]);
			}
			p.EndElement();
		}
		else
		{
			p.StartElement("Positions", "n", "0");
			p.EndElement();
		}
		
		p.EndElement();
	}
	
	/// <summary>
	/// A zero count still allocates an empty array, so a loaded action never has a null mPositions;
	/// ReadNext then steps past the empty Positions element.
	/// </summary>
	public static CharacterAction ReadFromXml()
	{
		CharacterAction ret = new CharacterAction(Mode.SWITCH_TO_TALK);
		Persistence p = Persistence.GetInstance();
		ret.mMode = (Mode)int.Parse(p.ReadElementValue("mMode"));
		ret.mInt = int.Parse(p.ReadElementValue("mInt"));
		ret.mString = p.ReadElementValue("mString");
		// Only the exact text "0" reads as false; any other value becomes true.
		ret.mBoolean = p.ReadElementValue("mBoolean") == "0" ? false : true;
		p.MoveToNextElement("Positions");
		int numPos = int.Parse(p.GetAttribute("n"));
		ret.mPositions = new Vector3[numPos];
		if (numPos > 0)
		{
			for (int i = 0; i < numPos; ++i)
			{
				// Points are stored as child elements named p0 to p(n-1) and parsed with
				// Helpers.ParseVector3.
				ret.mPositions[i] = Helpers.ParseVector3(p.ReadElementValue("p" + i.ToString()));
			}
		}
		else
		{
			p.ReadNext();
		}
		return ret;
	}
}
