/*
 * Scripted action that sets one indexed piece of navigation or map state: a navmesh polygon's
 * status, a forbidden area's status, a map sticker's visibility, a map destination's block value,
 * or the active mesh. Execute dispatches on mMode and applies the change through the matching
 * static or singleton call. It then ends the action now, or after mEndWaitSeconds through
 * GameData. SkipExecute applies the same change without ending the action, and OnAbort runs it for
 * every skip mode except CLICK.
 */
using UnityEngine;

public class NavigationAction : IAction
{
	public enum Mode { NAVMESH_LINK_STATUS, FORBIDDEN_AREA_STATUS, MAP_STICKER, MAP_BLOCK, SET_NAVMESH };	

    public Mode mMode;
    /// <summary>
    /// This is -1 until set, and every mode passes it straight to its target call with no range
    /// check here.
    /// </summary>
    public int mIndex = -1;
    /// <summary>
    /// Holds the status, visibility or block value for the first four modes; SET_NAVMESH does not
    /// read it.
    /// </summary>
    public bool mBoolean;

    public NavigationAction(){}
    public NavigationAction(Mode mode,int index,bool boolean)
    {
        mMode = mode;
        mIndex = index;
        mBoolean = boolean;        
    }

    /// <summary>
    /// Copies the mode, index and flag, then BaseClone fills in the base fields through the IAction
    /// reference.
    /// </summary>
    public override IAction Clone()
    {   
        NavigationAction action = new NavigationAction();
        action.mMode = mMode;
        action.mIndex = mIndex;
        action.mBoolean = mBoolean;
		IAction action_src = action;
        BaseClone(ref action_src);
		
        return action;
    }

    public override void Execute(IEvent.EventMode eventMode,int parentEventID,InteractiveZone zone=null)
    {        
        base.Execute(eventMode,parentEventID,zone);
                
        switch(mMode)
        {
            case Mode.NAVMESH_LINK_STATUS:  NavMeshMode();      break;
            case Mode.FORBIDDEN_AREA_STATUS:ForbiddenAreaMode();break;
            case Mode.MAP_STICKER:          MapStickerMode();   break;
            case Mode.MAP_BLOCK:            MapBlockMode();     break;
            case Mode.SET_NAVMESH:          SetMeshMode();      break;
        }        
    }

    /// <summary>
    /// Each handler applies its change first and then finishes: a positive mEndWaitSeconds defers
    /// the end to GameData, otherwise OnFinish runs at once.
    /// </summary>
    private void NavMeshMode()
    {   
        NavMeshStructure.SetPolygonStatus(mIndex,mBoolean);        
        
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
        }
        else
        {
            OnFinish();
        }
    }

    private void ForbiddenAreaMode()
    {
        ForbiddenAreasManager.sInstance.ChangeAreaStatus(mIndex,mBoolean);
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);
        }
        else
        {
            OnFinish();
        }        
    }

    private void MapStickerMode()
    {
        MetroSticker.SetVisibility(mIndex,mBoolean);
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);
        }
        else
        {
            OnFinish();
        }        
    }

    private void MapBlockMode()
    {
        MetroDestination.SetBlockValue(mIndex,mBoolean);
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);
        }
        else
        {
            OnFinish();
        } 
    }

    /// <summary>
    /// Uses only mIndex; for example, index 2 passes 2 to SetMesh whatever mBoolean holds.
    /// </summary>
    private void SetMeshMode()
    {
        NavMeshStructure.SetMesh(mIndex);

        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);
        }
        else
        {
            OnFinish();
        }
    }

    /// <summary>
    /// Repeats only the state change; unlike the handlers, it neither finishes the action nor
    /// registers a delay.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();
        switch(mMode)
        {
            case Mode.NAVMESH_LINK_STATUS:  NavMeshStructure.SetPolygonStatus(mIndex,mBoolean);        
                                            break;
            case Mode.FORBIDDEN_AREA_STATUS:ForbiddenAreasManager.sInstance.ChangeAreaStatus(mIndex,mBoolean);                                        
                                            break;
            case Mode.MAP_STICKER:          MetroSticker.SetVisibility(mIndex,mBoolean);
                                            break;
            case Mode.MAP_BLOCK:            MetroDestination.SetBlockValue(mIndex,mBoolean);
                                            break;
            case Mode.SET_NAVMESH:          NavMeshStructure.SetMesh(mIndex);
                                            break;
        }            
    }

    /// <summary>
    /// CLICK skips return at once; other skip modes apply the change before the base abort
    /// handling.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if(mode==IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

    /// <summary>
    /// For example, MAP_BLOCK with index 4 and true gives "MAP_BLOCK &lt;base&gt; BLOCK 4 True".
    /// </summary>
    public override string GetDescription()
    {
        string description = string.Empty;
        description = mMode.ToString();                
        description += " " + base.GetDescription();
        switch(mMode)
        {
            case Mode.NAVMESH_LINK_STATUS:      description+=" NAVMESH "+mIndex+" "+mBoolean;
                                                break;
            case Mode.FORBIDDEN_AREA_STATUS:    description+=" AREA "+mIndex+" "+mBoolean;
                                                break;
            case Mode.MAP_STICKER:              description+=" STICKER "+mIndex+" "+mBoolean;
                                                break;
            case Mode.MAP_BLOCK:                description+=" BLOCK "+mIndex+" "+mBoolean;
                                                break;
            case Mode.SET_NAVMESH:              description+=" SET NAVMESH "+mIndex;
                                                break;
        }            

        return description;
    }

    public override void WriteToXml()
    {
        Persistence p = Persistence.GetInstance();
        p.StartElement("NavigationAction");
        base.WriteToXml();
        p.WriteString("mMode", (int)mMode);        
        p.WriteString("mIndex",mIndex);
        p.WriteString("mBoolean",mBoolean);
        p.EndElement();
    }
    /// <summary>
    /// Reads the fields in write order; int.Parse throws on non-numeric mode or index text.
    /// </summary>
    public static NavigationAction ReadFromXml()
    {
        NavigationAction action = new NavigationAction();
        Persistence p = Persistence.GetInstance();        
        action.mMode = (Mode)int.Parse(p.ReadElementValue("mMode"));
        action.mIndex = int.Parse(p.ReadElementValue("mIndex"));
        // Only the exact text "0" reads as false; any other text, such as "1" or "False", reads as
        // true.
        action.mBoolean = p.ReadElementValue("mBoolean")=="0"?false:true;
        return action;
    }
}
