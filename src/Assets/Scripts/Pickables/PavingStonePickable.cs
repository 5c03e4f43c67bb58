/*
 * A pickable item resting in a PavingStoneZone. If the saved variable AgujeroCompletado_6 is set
 * at Startup, both the item and its stone zone are disabled and hidden. Use runs a cannot-pickup
 * event when EscupitajosTestGanado_6 is set, and the normal pickup otherwise. Talk runs a fixed
 * event, and Look picks its event from the object the stone holds. Picking up saves PavingStone_N
 * as 0 and empties the stone.
 */
using UnityEngine;


public class PavingStonePickable : Pickable
{
    public int mStoneNumber;
    public PavingStoneZone mStone;

    /// <summary>
    /// Event IDs fetched through Persistence.GetEvent in LeftClickDown.
    /// </summary>
    public const int mWokLookEvent = 38;
    public const int mPanLookEvent = 37;
    public const int mPotLookEvent = 39;
    public const int mTalkEvent = 40;
    public const int mCannotPickupEvent = 41;
    
    public override void Startup()
    {
        base.Startup();

        if( GameData.IsSetVariable( "AgujeroCompletado_6" ) )
        {
            IZonesManager.SetZoneStatus( mStone.mID, false );
            IZonesManager.SetZoneVisibility( mStone.mID, false );
            IZonesManager.SetZoneStatus( mID, false );
            IZonesManager.SetZoneVisibility( mID, false );
        }
    }


    /// <summary>
    /// The offered actions are always use, look and talk, whatever object is dropped on it.
    /// </summary>
    public override int GetPossibleActions( int droppedObject ) {
        int retValue = 0;
        retValue |= IEvent.kUSE_MASK;
        retValue |= IEvent.kLOOK_MASK;
        retValue |= IEvent.kTALK_MASK;
        return retValue;
    }

    public override bool    LeftClickDown( IEvent.EventMode eventMode = IEvent.EventMode.NORMAL ) {
        if (eventMode == IEvent.EventMode.USE)
        {
            if( GameData.IsSetVariable( "EscupitajosTestGanado_6" ) )
            {
                // The secondary callback is set on the event before it runs, so FinishedEvent is
                // attached for this execution.
                Persistence.GetEvent( mCannotPickupEvent ).mSecondaryCallback = new IEvent.ActionBranchFinishCallback( FinishedEvent );
                Persistence.GetEvent( mCannotPickupEvent ).ExecuteActions( IEvent.EventMode.USE, this );
            }
            else
            {
                GeneratePickupActions();
            }
            return true;
        } else
        if (eventMode == IEvent.EventMode.TALK)
        {
            Persistence.GetEvent( mTalkEvent ).mSecondaryCallback = new IEvent.ActionBranchFinishCallback( FinishedEvent );
            Persistence.GetEvent( mTalkEvent ).ExecuteActions( IEvent.EventMode.TALK, this );
        }
        else if( eventMode == IEvent.EventMode.LOOK )
        {
            // A stone holding Nothing, or any other value, runs no look event. The click still
            // counts as handled.
            switch( mStone.mContainsObject )
            {
                case PavingStoneZone.ContainedObjects.Pan:
                    Persistence.GetEvent( mPanLookEvent ).mSecondaryCallback = new IEvent.ActionBranchFinishCallback( FinishedEvent );
                    Persistence.GetEvent( mPanLookEvent ).ExecuteActions( IEvent.EventMode.LOOK, this );
                    break;

                case PavingStoneZone.ContainedObjects.Pot:
                    Persistence.GetEvent( mPotLookEvent ).mSecondaryCallback = new IEvent.ActionBranchFinishCallback( FinishedEvent );
                    Persistence.GetEvent( mPotLookEvent ).ExecuteActions( IEvent.EventMode.LOOK, this );
                    break;

                case PavingStoneZone.ContainedObjects.Wok:
                    Persistence.GetEvent( mWokLookEvent ).mSecondaryCallback = new IEvent.ActionBranchFinishCallback( FinishedEvent );
                    Persistence.GetEvent( mWokLookEvent ).ExecuteActions( IEvent.EventMode.LOOK, this );
                    break;
            }
        }
        // Every mode returns true, including ones that trigger nothing.
        return true;    }

    public override void GetPickedUp()
    {
        base.GetPickedUp();
        // The key combines PavingStone_ with mStoneNumber, for example PavingStone_3. The 0 and
        // the cleared mContainsObject record that the stone is now empty.
        SaveGameManager.SetInt( "PavingStone_" + mStoneNumber, 0 );
        mStone.mContainsObject = PavingStoneZone.ContainedObjects.Nothing;
    }


    /// <summary>
    /// The contained object passed in is not used. Only the hover state is cleared.
    /// </summary>
    public void DropRecipient( PavingStoneZone.ContainedObjects co )
    {
        ClearHover();
    }
}
