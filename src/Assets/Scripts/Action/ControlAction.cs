/*
 * Scripted flow-control actions: waits, skip-lock changes, starting another event by index,
 * opening or closing the inventory, and showing the newspaper or note screens. Execute dispatches
 * on mMode and ends each action in one of three ways: through a callback when mWaitForActionEnd is
 * set, through a GameData delayed end, or at once. Modes with no Execute branch finish
 * immediately, and the two skip-end markers have their own cases in OnAbort. Serialization writes
 * mMode and mParameter after the base fields.
 */
using System;
using UnityEngine;

public class ControlAction : IAction 
{
	public enum Mode
	{
		WAIT,
		SKIP_SCENE_END,
		SKIP_PHRASE_END,
		ENABLE_SKIP,		//sets global skip status to allow to skip
		DISABLE_SKIP,		//sets global skip status to deny skip. 
		START_EVENT,
		BLOCK_NEXT_EVENTS,
		CLOSE_INVENTORY,
		SHOW_NEWSPAPER,
		OPEN_INVENTORY,
		SHOW_CAPTAIN_RED
	}
	
	public Mode mMode;
    /// <summary>
    /// Stored as text. START_EVENT parses it as an event index, and a non-numeric value makes that
    /// mode stop after leaving ActionManager.
    /// </summary>
    public String mParameter = string.Empty;

	public ControlAction()
	{
		
	}
	
	public ControlAction(Mode mode)
	{ 
		mMode = mode;
	}
	
	public ControlAction(Mode mode, int parameter)
	{ 
		mMode = mode;
		mParameter = parameter.ToString();
	}
		
	public override IAction Clone()
	{
		ControlAction ret = new ControlAction();
		ret.mMode = mMode;
		ret.mParameter = mParameter;
		IAction p = ret;
		BaseClone(ref p);
		return ret;
		
	}
	
