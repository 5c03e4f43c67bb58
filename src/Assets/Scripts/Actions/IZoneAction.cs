/*
 * Changes one interactive zone, chosen by the string mID. The change can be its visibility,
 * position, sprite, animation, status, a timed move, an extra parameter, or picking it up as a
 * Pickable. Execute registers the action through the base class and then dispatches on mMode. Each
 * mode makes its change through IZonesManager or the zone itself. It then finishes the action at
 * once, after mEndWaitSeconds through GameData's delayed end, or, for ANIMATION and MOVE with the
 * wait flag, when the zone calls OnFinish back. SkipExecute applies the same end state with no
 * waiting, and OnAbort uses it for every skip except CLICK. Each mode reads only some of the
 * generic fields mInt, mBoolean, mFloat, mVector3 and mExtra.
 */
using UnityEngine;

[System.Serializable]
public class IZoneAction : IAction
{
    public enum Mode { VISIBILITY, POSITION, SPRITE, ANIMATION, STATUS, MOVE, EXTRA_PARAMETER, PICK_PICKABLE };

    // Constructors:
    public IZoneAction(){}

	/// <summary>
	/// mBoolean is the value used by the VISIBILITY and STATUS modes.
	/// </summary>
	public IZoneAction(string id, bool parameter, Mode mode)
	{
		mMode = mode;
		mID = id;
		mBoolean = parameter;
	}

	public IZoneAction(string id, Vector3 position)
	{
		mMode = Mode.POSITION;
		mID = id;
		mVector3 = position;
	}

	/// <summary>
	/// mInt is the sprite or animation number. mExtra names the child object whose animation is
	/// set.
	/// </summary>
	public IZoneAction(string id, int animationID, string childObjectName, Mode mode)
	{
		mMode = mode;
		mID = id;
		mInt = animationID;
        mExtra = childObjectName;
	}

	/// <summary>
	/// mFloat is the move duration passed to InteractiveZone.MoveTo.
	/// </summary>
	public IZoneAction(string id, Vector3 destination, float time)
	{
		mMode = Mode.MOVE;
		mID = id;
		mVector3 = destination;
		mFloat = time;
	}

	/// <summary>
	/// Both strings are packed into mExtra with a space between them. For example, "speed" and "2"
	/// give "speed 2".
	/// </summary>
	public IZoneAction(string id, string paramName, string paramValue)
	{
		mMode = Mode.EXTRA_PARAMETER;
		mID = id;
		mExtra = paramName + " " + paramValue;
	}

    public IZoneAction(string id)
    {
        mMode = Mode.PICK_PICKABLE;
        mID = id;
    }
    

    // Methods
    public override IAction Clone()
    {
        IZoneAction action = new IZoneAction();

        action.mMode = this.mMode;
        action.mID = this.mID;
        action.mInt = this.mInt;
        action.mBoolean = this.mBoolean;
        action.mFloat = this.mFloat;
        action.mVector3 = this.mVector3;
        action.mExtra = this.mExtra;

        // BaseClone needs an IAction-typed variable passed by ref. The temporary refers to the
        // same object, so action receives the copied base fields and children.
        IAction temp = action;
        BaseClone(ref temp);

        return action;
    }

    // Effect methods:
    public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
    {
        base.Execute(eventMode, parentEventID, zone);

        // Every case returns, so an mMode value outside the enum registers the action but never
        // finishes it.
        switch(mMode)
        {
            case Mode.VISIBILITY:
                {
                    VisibilityMode();
                    return;
                }
            case Mode.POSITION:
                {
                    PositionMode();
                    return;
                }
            case Mode.SPRITE:
                {
                    SpriteMode();
                    return;
                }
            case Mode.ANIMATION:
                {
                    AnimationMode();
                    return;
                }
            case Mode.STATUS:
                {
                    StatusMode();
                    return;
                }
            case Mode.MOVE:
                {
                    MoveMode();
                    return;
                }
            case Mode.EXTRA_PARAMETER:
                {
                    ExtraMode();
                    return;
                }
            case Mode.PICK_PICKABLE:
                {
                    PickPickable();
                    return;
                }
        }
    }

