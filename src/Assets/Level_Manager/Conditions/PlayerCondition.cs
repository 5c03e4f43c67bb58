/*
 * Tests how far the player is from an interactive zone, so that events can be triggered.
 * CheckCondition passes mDistance and the zone ID mID to the static PlayerDistance and asks
 * whether the player is closer or farther. Only the x and y axes count, and the distances are
 * compared squared.
 */
using UnityEngine;


public class PlayerCondition : Condition
{
    /// <summary>
    /// The default mode is LOWER, which by declaration order is saved as the integer 1.
    /// </summary>
    public ConditionMode mMode = ConditionMode.PLAYER_DISTANCE_LOWER;
    public string mID = string.Empty;
    public float mDistance;


    //PlayerCondition constructor
    public PlayerCondition()
    {
    }


    //Creates an instance as a copy of this
    public override Condition Clone()
    {
        return new PlayerCondition() { mMode = mMode, mID = mID, mDistance = mDistance};
    }


    //Checks the Condition
    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool check = false;

        switch(mMode)
        {
            case ConditionMode.PLAYER_DISTANCE_LOWER:
                check = PlayerDistance(true, mDistance, mID);
                break;
            case ConditionMode.PLAYER_DISTANCE_HIGHER:
                check = PlayerDistance(false, mDistance, mID);
                break;
        }

        return check;
    }


    //Returns whether player is closer (lower) than the given distance.  Otherwise -> higher
    public static bool PlayerDistance(bool lower, float distance, string id)
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(id);
        float dist = distance * distance;

        // A zone the manager cannot find fails both modes.
        if (zone == null)
            return false;

        // Casting to Vector2 drops z, and comparing squared values avoids a square root. With
        // mDistance 3 the limit is 9, and an offset of (3,4) gives 25, so LOWER fails and HIGHER
        // passes.
        float sqdist = Vector2.SqrMagnitude((Vector2)(zone.transform.position - CharacterController2D.GetCharacter().transform.position));

        // At exactly the limit both comparisons hold, so either mode passes.
        if (lower)
            return sqdist <= dist;
        else
            return sqdist >= dist;
    }    


    #region persistence
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("PlayerCondition");

            base.WriteToXml();
            persistence.WriteString("mMode",        (int)mMode);
            persistence.WriteString("mID",          mID);
            persistence.WriteString("mDistance",    mDistance);

        persistence.EndElement(); 
    }


    public static PlayerCondition ReadFromXml()
    {
        PlayerCondition cond = new PlayerCondition();
        Persistence persistence = Persistence.GetInstance();

        cond.mMode      = (ConditionMode)int.Parse(persistence.ReadElementValue("mMode"));
        cond.mID        = persistence.ReadElementValue("mID");
        // Parsed with the invariant culture, so the decimal separator stays '.' whatever the
        // system locale.
        cond.mDistance  = float.Parse(persistence.ReadElementValue("mDistance"), System.Globalization.CultureInfo.InvariantCulture);

        return cond;
    }
#endregion persistence


    public enum ConditionMode
    {
        PLAYER_DISTANCE_HIGHER,
        PLAYER_DISTANCE_LOWER
    }


    public override string GetDescription()
    {
        return "P:" + mMode;
    }
}
