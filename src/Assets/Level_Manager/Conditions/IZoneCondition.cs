/*
 * Decides whether an interactive zone is enabled, visible or meets an extra parameter, so that
 * events can be triggered. CheckCondition picks one helper by mMode. Each helper looks up the zone
 * by mID through IZonesManager and reads its live state. When the zone is not loaded, the helper
 * falls back to the value saved under mID plus a suffix. mParameter is the expected value, with
 * "1" meaning true, and the condition is stored through the Persistence singleton and copied by
 * Clone.
 */
using UnityEngine;

/*
 * 
 *      Used by ManagerEvent to trigger events
 * 
 */
public class IZoneCondition : Condition
{
    public ConditionMode mMode;
    public string mID = string.Empty;
    /// <summary>
    /// Expected value: "1" means true and any other string means false. In EXTRA_PARAM mode the
    /// string is passed to the zone unchanged.
    /// </summary>
    public string mParameter = "1";


    public override Condition Clone()
    {
        return new IZoneCondition() { mMode = mMode, mID = mID, mParameter = mParameter };
    }


    /// <summary>
    /// eventMode is not consulted here, and a mode outside the enum leaves check false.
    /// </summary>
    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool check = false;

        switch (mMode)
        {
            case ConditionMode.ENABLED_ZONE:
                check = EnabledZone();
                break;
            case ConditionMode.VISIBLE_ZONE:
                check = VisibleZone();
                break;
            case ConditionMode.EXTRA_PARAM:
                check = ExtraZone();
                break;
        }
        return check;
    }


    protected bool EnabledZone()
    {
        bool status = (mParameter == "1");
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);

        // A zone the manager cannot find is judged from its saved "_sta" flag, so zone "gate"
        // reads key "gate_sta". With no saved key the result is false.
        if (zone == null)
        {
            if (SaveGameManager.ContainsKey(mID + "_sta"))
                return SaveGameManager.GetBool(mID + "_sta") == status;
            else
            {
                Debug.Log("[WARNING] Zone not found");

                return false;
            }
        }
        else
            return (zone.mStatus == status);
    }


    protected bool VisibleZone()
    {
        bool vis = (mParameter == "1");
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);

        // Same fallback as EnabledZone, using the "_vis" key instead.
        if (zone == null)
        {
            if (SaveGameManager.ContainsKey(mID + "_vis"))
                return SaveGameManager.GetBool(mID + "_vis") == vis;
            else
            {
                Debug.Log("[WARNING] Zone not found");

                return false;
            }
        }
        else
            return (zone.mVisibility == vis);            
    }


    protected bool ExtraZone()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);

        if (zone == null)
        {
            // The saved "_ext" flag is returned as stored, and mParameter plays no part in this
            // fallback.
            if (SaveGameManager.ContainsKey(mID + "_ext"))
                return SaveGameManager.GetBool(mID + "_ext");
            else
            {
                Debug.Log("[WARNING] Zone not found");

                return false;
            }
        }
        else
            return zone.CheckExtraParameter(mParameter);            
    }



#region Persistence
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("IZoneCondition");

            base.WriteToXml();
            // The mode is stored as its integer, so the explicit enum values must stay fixed for
            // saved data to read back correctly.
            persistence.WriteString("mMode",    (int)mMode);
            persistence.WriteString("mID",      mID);
            persistence.WriteString("mParameter", mParameter);

        persistence.EndElement(); 
    }


    public static IZoneCondition ReadFromXml()
    {
        IZoneCondition cond = new IZoneCondition();
        Persistence persistence = Persistence.GetInstance();

        // int.Parse throws if the stored mode is not a number.
        cond.mMode      = (ConditionMode)int.Parse(persistence.ReadElementValue("mMode"));
        cond.mID        = persistence.ReadElementValue("mID");
        cond.mParameter = persistence.ReadElementValue("mParameter");

        return cond;
    }
#endregion Persistence


    public override string GetDescription()
    {
        return "IZ:" + mMode;
    }


    public enum ConditionMode
    {
        ENABLED_ZONE    = 0,
        VISIBLE_ZONE    = 1,
        EXTRA_PARAM     = 2
    }

}