    private void VisibilityMode()
    {
        IZonesManager.SetZoneVisibility(mID, mBoolean);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void PositionMode()
    {
        IZonesManager.SetZonePosition(mID, mVector3);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void SpriteMode()
    {
        IZonesManager.SetZoneSprite(mID, mInt);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    /// <summary>
    /// If no zone object is found for mID, the animation is set through the manager and the action
    /// ends on the timer. If the zone is found and the wait flag is set, OnFinish becomes the
    /// animation callback, so the chain continues when the zone calls back and mEndWaitSeconds is
    /// not used.
    /// </summary>
    private void AnimationMode()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(zone == null)
        {
            IZonesManager.SetZoneAnimation(mID, mInt);
            if (mEndWaitSeconds > 0)
                GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
            else
                OnFinish();
            return;
        }

        if(mWaitForActionEnd)
            zone.SetAnimation(mInt, OnFinish, mExtra);
        else
        {
            zone.SetAnimation(mInt, null, mExtra);
            if (mEndWaitSeconds > 0)
                GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
            else
                OnFinish();
        }
    }

    private void StatusMode()
    {
        IZonesManager.SetZoneStatus(mID, mBoolean);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    /// <summary>
    /// Without a zone object the move falls back to PositionMode, which places the zone at the
    /// destination at once and ignores the duration in mFloat. With the wait flag, the zone calls
    /// OnFinish when the move is done.
    /// </summary>
    private void MoveMode()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if (zone == null)
        {
            PositionMode();
            return;
        }
        else
        {
            if (mWaitForActionEnd)
                zone.MoveTo(mVector3, mFloat, OnFinish);
            else
            {
                zone.MoveTo(mVector3, mFloat, null);
                if (mEndWaitSeconds > 0)
                    GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
                else
                    OnFinish();
            }
        }
    }

    private void ExtraMode()
    {
        IZonesManager.SetZoneExtraParameter(mID, mExtra);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    /// <summary>
    /// The action finishes even when PickObject finds nothing, so a missing pickable does not stall
    /// the chain.
    /// </summary>
    private void PickPickable()
    {
        PickObject();

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void PickObject()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        // The type is compared exactly, so a zone whose class derives from Pickable is treated as
        // not found.
        if (zone == null || zone.GetType() != typeof(Pickable))
        {
            Debug.Log(mID + " not found!");
            return;
        }
        Pickable pickable = (Pickable)zone;
        pickable.GetPickedUp();
    }

    /// <summary>
    /// Applies each mode's final state with no timing and no OnFinish. An animation is set without
    /// a callback, and a move jumps straight to the destination through SetPosition.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();

        switch(mMode)
        {
            case Mode.VISIBILITY:
                {
                    IZonesManager.SetZoneVisibility(mID, mBoolean);
                    break;
                }
            case Mode.POSITION:
                {
                    IZonesManager.SetZonePosition(mID, mVector3);
                    break;
                }
            case Mode.SPRITE:
                {
                    IZonesManager.SetZoneSprite(mID, mInt);
                    break;
                }
            case Mode.ANIMATION:
                {
                    InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
                    if (zone == null)
                    {
                        IZonesManager.SetZoneAnimation(mID, mInt);
                        // Returning here has the same effect as break, because nothing follows the
                        // switch.
                        return;
                    }
                    else
                    {
                        zone.SetAnimation(mInt, null, null);
                        break;
                    }
                }
            case Mode.STATUS:
                {
                    IZonesManager.SetZoneStatus(mID, mBoolean);
                    break;
                }
            case Mode.MOVE:
                {
                    InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
                    if (zone == null)
                    {
                        IZonesManager.SetZonePosition(mID, mVector3);
                        return;
                    }
                    else
                    {
                        zone.SetPosition(mVector3);
                        break;
                    }
                }
            case Mode.EXTRA_PARAMETER:
                {
                    IZonesManager.SetZoneExtraParameter(mID, mExtra);
                    break;
                }
            case Mode.PICK_PICKABLE:
                {
                    PickObject();
                    break;
                }
        }
    }

    /// <summary>
    /// A CLICK skip returns before base.OnAbort, so the action stays registered and keeps running.
    /// Other skips apply the end state first, then unregister and abort the children.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if (mode == IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

    // Debug methods:
    public override string GetDescription()
    {
        // For VISIBILITY of zone "door" set to true, with no wait and no delay, this gives "IZ
        // VISIBILITY 0s door True". PICK_PICKABLE adds nothing after the ID.
        string description = "IZ " + mMode.ToString() + " " + base.GetDescription() + " " + mID;
        switch (mMode)
        {
            case Mode.VISIBILITY:
                {
                    description += " " + mBoolean;
                    break;
                }
            case Mode.POSITION:
                {
                    description += " " + mVector3;
                    break;
                }
            case Mode.SPRITE:
                {
                    description += " " + mInt;
                    break;
                }
            case Mode.ANIMATION:
                {
                    description += " " + mInt;
                    break;
                }
            case Mode.STATUS:
                {
                    description += " " + mBoolean;
                    break;
                }
            case Mode.MOVE:
                {
                    description += " " + mVector3;
                    break;
                }
            case Mode.EXTRA_PARAMETER:
                {
                    description += " " + mExtra;
                    break;
                }
        }
        return description;
    }

    // Persistence methods:
    public override void WriteToXml()
    {
        Persistence instance = Persistence.GetInstance();
        // The wrapper element name is what IAction.ReadFromXml dispatches on. base.WriteToXml runs
        // first so that the base fields come before the zone fields.
        instance.StartElement("IZoneAction");

        base.WriteToXml();
        // The mode is stored as its enum index, so reordering Mode changes the meaning of saved
        // data.
        instance.WriteString("mMode", (int)mMode);
        instance.WriteString("mID", mID);
        instance.WriteString("mInt", mInt);
        instance.WriteString("mBoolean", mBoolean ? "1" : "0");
        instance.WriteString("mFloat", mFloat);
        instance.WriteString("mVector3", mVector3);
        // An empty or null mExtra is written as a single space instead of an empty value.
        if (mExtra == null || mExtra.Length == 0)
            instance.WriteString("mExtra", " ");
        else
            instance.WriteString("mExtra", mExtra);

        instance.EndElement();
    }

    /// <summary>
    /// Called by IAction.ReadFromXml after the base fields and children have been read. It reads
    /// the zone fields in the order WriteToXml writes them.
    /// </summary>
    public static IZoneAction ReadFromXml()
    {
        IZoneAction action = new IZoneAction();
        Persistence instance = Persistence.GetInstance();

        action.mMode = (Mode)int.Parse(instance.ReadElementValue("mMode"));
        action.mID = instance.ReadElementValue("mID");
        action.mInt = int.Parse(instance.ReadElementValue("mInt"));
        action.mBoolean = instance.ReadElementValue("mBoolean") == "0" ? false : true;
        action.mFloat = float.Parse(instance.ReadElementValue("mFloat"), System.Globalization.CultureInfo.InvariantCulture);
        action.mVector3 = Helpers.ParseVector3(instance.ReadElementValue("mVector3"));
        action.mExtra = instance.ReadElementValue("mExtra");

        return action;
    }

    // Variables
    public Mode mMode;
    public string mID;
    public int mInt;
    public bool mBoolean;
    public float mFloat;
    public Vector3 mVector3;
    public string mExtra;
}
