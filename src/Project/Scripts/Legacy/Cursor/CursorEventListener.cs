/*
 * Default receiver for Cursor's zone and drop events. Each call stores the zone and mode, plus the
 * object for drops, and returns false; subclasses can override these methods to handle the events.
 */
using UnityEngine;

public class CursorEventListener : MonoBehaviour
{
    protected InteractiveZone           mpLastZone      = null;
    protected IEvent.EventMode          mpLastMode;
    protected InventoryObject           mpLastInventoryObject = null;

    public virtual bool NotifyEvent( InteractiveZone zone, IEvent.EventMode mode )
    {
        mpLastZone      = zone;
        mpLastMode      = mode;
        
        return( false );
    }
    
    public virtual bool NotifyDropEvent( InteractiveZone zone, InventoryObject inventoryObject )
    {
        mpLastZone          = zone;
        mpLastMode          = IEvent.EventMode.DROP;
        mpLastInventoryObject   = inventoryObject;
        
        return( false );
    }
}
