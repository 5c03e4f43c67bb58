/*
 * Scripted action that changes an NPC found by zone id: it moves it, plays a clip or puppet
 * animation, points its pupils, or sets a lock. Execute dispatches on mMode to a handler that
 * looks up the zone, checks it with DialogAction.IsCorrectNPC, applies the change, and then ends
 * the action. The action ends through an animation callback when waiting for the end, through a
 * delayed end registered with GameData, or at once through OnFinish. SkipExecute reapplies only
 * the final state without waiting, and OnAbort uses it for every skip mode except CLICK.
 * WriteToXml and ReadFromXml store the five fields by name.
 */
using UnityEngine;

[System.Serializable]
public class NPCAction : IAction
{
    [System.Serializable]
    public enum Mode { PATH, POSITION, ANIMATION, PUPPET_ANIM, PUPILS2TRANSFORM, LOCK_RANDOM, FIXED_PUPIL_TARGET };

    public Mode mMode = Mode.POSITION;
    public string mID;
    /// <summary>
    /// Reused by mode: a clip number for ANIMATION, and a flag for LOCK_RANDOM and
    /// FIXED_PUPIL_TARGET where any nonzero value means true.
    /// </summary>
    public int mClipID;
    public Vector3 mPosition;
    /// <summary>
    /// A puppet animation name for PUPPET_ANIM, and the target text passed to PupilsFollow or
    /// FixedTarget for the two pupil modes.
    /// </summary>
    public string mString;

    /// <summary>
    /// Clone and ReadFromXml build through this and fill the fields afterward; the mode stays
    /// POSITION until they overwrite it.
    /// </summary>
    public NPCAction(){}
    public NPCAction(string id, Vector3 position)
    {
        mMode = Mode.POSITION;
        mID = id;
        mPosition = position;           
    }    
    /// <summary>
    /// The int lands in mClipID, so ANIMATION reads it as a clip number and LOCK_RANDOM reads it as
    /// a lock flag (nonzero passes true to SetFullLock).
    /// </summary>
    public NPCAction(string id, int animationID, Mode mode)
    {
        mMode = mode;
        mID = id;
        mClipID = animationID;
    }
    public NPCAction(string id, string stringValue, Mode mode)
    {
        mMode = mode;
        mID = id;
        mString = stringValue;
    }
    /// <summary>
    /// Stores fixIt as 1 or 0 in mClipID, which FixedPupilsMode turns back into a bool with != 0.
    /// </summary>
    public NPCAction(string id, string stringValue, bool fixIt)
    {
        mMode = Mode.FIXED_PUPIL_TARGET;
        mID = id;
        mString = stringValue;
        mClipID = (fixIt == true)?1:0;
    }

    /// <summary>
    /// Copies this type's fields onto a fresh instance, then lets BaseClone copy the base fields
    /// through the IAction reference.
    /// </summary>
    public override IAction Clone()
    {
        NPCAction action = new NPCAction();
        action.mMode = mMode;
        action.mID = mID;
        action.mClipID = mClipID;
        action.mPosition = mPosition;
        action.mString = mString;

		IAction action_src = action;
        BaseClone(ref action_src);
		
        return action;
    }

    /// <summary>
    /// base.Execute runs first; the handlers below then end the action themselves through OnFinish,
    /// a callback or a delayed end.
    /// </summary>
    public override void Execute(IEvent.EventMode eventMode,int parentEventID,InteractiveZone zone=null)
    {
        base.Execute(eventMode,parentEventID,zone);

        switch(mMode)
        {
            case Mode.PATH :            PathMode();         break;
            case Mode.POSITION :        PositionMode();     break;
            case Mode.ANIMATION :       AnimationMode();    break;
            case Mode.PUPPET_ANIM :     PuppetAnimation();  break;
            case Mode.PUPILS2TRANSFORM: Pupils2Transform(); break;
            case Mode.LOCK_RANDOM:      LockMode();         break;
            case Mode.FIXED_PUPIL_TARGET:FixedPupilsMode(); break;
        }   
    }    
    protected void PathMode()
    {
    }
    /// <summary>
    /// When the id does not resolve to an NPC, this logs and returns without calling OnFinish.
    /// </summary>
    protected void PositionMode()
    {            
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if (DialogAction.IsCorrectNPC(zone) == false)
        {
            Debug.Log("Incorrect reference to a NPC id");
            return;
        }

        zone.SetPosition(mPosition);
        // A positive mEndWaitSeconds hands the finish to GameData after that delay (for example
        // 1.5); zero or a negative value finishes immediately.
        if (mEndWaitSeconds > 0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        }
        else
        {
            OnFinish();
        }        
    }
    protected void AnimationMode()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(DialogAction.IsCorrectNPC(zone)==false)
        {
            Debug.Log("Incorrect reference to a NPC id");            
            return;
        }

