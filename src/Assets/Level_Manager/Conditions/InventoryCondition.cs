/*
 * Tests inventory state so that events can be triggered: either whether the object dropped last
 * matches mObjectID, or whether the player holds an item. mObjectID is text holding one numeric
 * ID, a negative ID meaning "not this object", or several IDs joined by " || " meaning any of
 * them. DroppedObject reads the last dropped slot index from IZonesManager and looks up the object
 * in Inventory.sInstance. CheckDropped applies the same matching rules to an ID given by the
 * caller.
 */
using UnityEngine;


/*
 * 
 *      Used by ManagerEvent to trigger events
 * 
 */
public class InventoryCondition : Condition
{
    public ConditionMode mMode;
    public string mObjectID = "-1";


    //InventoryCondition constructor
    public InventoryCondition()
    {
    }


    //Creates an instance as a copy of this
    public override Condition Clone()
    {
        return new InventoryCondition() { mMode = mMode, mObjectID = mObjectID };
    }



    //Checks the Condition
    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool check = false;

        switch(mMode)
        {
            case ConditionMode.DROPPED_OBJECT:                
                    // Dropped-object checks pass only during a DROP event, and any other event
                    // mode gives false.
                    if (eventMode == IEvent.EventMode.DROP)
                        check = DroppedObject();                    
                break;
            case ConditionMode.PLAYER_GOT_ITEM:
                check = PlayerGotItem();
                break;
        }

        return check;
    }



    protected bool DroppedObject()
    {
        int lastDropedObject = IZonesManager.GetLastDroppedObject();
        
        // The last dropped value is an index into mInventoryObjects, so anything out of range,
        // such as a negative value, fails the check.
        if (lastDropedObject < 0 || lastDropedObject >= Inventory.sInstance.mInventoryObjects.Length )
            return false;

        //Multiple object
        if (mObjectID.Contains("||"))
            return CheckMultiple(Inventory.sInstance.mInventoryObjects[lastDropedObject].mID);

        int objId = int.Parse(mObjectID);

        // A negative ID inverts the test, so "-5" passes for any dropped object whose mID is not
        // 5.
        if (objId < 0)
            return (Inventory.sInstance.mInventoryObjects[lastDropedObject].mID != -objId);
        
        else
            return (Inventory.sInstance.mInventoryObjects[lastDropedObject].mID == objId);
    }


    //Check if several objects match
    protected bool CheckMultiple(int id)
    {
        // Each part is parsed with int.Parse, so a part that is not a number throws. The result is
        // true when any part equals id, so "3 || 7" accepts 7.
        string[] split = mObjectID.Split(new string[] { " || " }, 0);

        //Malformed
        if (split.Length < 1)
            return false;

        //Compare each individually
        bool ret = false;
        for (int i = 0; i < split.Length; i++)
            ret |= (int.Parse(split[i]) == id);
        return ret;
    }


    //Check if we dropped the correct object
    public bool CheckDropped(int id)
    {
        //Multiple object
        if (mObjectID.Contains("||"))
            return CheckMultiple(id);

        int objId = int.Parse(mObjectID);

        if (objId < 0)
            return (id != -objId);

        else
            return (id == objId);
    }


    protected bool PlayerGotItem()
    {
        int objId = int.Parse(mObjectID);
        // The sign picks the test: "4" is true when item 4 is held, and "-4" is true when it is
        // not.
        bool got = Inventory.GetInstance().GotObject(Mathf.Abs(objId));

        return objId >= 0 ? got : !got;
    }



#region persistence
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("InventoryCondition");

            base.WriteToXml();
            // The enum values are implicit, so saved modes depend on the declaration order.
            persistence.WriteString("mMode",    (int)mMode);
            persistence.WriteString("mObjectID", mObjectID);

        persistence.EndElement(); 
    }


    public static InventoryCondition ReadFromXml()
    {
        InventoryCondition cond = new InventoryCondition();
        Persistence persistence = Persistence.GetInstance();

        cond.mMode      = (ConditionMode)int.Parse(persistence.ReadElementValue("mMode"));
        cond.mObjectID = persistence.ReadElementValue("mObjectID");

        return cond;
    }
#endregion persistence


    public override string GetDescription()
    {
        return "INV:" + mMode + " " + mObjectID;
    }


    public enum ConditionMode
    {
        DROPPED_OBJECT,
        PLAYER_GOT_ITEM
    }
}