	public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
	{
		base.Execute(eventMode, parentEventID, zone);

		if (mMode == Mode.WAIT)
		{
			if (mEndWaitSeconds > 0)
			{
				GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
			}
			else
			{
				OnFinish();
			}
		}
		else if (mMode == Mode.ENABLE_SKIP)
		{
			ActionManager.SetSkipLockStatus(ActionManager.kNO_SKIP, false);
			OnFinish();
		}

		else if (mMode == Mode.DISABLE_SKIP)
		{
			ActionManager.SetSkipLockStatus(ActionManager.kPHRASE_SKIP, true);
			OnFinish();
		}
		else if (mMode == Mode.START_EVENT)
		{
			// The action leaves ActionManager before the event starts, so a bad parameter or a
			// missing event simply returns.
			ActionManager.RemoveAction(this);
			int evIndex = -1;
			if (!int.TryParse(mParameter, out evIndex))
			{
				return;
			}
			if (mWaitForActionEnd)
			{
				
				IEvent ev = Persistence.GetEvent(evIndex);
				if (ev == null)
				{
					return;
				}
				// The started event's completion ends this action, and its aborted flag is
				// ignored.
				ev.ExecuteActions(eventMode, EventActionFinished, zone);
			}
			else
			{
				IEvent ev = Persistence.GetEvent(evIndex);
				if (ev == null)
				{
					return;
				}
				ev.ExecuteActions(eventMode, zone);
				OnFinish();
			}		
		}
		
		else if (mMode == Mode.CLOSE_INVENTORY)
		{
			if (mWaitForActionEnd)
			{
				Inventory.CloseInventory(InventoryCloseCallback);
			}
			else
			{
				Inventory.CloseInventory();		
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
		else if (mMode == Mode.SHOW_NEWSPAPER)
		{
			// An open inventory is closed first, and the newspaper then starts from the close
			// callback; otherwise it starts at once.
			if (Inventory.IsOpen())
			{
				Inventory.CloseInventory(NewspaperStart);
			}
			else
			{
				NewspaperStart();
			}
		}
		else if (mMode == Mode.OPEN_INVENTORY)
		{
			if (mWaitForActionEnd)
			{
				Inventory.OpenInventory(InventoryOpenCallback);
			}
			else
			{
				Inventory.OpenInventory();		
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

		else if (mMode == Mode.SHOW_CAPTAIN_RED)
		{
			// Same close-first ordering as SHOW_NEWSPAPER, applied to the note screen.
			if (Inventory.IsOpen())
			{
				Inventory.CloseInventory(CaptainRedStart);
			}
			else
			{
				CaptainRedStart();
			}
		}

		else
		{
			OnFinish();
		}
	}	
	
	public void EventActionFinished(bool aborted)
	{
		OnFinish();
	}
	
	public void InventoryCloseCallback()
	{
		OnFinish();
	}
	
	public void InventoryOpenCallback()
	{
		OnFinish();
	}	
	
	/// <summary>
	/// Shown either directly or as the inventory-close callback; it ends the action through the
	/// usual callback, delay or immediate finish.
	/// </summary>
	public void NewspaperStart()
	{
		NewspaperController newspaperControl = NewspaperController.GetNewspaperController();
		if (mWaitForActionEnd)
		{
			newspaperControl.ShowNewsPaper(NewsPaperCallback);
		}
		else
		{
			newspaperControl.ShowNewsPaper();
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
	
	public void NewsPaperCallback()
	{
		OnFinish();
	}
	
	public void CaptainRedStart()
	{
		CaptainRedNoteController captainRedControl = CaptainRedNoteController.GetCaptainRedNoteController();
		if (mWaitForActionEnd)
		{
			captainRedControl.ShowNote(CaptainRedCallback);
		}
		else
		{
			captainRedControl.ShowNote();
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
	
	public void CaptainRedCallback()
	{
		OnFinish();
	}

	/// <summary>
	/// A skip-end marker finishes only on its matching skip kind, PHRASE or SCENE. START_EVENT
	/// invokes EndCallback and clears it, so a second abort can't call it again. CLOSE_INVENTORY
	/// finishes on any abort. Every other case, including a marker hit by the other skip kind, goes
	/// to base.OnAbort unless the skip is a CLICK.
	/// </summary>
	public override void OnAbort(SkipMode mode)
	{
		if ((mode == SkipMode.PHRASE) && (mMode == Mode.SKIP_PHRASE_END))
		{
			OnFinish();
		}
		else if ((mMode == Mode.SKIP_SCENE_END) && (mode == SkipMode.SCENE))
		{
			OnFinish();
		}
		else if (mMode == Mode.START_EVENT)
		{
			if (EndCallback != null)
			{
                EndCallback();
                EndCallback = null;
			}
		}
		else if (mMode == Mode.CLOSE_INVENTORY)
		{
			OnFinish();
		}
		else if (mode != SkipMode.CLICK)
		{
			base.OnAbort(mode);
		}
	}
	
	/// <summary>
	/// Debug text: the mode name, the base description, then a label for the mode; START_EVENT also
	/// appends its parameter.
	/// </summary>
	public override string GetDescription()
	{
		string ret = string.Empty;
		ret = mMode.ToString();
		ret += ' ';
		ret += base.GetDescription();
		switch(mMode)
		{
		case Mode.WAIT:
			ret += " WAIT ";
			break;
		case Mode.SKIP_SCENE_END:
			ret += " SCENE ";
			break;

		case Mode.SKIP_PHRASE_END:
			ret += " PHRASE ";
			break;

		case Mode.ENABLE_SKIP:
			ret += " ENABLE ";
			break;
		case Mode.DISABLE_SKIP:
			ret += " DISABLE ";
			break;
		case Mode.START_EVENT:
			ret += " START EVENT ";
			ret += mParameter;
			break;
		}
		return ret;
	}
	
	public override void WriteToXml()
	{
		Persistence p = Persistence.GetInstance();
		p.StartElement("ControlAction");
		base.WriteToXml();
		p.WriteString("mMode", (int)mMode);
        p.WriteString("mParameter", mParameter);
		p.EndElement();
	}
	
	public static ControlAction ReadFromXml()
	{
		ControlAction ret = new ControlAction();
		Persistence p = Persistence.GetInstance();
		ret.mMode = (Mode)int.Parse(p.ReadElementValue("mMode"));
        p.ReadNext();p.ReadNext(); // move past waitforend into param, if any
        // mParameter is optional. When the reader is on a different element, the empty default
        // stays and the reader is not advanced further.
        if ("mParameter" == p.mvXmlReader.Name)
        {
            ret.mParameter = p.mvXmlReader.ReadString();
            p.ReadNext();
        }

		return ret;
	}
}