        // When waiting, the animation's end callback calls OnFinish and mEndWaitSeconds is
        // ignored; otherwise the clip starts and the action ends now or after the delay.
        if(mWaitForActionEnd)
        {        
            zone.SetAnimation(mClipID,new InteractiveZone.AnimationEndCallback(OnFinish),null);        
        }
        else
        {
            zone.SetAnimation(mClipID);
            if(mEndWaitSeconds>0)
            {
                GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
            }
            else
            {
                OnFinish();
            }          
        }
    }    
    protected void PuppetAnimation()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(DialogAction.IsCorrectNPC(zone)==false)
        {
            Debug.Log("Incorrect reference to a NPC id");            
            return;
        }

        // This follows the same split as AnimationMode, but the zone is cast to NPC for the puppet
        // call, and PuppetCallback turns the pose-end callback into OnFinish.
        if(mWaitForActionEnd)
        {
            ((NPC)zone).StartPupetAnimation(mString,new BodyExpression.CustomPoseCallback(PuppetCallback));
        }
        else
        {
              
            ((NPC)zone).StartPupetAnimation(mString);
            if(mEndWaitSeconds>0)
            {
                GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
            }
            else
            {
                OnFinish();
            }          
        }
    }
    /// <summary>
    /// Handed to StartPupetAnimation as the pose-end callback; its only job is to finish the
    /// action.
    /// </summary>
    public void PuppetCallback()
    {
        OnFinish();
    }

    protected void Pupils2Transform()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(DialogAction.IsCorrectNPC(zone)==false)
        {
            Debug.Log("Incorrect reference to a NPC id");            
            // Unlike the position, animation and lock handlers, this one still calls OnFinish when
            // the id is bad.
            OnFinish();
            return;
        }

        ((NPC)zone).PupilsFollow(mString);        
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
    /// Any nonzero mClipID passes true to SetFullLock and 0 passes false; a bad id logs and returns
    /// without finishing.
    /// </summary>
    protected void LockMode()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(DialogAction.IsCorrectNPC(zone)==false)
        {
            Debug.Log("Incorrect reference to a NPC id");            
            return;
        }
        
        ((NPC)zone).SetFullLock((mClipID!=0));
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
    /// mClipID != 0 becomes the second FixedTarget argument; for example, the fixIt=true
    /// constructor stores 1, which gives true. A bad id still finishes the action.
    /// </summary>
    protected void FixedPupilsMode()
    {
        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
        if(DialogAction.IsCorrectNPC(zone)==false)
        {
            Debug.Log("Incorrect reference to a NPC id");            
            OnFinish();
            return;
        }
        
        ((NPC)zone).FixedTarget(mString,(mClipID!=0));        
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
    /// Applies only the end state, with no waits and no OnFinish; PATH and PUPPET_ANIM do nothing
    /// here, and a bad id logs and returns.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();

        switch(mMode)
        {
            case Mode.PATH :            break;
            case Mode.POSITION :        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(mID);
                                        if(DialogAction.IsCorrectNPC(zone)==false)
                                        {
                                            Debug.Log("Incorrect reference to a NPC id");            
                                            return;
                                        }
                                        zone.SetPosition(mPosition);                                        
                                        break;
            case Mode.ANIMATION :       InteractiveZone zone2 = IZonesManager.GetIZonesManager().GetZone(mID);
                                        if(DialogAction.IsCorrectNPC(zone2)==false)
                                        {
                                            Debug.Log("Incorrect reference to a NPC id");            
                                            return;
                                        }                                        
                                        zone2.SetAnimation(mClipID);                                        
                                        break;
            case Mode.PUPPET_ANIM :     break;
            case Mode.PUPILS2TRANSFORM: InteractiveZone zone4 = IZonesManager.GetIZonesManager().GetZone(mID);
                                        if(DialogAction.IsCorrectNPC(zone4)==false)
                                        {
                                            Debug.Log("Incorrect reference to a NPC id");            
                                            return;
                                        }
                                        ((NPC)zone4).PupilsFollow(mString);
                                        break;
            case Mode.LOCK_RANDOM:      InteractiveZone zone5 = IZonesManager.GetIZonesManager().GetZone(mID);
                                        if(DialogAction.IsCorrectNPC(zone5)==false)
                                        {
                                            Debug.Log("Incorrect reference to a NPC id");            
                                            return;
                                        }                                        
                                        ((NPC)zone5).SetFullLock((mClipID!=0));
                                        break;
            case Mode.FIXED_PUPIL_TARGET:InteractiveZone zone6 = IZonesManager.GetIZonesManager().GetZone(mID);
                                        if(DialogAction.IsCorrectNPC(zone6)==false)
                                        {
                                            Debug.Log("Incorrect reference to a NPC id");            
                                            return;
                                        }
                                        ((NPC)zone6).FixedTarget(mString,(mClipID!=0));                                         
                                        break;
        }            
    }

    /// <summary>
    /// CLICK skips leave the action untouched; every other skip mode applies the end state before
    /// the base abort handling.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if(mode==IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

    /// <summary>
    /// Builds the mode name, the base text, then mode-specific fields; ANIMATION with mID "npc1"
    /// and clip 3 gives "ANIMATION &lt;base&gt; npc1 3". LOCK_RANDOM and PATH add nothing further.
    /// </summary>
    public override string GetDescription()
    {
        string description = string.Empty;
        description = mMode.ToString();                
        description += " " + base.GetDescription();
        switch(mMode)
        {
            case Mode.PATH :            break;
            case Mode.POSITION :        description+=" "+mID+" "+mPosition;
                                        break;
            case Mode.ANIMATION :       description+=" "+mID+" "+mClipID;                                        
                                        break;
            case Mode.PUPPET_ANIM :     description+=" "+mID+" "+mString;
                                        break;
            case Mode.PUPILS2TRANSFORM: description+=" "+mID+" "+mString;
                                        break;
            case Mode.FIXED_PUPIL_TARGET:description+=" "+mID+" "+mString+" "+(mClipID!=0);
                                        break;
        }            

        return description;
    }

    /// <summary>
    /// The mode is stored as its int value, and the element names match the names ReadFromXml looks
    /// up.
    /// </summary>
    public override void WriteToXml()
    {
        Persistence p = Persistence.GetInstance();
        p.StartElement("NPCAction");
        base.WriteToXml();
        p.WriteString("mMode", (int)mMode);        
        p.WriteString("mID",mID);
        p.WriteString("mClipID",mClipID);
        p.WriteString("mPosition",mPosition);
        p.WriteString("mString",mString);
        p.EndElement();
    }
    /// <summary>
    /// Reads the fields in the order WriteToXml wrote them; int.Parse throws if the stored mode or
    /// clip text is not an integer.
    /// </summary>
    public static NPCAction ReadFromXml()
    {
        NPCAction action = new NPCAction();
        Persistence p = Persistence.GetInstance();        
        action.mMode = (Mode)int.Parse(p.ReadElementValue("mMode"));
        action.mID = p.ReadElementValue("mID");
        action.mClipID = int.Parse(p.ReadElementValue("mClipID"));
        action.mPosition = Helpers.ParseVector3(p.ReadElementValue("mPosition"));
        action.mString = p.ReadElementValue("mString");
        // Only an empty mString advances the reader one extra step; a non-empty one leaves it
        // where the last ReadElementValue left it.
        if(action.mString.Length==0)
            p.ReadNext();
        return action;
    }
}
