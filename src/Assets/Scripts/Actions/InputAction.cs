/*
 * Locks all input with LOCK_TOTAL or frees the lock, depending on mvLock, and then finishes the
 * action at once or after mEndWaitSeconds. SkipExecute applies the same lock state, and OnAbort
 * ignores CLICK skips. Both serialization methods handle only the lock flag; the base class
 * handles the rest.
 */
using UnityEngine;

[System.Serializable]
public class InputAction : IAction
{
    // Constructors
    public InputAction(){}

    public InputAction(bool lockInput)
	{
		mvLock = lockInput;
	}

    // Methods
    public override IAction Clone()
    {
        InputAction action = new InputAction();
        action.mvLock = this.mvLock;

        IAction temp = action;
        BaseClone(ref temp);

        return action;
    }

    // Effect methods:
    public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
    {
        base.Execute(eventMode, parentEventID, zone);

        if (mvLock)
            InputManager.Lock(InputManager.LOCK_TOTAL);
        else
            InputManager.FreeLock();

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    public override void SkipExecute()
    {
        base.SkipExecute();

        if (mvLock)
            InputManager.Lock(InputManager.LOCK_TOTAL);
        else
            InputManager.FreeLock();
    }

    /// <summary>
    /// A CLICK skip leaves the action registered and running. Other skips set the lock state, then
    /// unregister the action and abort its children.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if (mode == IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

	public override string GetDescription()
	{
        string description = "InputLock " + mvLock + " " + base.GetDescription();
        return description;
    }

    public override void WriteToXml()
	{
		Persistence instance = Persistence.GetInstance();
		instance.StartElement("InputAction");

		base.WriteToXml();
		instance.WriteString("mvLock", mvLock);

		instance.EndElement();
	}

	public static InputAction ReadFromXml() 
	{
		InputAction action = new InputAction();
		Persistence instance = Persistence.GetInstance();

		// Any value other than "0" counts as locked.
		action.mvLock = instance.ReadElementValue("mvLock") == "0" ? false : true;

		return action;
	}

	// Variables
	public bool mvLock;
}
