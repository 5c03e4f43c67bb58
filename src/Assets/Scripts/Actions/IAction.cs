/*
 * Defines the base of a tree of scripted actions that an event runs one after another. Execute
 * records the event mode, zone and parent event ID and registers the action with ActionManager. A
 * subclass does its effect and then calls OnFinish, which starts every child in mNextActions with
 * that same context. Each child counts as a separate branch of the parent event, and the event is
 * told when a branch ends. OnAbort and SkipExecute let a skip jump a branch to its end state.
 * WriteToXml and ReadFromXml save and load the whole tree, base fields first and then the fields
 * of the subclass.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IAction
{
    // Constructors
    public IAction(){}

    /// <summary>
    /// Invoked once when a leaf action finishes or is aborted through ZalleliaAbort, then cleared
    /// so it cannot fire twice.
    /// </summary>
    public Callback EndCallback
    {
        get { return mvCallback; }
        set { mvCallback = value;}
    }

    // Methods
    public virtual IAction Clone()
    {
        IAction action = new IAction();

        return action;
    }

    /// <summary>
    /// Copies the wait settings and deep-clones every child by calling each one's virtual Clone.
    /// The parent event ID, runtime state and EndCallback are not copied, so a clone starts
    /// unattached. It takes a ref IAction because subclasses pass in their freshly built object
    /// through a base-typed variable.
    /// </summary>
    public virtual void BaseClone(ref IAction created)
    {
        created.mWaitForActionEnd = this.mWaitForActionEnd;
        created.mEndWaitSeconds = this.mEndWaitSeconds;

        if (mNextActions == null)
            return;

        created.mNextActions = new IAction[mNextActions.Length];

        for (int i = 0; i < mNextActions.Length; i++)
            created.mNextActions[i] = mNextActions[i].Clone();
    }
  
    // Effect methods:
    public virtual void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
    {
        // Kept so that OnFinish can hand the same mode, zone and event ID to the child actions.
        mpEventMode = eventMode;
        mpZone = zone;

        mParentEventID = parentEventID;

        // Tracked until OnFinish, OnAbort or ZalleliaAbort removes it.
        ActionManager.RegisterAction(this);
    }

    public virtual void SkipExecute()
    {
    }

    public virtual void OnFinish()
    {
        ActionManager.RemoveAction(this);

        IEvent parentEvent = null;

        // A leaf ends its branch: the callback runs first, then the parent event gets
        // ActionBranchFinished(false).
        if (mNextActions == null || mNextActions.Length == 0)
        {
            if (EndCallback != null)
            {
                EndCallback();
                EndCallback = null;
            }

            parentEvent = GetParentEvent();
            if (parentEvent != null)
                parentEvent.ActionBranchFinished(false);

            return;
        }

        // The current branch carries on into one child, so only the extra children count as new
        // branches. With 3 children, AddBranches(2) is called.
        parentEvent = GetParentEvent();
        if (parentEvent != null)
            parentEvent.AddBranches(mNextActions.Length - 1);

        // Children are started from last to first.
        for (int i = mNextActions.Length - 1; i >= 0; i--)
            mNextActions[i].Execute(mpEventMode, mParentEventID, mpZone);
    }

    /// <summary>
    /// An ID of -1 means no parent event. While the inventory is open, only inventory events are
    /// searched. Otherwise regular events are searched first and inventory events are the fallback.
    /// </summary>
    public IEvent GetParentEvent()
    {
        if (mParentEventID == -1)
            return null;

        IEvent ret = null;

        if (Inventory.IsOpen())
        {
            ret = Persistence.GetInventoryEvent(mParentEventID);
        }
        else
        {
            ret = Persistence.GetEvent(mParentEventID);
            if (ret == null)
            {
                ret = Persistence.GetInventoryEvent(mParentEventID);
            }
        }

        return ret;
    }

    /// <summary>
    /// Leaves report ActionBranchFinished(true). A CLICK skip stops here unless the runtime type is
    /// exactly DialogAction, so subclasses of DialogAction also stop. Other skips copy the parent
    /// ID onto each child and abort it recursively, so the whole subtree reaches its end state.
    /// </summary>
    public virtual void OnAbort(SkipMode mode)
    {
        ActionManager.RemoveAction(this);

        if (mNextActions == null || mNextActions.Length == 0)
        {
            FireActionBranchEnd();
            return;
        }

        if (mode == SkipMode.CLICK && this.GetType() != typeof(DialogAction))
		{
			return;
		}

        for (int i = mNextActions.Length - 1; i >= 0; i--)
        {
            mNextActions[i].mParentEventID = mParentEventID;
            mNextActions[i].OnAbort(mode);
        }
    }

    /// <summary>
    /// Looks up the parent the same way GetParentEvent does, but with no fallback to inventory
    /// events and no check for -1.
    /// </summary>
    protected void FireActionBranchEnd()
    {
        IEvent parentEvent = null;

        if (Inventory.IsOpen())
        {
            parentEvent = Persistence.GetInventoryEvent(mParentEventID);
        }
        else
        {
            parentEvent = Persistence.GetEvent(mParentEventID);
        }

        if (parentEvent != null)
        {
            parentEvent.ActionBranchFinished(true);
        }
    }

    /// <summary>
    /// Unlike OnAbort, it does not touch the children or the parent event. It only unregisters the
    /// action and fires the end callback.
    /// </summary>
    public virtual void ZalleliaAbort()
    {
        ActionManager.RemoveAction(this);

        if (EndCallback != null)
        {
            EndCallback();
            EndCallback = null;
        }
    }

    /// <summary>
    /// Starts the children the same way OnFinish does, but only while mpPhraseSkipPendingExecutions
    /// is set. It neither unregisters this action nor fires EndCallback.
    /// </summary>
    public virtual void PhraseSkipActionExecution()
    {
        if (!mpPhraseSkipPendingExecutions || mNextActions == null || mNextActions.Length == 0)
            return;

        IEvent parentEvent = GetParentEvent();
        if (parentEvent != null)
            parentEvent.AddBranches(mNextActions.Length - 1);

        for (int i = mNextActions.Length - 1; i >= 0; i--)
            mNextActions[i].Execute(mpEventMode, mParentEventID, mpZone);
    }


	/// <summary>
	/// An action that waits for its end shows "Wait". Otherwise it shows its delay, so 1.5 seconds
	/// gives "1.5s".
	/// </summary>
	public virtual string GetDescription()
	{
        if (mWaitForActionEnd)
            return "Wait";
        return mEndWaitSeconds + "s";
	}

	public virtual void WriteToXml()
	{
		Persistence instance = Persistence.GetInstance();
		instance.WriteString("mWaitForActionEnd", mWaitForActionEnd);
	    instance.WriteString("mEndWaitSeconds", mEndWaitSeconds);

		// The SubActions element is always written, with attribute n holding the child count, so
		// the reader always finds it after the wait fields.
		if (mNextActions != null && mNextActions.Length > 0)
		{
			instance.StartElement("SubActions", "n", mNextActions.Length.ToString());

            for (int i = 0; i < mNextActions.Length; i++)
			{
				mNextActions[i].WriteToXml();
			}

			instance.EndElement();
		}
		else
		{
			instance.StartElement("SubActions", "n", "0");
			instance.EndElement();
		}
    }

	/// <summary>
	/// Reads the wrapper element's name as the action type, then the base fields, then all children
	/// recursively. It then dispatches to the matching subclass reader for the subclass fields. Any
	/// mWaitForActionEnd value other than "0" means true. A mEndWaitSeconds value that fails to
	/// parse is logged and left at 0. An unknown type returns null, and the children already read
	/// are dropped.
	/// </summary>
	public static IAction ReadFromXml()
	{
		IAction result = null;
		Persistence instance = Persistence.GetInstance();

        instance.MoveToNextElement();
        string actionType = instance.ReadElementName();
        bool waitForActionEnd = instance.ReadElementValue("mWaitForActionEnd") == "0" ? false : true;

        float endWaitSeconds = 0;
        string waitSecondsString = instance.ReadElementValue("mEndWaitSeconds");
        try
        {
            endWaitSeconds = float.Parse(waitSecondsString, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.Exception ex)
        {
            Debug.Log("Exception parsing:" + waitSecondsString + "\n" + instance.GetFileInfo() + "\n" + ex.ToString());
        }
        instance.MoveToNextElement();

        System.Collections.ArrayList nextActions = new System.Collections.ArrayList();

        if (instance.ReadElementName() == "SubActions")
        {
            // Each child read leaves the reader on its own element, so ReadNext moves on to the
            // next sibling.
            int actionsToRead = int.Parse(instance.GetAttribute("n"));
            instance.ReadNext();

            for (int i = 0; i < actionsToRead; i++)
            {
                nextActions.Add(ReadFromXml());
                instance.ReadNext();
            }
        }

		if (actionType == "CharacterAction")
		{
			result = CharacterAction.ReadFromXml();
		}
		else if (actionType == "LevelAction")
		{
			result = LevelAction.ReadFromXml();
		}
		else if (actionType == "InputAction")
		{
			result = InputAction.ReadFromXml();
		}
        else if (actionType == "IZoneAction")
        {
            result = IZoneAction.ReadFromXml();
		}
		else if (actionType == "CameraAction")
		{
			result = CameraAction.ReadFromXml();
		}
		else if (actionType == "DialogAction")
		{
			result = DialogAction.ReadFromXml();
		}
		else if (actionType == "SoundSystemAction")
		{
            result = SoundSystemAction.ReadFromXml();
		}
		else if (actionType == "NPCAction")
		{
            result = NPCAction.ReadFromXml();
		}
        else if (actionType == "NavigationAction")
        {
            result = NavigationAction.ReadFromXml();
        }
		else if (actionType == "ControlAction")
		{
			result = ControlAction.ReadFromXml();
		}
        else if (actionType == "AnimationAction")
        {
            result = AnimationAction.ReadFromXml();
        }
        
        // The base fields and children are applied after the subclass reader has built the object.
        // Subclass readers therefore only read their own fields.
        if (result != null)
        {
            result.mEndWaitSeconds = endWaitSeconds;
            result.mWaitForActionEnd = waitForActionEnd;
            if (nextActions.Count > 0)
                result.mNextActions = (IAction[])nextActions.ToArray(typeof(IAction));
        }

		return result;
	}

    public static IAction GetLookAction(int chapter, uint phrase, int phraseLength)
    {
        DialogAction action = new DialogAction();

        return action;
    }

    // Variables
    public delegate void Callback();
    /// <summary>
    /// Children started when this action finishes. Null or empty marks a leaf, which ends its
    /// branch.
    /// </summary>
    public IAction[] mNextActions;
    // Execution modifier type
    public bool mWaitForActionEnd = false;
    public float mEndWaitSeconds = 0;

    /// <summary>
    /// Set by Execute; -1 means no owning event.
    /// </summary>
    public int mParentEventID = -1;

    /// <summary>
    /// CLICK is the mildest skip. Most overrides ignore it, and the base class only lets a
    /// DialogAction propagate it.
    /// </summary>
    public enum SkipMode { CLICK, PHRASE, SCENE };

    // Runtime variables
    protected bool mpPhraseSkipPendingExecutions = false;

    protected IEvent.EventMode mpEventMode = IEvent.EventMode.DROP;
    protected InteractiveZone mpZone;
    protected bool mpIsAborting = false;

    protected IAction.Callback mvCallback;
}
