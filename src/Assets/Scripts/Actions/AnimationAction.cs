/*
 * Plays an animation code through the scene's AnimationMux. The action ends when the animation
 * calls back, after mEndWaitSeconds through GameData, or at once. Clone copies mCode and the base
 * data, and the XML methods store and read mCode.
 */
using UnityEngine;

public class AnimationAction : IAction
{
    public string mCode = string.Empty;

    public AnimationAction()
    {
    }

    public AnimationAction( string code )
    {
        mCode = code;
    }

    public override IAction Clone()
    {
        AnimationAction clone = new AnimationAction();

        clone.mCode = mCode;

        IAction baseInterface = clone;
        BaseClone( ref baseInterface );

        return clone;
    }

	public override void Execute( IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null )
	{     
        base.Execute( eventMode, parentEventID, zone );
    
        // Looks up the AnimationMux in the scene on every Execute. Without one it logs and returns
        // before any completion path runs.
        AnimationMux myAnimComp = Object.FindObjectOfType(typeof(AnimationMux)) as AnimationMux;
        
        if ( myAnimComp == null )
        {
            Debug.Log( "Add an AnimationMux to game manager" );
            return;
        }
        
        // With mWaitForActionEnd, OnFinish is handed to the mux as its callback. Otherwise the
        // animation is not observed, and the action ends by delay or immediately.
        if ( mWaitForActionEnd )
        {
		    myAnimComp.Play( mCode, new AnimationMux.Callback( OnFinish ) );
            return;
        }

        myAnimComp.Play( mCode, null );
        
        if ( mEndWaitSeconds > 0.0f )
        {
            GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
        }
        else
        {
            OnFinish();
        }
	}

    public override void SkipExecute()
    {
        base.SkipExecute();
    }
    
	/// <summary>
	/// A click skip returns here and leaves the action alone; other modes apply SkipExecute before
	/// the base abort.
	/// </summary>
	public override void OnAbort( IAction.SkipMode mode )
	{
        if ( mode == IAction.SkipMode.CLICK )
            return;
        
        SkipExecute();

        base.OnAbort( mode );
	}
	
	public override string GetDescription()
	{
		return "Animation action " + mCode + " " + base.GetDescription();
	}
    
	#region XML

	// serialization
	
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("AnimationAction");
        
        base.WriteToXml();
        
        persistence.WriteString( "animationCode", mCode );
        
        persistence.EndElement();
    }
    
    public static AnimationAction ReadFromXml()
    {
        AnimationAction action = new AnimationAction();
        Persistence persistence = Persistence.GetInstance();
        
        action.mCode = persistence.ReadElementValue("animationCode");
        
        return action;
    }

	#endregion
}
