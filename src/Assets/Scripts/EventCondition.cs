/*
 * Condition that limits how often an event has run, looking the event up by mOwnerEvent. ONE_SHOT
 * passes while the executed count is below 1; LESS_THAN_X_TIMES passes while it is below mTimes.
 * While the inventory is open, the lookup uses Persistence's inventory events instead of scene
 * events. Only mMode and mTimes are written to XML, so a condition read back keeps mOwnerEvent at
 * -1.
 */
using UnityEngine;

public class EventCondition : Condition
{
    public EventCondition.ConditionMode mMode = EventCondition.ConditionMode.ONE_SHOT;
    public int mTimes = -1;
    /// <summary>
    /// Event id passed to Persistence.GetEvent or GetInventoryEvent.
    /// </summary>
    public int mOwnerEvent = -1;

    public EventCondition()
    {
    }

    #region Enumerations
    public enum ConditionMode
    {
        ONE_SHOT, LESS_THAN_X_TIMES
    };
    #endregion
    #region Functions
    public override Condition Clone()
    {
        EventCondition lClone = new EventCondition();
        lClone.mMode = mMode;
        lClone.mTimes = mTimes;
        lClone.mOwnerEvent = mOwnerEvent;
        return lClone;
    }

    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool lCondition = false;
        switch (mMode)
        {
            case ConditionMode.ONE_SHOT:
                lCondition = OneShot();
                break;
            case ConditionMode.LESS_THAN_X_TIMES:
                lCondition = LessThanXTimes();
                break;
        }
        return lCondition;
    }

    protected bool OneShot()
    {
        // The inventory branch reads mTimesExecuted directly from the returned inventory event.
        if (Inventory.IsOpen())
        {
            return (Persistence.GetInventoryEvent(mOwnerEvent).mTimesExecuted < 1);
        }
        else
        {
            IEvent lEvent = Persistence.GetEvent(mOwnerEvent);
            // A scene event that cannot be found makes the condition fail.
            if (lEvent == null)
            {
                return false;
            }
            return (lEvent.mTimesExecuted < 1);
        }
    }

    protected bool LessThanXTimes()
    {
        if (Inventory.IsOpen())
        {
            // For example, mTimes 3 passes at 0, 1 or 2 executions and fails from 3 on.
            return (Persistence.GetInventoryEvent(mOwnerEvent).mTimesExecuted < mTimes);
        }
        else
        {
            IEvent lEvent = Persistence.GetEvent(mOwnerEvent);
            if (lEvent == null)
            {
                return false;
            }
            return (lEvent.mTimesExecuted < mTimes);
        }
    }

    public override void WriteToXml()
    {
        Persistence lPersistence = Persistence.GetInstance();
        lPersistence.StartElement("EventCondition");
        base.WriteToXml();
        lPersistence.WriteString("mMode", (int)mMode);
        lPersistence.WriteString("mTimes", mTimes);
        lPersistence.EndElement();
    }

    public static new EventCondition ReadFromXml()
    {
        EventCondition lCondition = new EventCondition();
        Persistence lPersistence = Persistence.GetInstance();
        lCondition.mMode = (ConditionMode)(int.Parse(lPersistence.ReadElementValue("mMode")));
        lCondition.mTimes = (int.Parse(lPersistence.ReadElementValue("mTimes")));
        return lCondition;
    }

    public override string GetDescription()
    {
        // For example, "E:LESS_THAN_X_TIMES 3", or "E:ONE_SHOT -1" with default values.
        return "E:" + mMode + " " + mTimes;
    }
    #endregion
}
