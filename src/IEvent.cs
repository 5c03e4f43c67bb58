using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Basic event base class. Contains only one comand set that activates when conditions conform.
/// </summary>
public class IEvent {
	
	/// <summary>
	/// Provide an integer ID for this action, or -1 if not
	/// supposed to hold a different integer than its index.
	/// </summary>
	public int mID = -1;
	
	/// <summary>
	///  Contains all commands of this event. Commands in the same
	///  simultaneous row execute at the same time, commands in next rows
	///  execute when all simultaneous commands end.
	/// </summary>
	public IAction[] mSimultaneousActions = null;
	
	/// <summary>
	/// Conditions that will define if the event can run or not.
	/// </summary>
	public Condition[] mConditions = null;
	
	/// <summary>
	/// Indicator about how many times this event was executed.
	/// The general use of this variable is determining if this event
	/// have ran yet in game.
	/// </summary>
	public int mTimesExecuted = 0;
	public bool mIsInventoryEvent;

	/// <summary>
	/// Callback executed when all event actions are finished.
	/// </summary>
	protected ActionBranchFinishCallback mpCallback = null;
	
	/// <summary>
	/// Stores all characters/npcs that will talk.
	/// This is read to prepare the characters to talk when this event
	/// is executed (position and animation).
	/// </summary>
	List<CharacterInterface> mvTalkingCharacterList = null;
	
	/// <summary>
	/// Callback executed after this event ends. This will be wiped after used.
	/// </summary>
	public ActionBranchFinishCallback mSecondaryCallback = null;
	
	/// <summary>
	/// Counter of active branches. When this number reaches zero, the event can
	/// end.
	/// </summary>
	private int mvNumBranches = 0;
	
	/// <summary>
	/// List of scripts that are attached to objects that are executing in this event.
	/// The purpose is to distinguish these objects from players and inform them that the event
	/// has ended when appropriate.
	/// </summary>
	public static List<MonoBehaviour> sActionEndListeners = new List<MonoBehaviour>();
	
	/// <summary>
	/// Adds a MonoBehaviour script as a listener for event end.
	/// </summary>
	/// <param name='listener'>
	/// MonoBehaviour attached to an object that will interact in this event.
	/// </param>
	public static void AddListener( MonoBehaviour listener ){
		
		sActionEndListeners.Add( listener );
	}
	
	/// <summary>
	/// Notifies listeners that this event has ended.
	/// </summary>
	public static void NotifyEventEnd(){
		
		for( int l = 0; l < sActionEndListeners.Count; ){
			
			if( sActionEndListeners[ l ] == null ){
				sActionEndListeners.RemoveAt( l );
				continue;
			}
			
			sActionEndListeners[ l ].SendMessage( "TalkEventFinished", SendMessageOptions.DontRequireReceiver );
			l++;
		}
		
		// End listeners
		sActionEndListeners.Clear();
	}
	
	/// <summary>
	/// Checks if the character is envolved in interaction.
	/// </summary>
	/// <returns>
	/// True is the specified object is important for this event, false if not.
	/// </returns>
	/// <param name='obj'>
	/// MonoBehaviour attached to the object to check.
	/// </param>
	public static bool IsCharacterInEvent( MonoBehaviour obj ){

		return sActionEndListeners.Contains( obj );
	}
	
	public virtual IEvent Clone(){

        IEvent newEvent = new IEvent();
        if (mSimultaneousActions != null)
        {
			newEvent.mSimultaneousActions = new IAction[mSimultaneousActions.Length];
            for (int i = 0; i < mSimultaneousActions.Length; i++)
            {
                newEvent.mSimultaneousActions[i] = mSimultaneousActions[i].Clone();
            }
        }

        if (mConditions != null)
        {
			newEvent.mConditions = new Condition[mConditions.Length];
            for (int i = 0; i < mConditions.Length; i++)
            {
                newEvent.mConditions[i] = mConditions[i].Clone();
            }
        }

		newEvent.mTimesExecuted = 0;
		
		return newEvent;
	}
	
	
	/// <summary>
	/// Executes the action of this event, with a callback when the actions finish.
	/// This function behaves similar to ExecuteActions.
	/// 
	/// This callback must, always be launched to release stuff, or else, actions
	/// will freeze.
	/// </summary>
	/// <returns>
	/// True if the event ran, false if not. The event may not execute (and return false) because
	/// conditions ar not met, because it's still executing, for example.
	/// </returns>
	/// <param name='eventMode'>
	/// Event solves most of the time interaction with objects. When other scripts need to verify
	/// conditions, they must provide a mode so it can verify if events will activate with that.
	/// </param>
	/// <param name='callback'>
	/// Callback to be executed when all actions will finish.
	/// </param>
	/// <param name='zone'>
	/// Level zone where this event was called.
	/// </param>
	public virtual bool ExecuteActions( EventMode eventMode, ActionBranchFinishCallback callback, InteractiveZone zone = null ){
		
		mpCallback = callback;
		return ExecuteActions( eventMode, zone );
	}
	
	
	/// <summary>
	/// Executes the actions of this event.
	/// </summary>
	/// <param name="eventMode">
	/// Event solves most of the time interaction with objects. When other scripts need to verify
	/// conditions, they must provide a mode so it can verify if events will activate with that.
	/// </param>
	/// <returns>
	/// True if the event ran, false if not. The event may not execute (and return false) because
	/// conditions ar not met, because it's still executing, for example.
	/// </returns>
	public virtual bool ExecuteActions( EventMode eventMode, InteractiveZone zone = null ){
		
		if( mSimultaneousActions == null ){
			return false;
		}
		
		if( !CheckConditions( eventMode ) ){
			return false;
		}
		
		// Abort instant action menu if it's open
		if( ActionMenu.IsOpen() ){
			ActionMenu.GetInstance().Close();
		}
		
		if( ActionManager.IsEventsActionActive( mID ) ){
			return true;
		}
		
		// Do anything needed, like characters preparation
		ActionFlowAnalysis( eventMode, zone );
		
		// Execute
		mvNumBranches = 1;
		
		// Special move actions
		if( zone == null ||
			mpCallback != null ||
			( eventMode != EventMode.LOOK || !zone.mGoToLook ) &&
			( eventMode != EventMode.USE || !zone.mGoToPick ) &&
			( eventMode != EventMode.TALK || !zone.mGoToTalk ) &&
			( eventMode != EventMode.DROP || !zone.mGoToDrop )
		){
			
			if( mSimultaneousActions.Length > 0 ){
				mSimultaneousActions[ 0 ].EndCallback = IncrementExecution;
			}
			
			mvNumBranches = mSimultaneousActions.Length;
			for( int i = mSimultaneousActions.Length - 1; i >= 0; i-- ){
				
				mSimultaneousActions[ i ].Execute( eventMode, mID, zone );
			}
		}else if( eventMode == EventMode.LOOK ){
			
			new CharacterAction(
				zone.mGoToLookPosition,
				CharacterAction.Mode.GETCLOSER,
				true
				){
					mNextActions = mSimultaneousActions,
					EndCallback = IncrementExecution
				}.Execute( eventMode, mID, zone );
		}else if( eventMode == EventMode.USE ){
			
			new CharacterAction(
				zone.mGoToPickPosition,
				CharacterAction.Mode.GETCLOSER,
				true
				){
					mNextActions = mSimultaneousActions,
					EndCallback = IncrementExecution
				}.Execute( eventMode, mID, zone );
		}else if( eventMode == EventMode.DROP ){
			
			new CharacterAction(
				zone.mGoToPickPosition,
				CharacterAction.Mode.GETCLOSER,
				true
				){
					mNextActions = mSimultaneousActions,
					EndCallback = IncrementExecution
				}.Execute( eventMode, mID, zone );
		}else if( eventMode == EventMode.TALK ){
			
			TalkAutoGoTo( eventMode, zone );
		}
		
		return true;
	}
	
	/// <summary>
	/// Actions that are done before commands in this event execute.
	/// </summary>
	/// <param name="eventMode">
	///  Event solves most of the time interaction with objects. When other scripts need to verify
	/// conditions, they must provide a mode so it can verify if events will activate with that.
	/// </param>
	/// <param name="zone">
	/// Level zone where this event was called.
	/// </param>
	protected void ActionFlowAnalysis( EventMode eventMode, InteractiveZone zone ) {
		
		// Talking objects
		PreloadTalkingCharacters();
		for( int i = 0; i < mvTalkingCharacterList.Count; i++ ){
			mvTalkingCharacterList[i].GetReadyToTalk();
			sActionEndListeners.Add( (MonoBehaviour)mvTalkingCharacterList[i] );
			
		}
		
		// Character pupils following
		// If the zone that called this event is an NPC, ignore speakers
		if( CasualCursor.IsNPC( zone ) && eventMode == EventMode.TALK ){
			
			if( CharacterController2D.GetCharacter() == null ){ return; }
			
			CharacterController2D.GetCharacter().AddPendingPupilsFollow( ( (NPC)zone ).GetEyeTransform() );
            return;
		}
		
		if( CharacterController2D.GetCharacter() == null ){ return; }
		
		if( mvTalkingCharacterList.Count > 0 ){
            CharacterController2D.GetCharacter().AddPendingPupilsFollow(mvTalkingCharacterList[0].GetEyeTransform());
		}
		else if( zone != null ){
            CharacterController2D.GetCharacter().AddPendingPupilsFollow(zone.transform);
		}
		else{
            CharacterController2D.GetCharacter().ClearPendingPupilsFollow();
		}
	}
	
	/// <summary>
	/// Prepares the character if the event has a command to talk.
	/// </summary>
	/// <param name="eventMode">
	/// Event solves most of the time interaction with objects. When other scripts need to verify
	/// conditions, they must provide a mode so it can verify if events will activate with that.
	/// </param>
	/// <param name="zone">
	/// Level zone where this event was called.
	/// </param>
	protected void TalkAutoGoTo( EventMode eventMode, InteractiveZone zone = null ){
		
		if( mSimultaneousActions != null &&
		    mSimultaneousActions.Length > 0 &&
		    mSimultaneousActions[0].GetType() == typeof( CharacterAction ) &&
			( (CharacterAction)mSimultaneousActions[0] ).mMode == CharacterAction.Mode.DESTINATION
		){
            
			mSimultaneousActions[ 0 ].EndCallback = IncrementExecution;
			mvNumBranches = mSimultaneousActions.Length;
			
			for( int i = mSimultaneousActions.Length - 1; i >= 0; i-- ){
				
				mSimultaneousActions[ i ].Execute( eventMode, mID, zone );
			}
			
			return;
		}
		
		CharacterAction moveForward = new CharacterAction( zone.mTalkPosition, CharacterAction.Mode.GETCLOSER, true );
		moveForward.mNextActions = mSimultaneousActions;
		moveForward.EndCallback = IncrementExecution;
		
		// Do not interrupt any event, or else will stop action
		if( 
			mSimultaneousActions != null &&
			mSimultaneousActions.Length > 0 &&
			mSimultaneousActions[0].GetType() == typeof( ControlAction ) &&
			( (ControlAction)mSimultaneousActions[0] ).mMode == ControlAction.Mode.START_EVENT
		){
			
			// Go to talk position and execute the event all in zero
			// Actions will execute only when reached destination
			moveForward.Execute( eventMode, mID, null );
		}else{
			
			// Move and execute automatically when reached destination
			moveForward.Execute( eventMode, mID, zone );
		}
	}
	
	/// <summary>
	/// Creates a list of all talking characters of this event.
	/// Scripts of NPCs will use this information to turn pupils
	/// to direction of NPCs (this way they don't look ahead to
	/// where they are going to talk.
	/// </summary>
	protected void PreloadTalkingCharacters(){
		
		if( mvTalkingCharacterList == null ){
			mvTalkingCharacterList = new List<CharacterInterface>();
		}else{
			mvTalkingCharacterList.Clear();
		}
		
		PreloadTalkingCharactersRecursive( this.mSimultaneousActions );
	}
	
	/// <summary>
	/// Unwinds the actions of this event to create a list of
	/// all talking characters.
	/// </summary>
	/// <param name="simultaneousActions">
	/// Array of simultaneous actions to check.
	/// </param>
	protected void PreloadTalkingCharactersRecursive( IAction[] simultaneousActions ){
		
		if( simultaneousActions == null ){ return; }
		
		DialogAction da = null;
		CharacterInterface talker = null;
		for( int i = 0; i < simultaneousActions.Length; i++ ){
			
			if( simultaneousActions[i].GetType() == typeof( DialogAction ) ){
				
				da = (DialogAction)simultaneousActions[i];
				
				if( da.mMode == DialogAction.Mode.PHRASE ){
					
					talker = DialogAction.GetTalker( da.mID );
					
					if( talker != null && talker.GetName().ToLower() != "randal" ){
						
						mvTalkingCharacterList.Add( talker );
					}
				}
			}
			
			PreloadTalkingCharactersRecursive( simultaneousActions[i].mNextActions );
		}
		
	}
	
	/// <summary>
	/// Checks if this event contains a pickup action, used by ActionMenu.
	/// </summary>
	/// <returns>
	/// True if this event will call a CharacterAction.Mode.PICKUP_EVENT,
	/// false otherwise.
	/// </returns>
	public bool EventContaisPickup(){
		
		return EventContaisPickupRecursive( mSimultaneousActions );
	}
	
	/// <summary>
	/// Recursively searches the events for pickup token actions.
	/// </summary>
	/// <returns>
	/// True is a pickup was found, false otherwise.
	/// </returns>
	/// <param name='simultaneousActions'>
	/// Actions to look at.
	/// </param>
	protected bool EventContaisPickupRecursive( IAction[] simultaneousActions ){
		
		if( simultaneousActions == null ){ return false; }
		
		CharacterAction ca = null;
		bool result = false;
		for( int i = 0; i < simultaneousActions.Length && !result; i++ ){
			
			if( simultaneousActions[i].GetType() == typeof( CharacterAction ) ){
						
				ca = (CharacterAction)simultaneousActions[i];
				if( ca.mMode == CharacterAction.Mode.PICKUP_EVENT ){
					return true;
				}
			}
			
			result |= EventContaisPickupRecursive( simultaneousActions[i].mNextActions );
		}
		
		return result;
	}
	
	/// <summary>
	/// Raises the amount of times this event has executed by 1, and saves this to player prefabs.
	/// </summary>
	public void IncrementExecution(){
		
		mTimesExecuted++;
		
		string key = GetPrefix( mIsInventoryEvent, mID, true );
		
		SaveGameManager.SetInt( key + "_ex", mTimesExecuted );
	}
	
	/// <summary>
	/// Verifies if conditions are met in this event to be able to execute actions.
	/// </summary>
	/// <returns>
	/// True is all conditions are met, false if not or there are no conditions.
	/// </returns>
	/// <param name='eventMode'>
	/// Event solves most of the time interaction with objects. When other scripts need to verify
	/// conditions, they must provide a mode so it can verify if events will activate with that.
	/// </param>
	public bool CheckConditions( EventMode eventMode ){
		
		if( mConditions == null || mConditions.Length == 0 ){
			return true;
		}
		
		bool result = true;
		for( int i = mConditions.Length - 1; i >= 0 && result; i-- ){
			
			result &= mConditions[i].CheckCondition( eventMode );
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the interaction modes for this event. This can be a number of modes,
	/// shown in bit format.
	/// </summary>
	/// <returns>
	/// An int with the different interaction modes possible.
	/// </returns>
	public int GetActionsMask( int droppedObject = -1 ){
		
		int result = 0;
		bool allConditionsAreInteractionModeConditions = true;
		EventMode eventMode = EventMode.NORMAL;
		
		if( mConditions != null ){
	
			for( int i = mConditions.Length - 1; i >= 0; i-- ){
				
				if( mConditions[i].GetType() == typeof( InteractionModeCondition ) ){
					
					InteractionModeCondition imc = (InteractionModeCondition)mConditions[i];
	
					if( imc.IsMode( InteractionModeCondition.ConditionMode.MULTI ) ){
						
						result = imc.GetActionMask();
					}else if( imc.CheckMode( InteractionModeCondition.ConditionMode.DROP ) &&
						droppedObject != -1
					){
						for( int e = mConditions.Length - 1; e >= 0; e-- ){
								
							if( mConditions[e].GetType() == typeof( InventoryCondition ) ){
								
								InventoryCondition invC = (InventoryCondition)mConditions[e]; 
								if( invC.mMode == InventoryCondition.ConditionMode.DROPPED_OBJECT){
									
									if( invC.CheckDropped( droppedObject ) ){
										result |= IEvent.kDROP_MASK;
										eventMode = EventMode.DROP;
									}
								}
							}
						}
					}else if( imc.CheckMode( InteractionModeCondition.ConditionMode.LOOK ) ){
						
						result |= IEvent.kLOOK_MASK;
						eventMode = EventMode.LOOK;
					}else if( imc.CheckMode( InteractionModeCondition.ConditionMode.USE ) ){
						
						result |= IEvent.kUSE_MASK;
						eventMode = EventMode.USE;
					}else if( imc.CheckMode( InteractionModeCondition.ConditionMode.TALK ) ){
						
						result |= IEvent.kTALK_MASK;
						eventMode = EventMode.TALK;
					}else if( imc.CheckMode( InteractionModeCondition.ConditionMode.LOOK_OR_TALK ) ){
						
						result |= IEvent.kLOOK_MASK | IEvent.kTALK_MASK;
						eventMode = EventMode.LOOK;
					}
				}
			}
		}
		
		// Check existing events
		if( result != 0 ){
			
			for( int i = mConditions.Length - 1; i >= 0 && allConditionsAreInteractionModeConditions; i-- ){
				
				if( mConditions[i].GetType() != typeof( InteractionModeCondition ) ){
					
					if( !mConditions[i].CheckCondition( eventMode ) ){
					
						allConditionsAreInteractionModeConditions = false;
					}
				}
			}
			
			if( !allConditionsAreInteractionModeConditions ){
			
				result = 0;
			}
		}
		
		// Disable icons when event is a block event, will disable
		// all the icons and it'll go straight to event menu
		// This presumes that the only icon show will	be the block
		// icon.
		if( result != 0 &&
			mSimultaneousActions != null &&
			mSimultaneousActions.Length > 0 &&
			mSimultaneousActions[ 0 ].GetType() == typeof( ControlAction )
		){
			ControlAction ca = (ControlAction)mSimultaneousActions[ 0 ];
			if( ca.mMode == ControlAction.Mode.BLOCK_NEXT_EVENTS ){
				result = kBLOCK_MASK;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Checks if a dialog action was used in this event.
	/// </summary>
	/// <returns>
	/// True if a dialog action was found false if not.
	/// </returns>
	public bool HasDialogOpenAction(){
		
		if( this.mSimultaneousActions == null ){
			return false;
		}
		
		bool result = false;
		for( int i = 0; i < this.mSimultaneousActions.Length && !result; i++ ){
			result = HasDialogOpenActionRecursive( this.mSimultaneousActions[i] );
		}
		
		return result;
	}
	
	/// <summary>
	/// Recursively checks for a dialog action that opens a dialog tree.
	/// </summary>
	/// <returns>
	/// True if a dialog action was found false if not.
	/// </returns>
	/// <param name='action'>
	/// Action to check.
	/// </param>
	protected bool HasDialogOpenActionRecursive( IAction action ){
		
		if( action.GetType() == typeof( DialogAction ) ){
			DialogAction da = (DialogAction)action;
			return da.mMode == DialogAction.Mode.TREE;
		}
		
		if( action.mNextActions == null ){
			return false;
		}
		
		bool result = false;
		for( int i = 0; i < action.mNextActions.Length && !result; i++ ){
			result = HasDialogOpenActionRecursive( action.mNextActions[i] );
		}
		return result;
	}
	
	/// <summary>
	/// Adds active branches to this event, when the value reaches zero, the event will end.
	/// </summary>
	/// <param name='newBranches'>
	/// New number of branches active to check.
	/// </param>
	public void AddBranches( int newBranches ){
		mvNumBranches += newBranches;
	}
	
	/// <summary>
	/// Console a branch that was being ran, when the value reaches zero, the event will end.
	/// If event aborted execution of any actions, aborted flag will be set to true.
	/// </summary>
	/// <param name='aborted'>
	/// True if any active action was told to abort, false if not.
	/// </param>
	public void ActionBranchFinished( bool aborted ){
		
		mvNumBranches--;
		
		if( ActionManager.IsEventsActionActive( mID ) || mvNumBranches > 0 ){
			return;
		}
		
		if( mpCallback != null ){
			int ex = mTimesExecuted;
			mpCallback( aborted );
			if( ex == mTimesExecuted ){
				IncrementExecution();
			}
		}else{
			
			// Notify for special actions
			NotifyEventEnd();
			IncrementExecution();
		}
		
		// Callbacks secondary
		if( mSecondaryCallback != null ){
			mSecondaryCallback( aborted );
			
			mSecondaryCallback = null;
		}
	}
	
	/// <summary>
	/// Save the info about this event to an XML file for posteriated use.
	/// </summary>
	/// <returns>
	/// The integer id of this event inisde manager.
	/// </returns>
	public virtual int WriteToXml(){
		
		Persistence pers = Persistence.GetInstance();
		
		mID = pers.StartIDEvent( "IEvent", mID );
		
		pers.WriteString( "mTimesExecuted", mTimesExecuted );
		
		if( mConditions == null || mConditions.Length == 0 ){
			
			pers.StartElement( "Conditions", "n", "0" );
			pers.EndElement();
		}else{
		
			pers.StartElement( "Conditions", "n", mConditions.Length.ToString() );
			
			for( int i = 0; i < mConditions.Length; i++ ){
				
				mConditions[i].WriteToXml();
			}
			
			pers.EndElement();
		}

		if( mSimultaneousActions == null || mSimultaneousActions.Length == 0 ){
			
			pers.StartElement( "Actions", "n", "0" );
		}else{
				
			pers.StartElement( "Actions", "n", mSimultaneousActions.Length.ToString() );
			
			for( int i = 0; i < mSimultaneousActions.Length; i++ ){
				if( mSimultaneousActions[i] == null ){
					Debug.Log( "Action is null!!!" );
				}else{
				
					mSimultaneousActions[i].WriteToXml();
				}
			}
		}
		
		pers.EndElement();
		
		pers.EndElement();
		
		return mID;
	}
	
	/// <summary>
	/// Reads the player prefabs, and sets if this event has played before.
	/// </summary>
	public void ReadPlayerPrefs(){
		
		string key = GetPrefix( mIsInventoryEvent, mID, true );
		if( SaveGameManager.ContainsKey( key + "_ex" ) ){
			
			mTimesExecuted = SaveGameManager.GetInt( key + "_ex", -1 );
		}else{
			
			string key2 = GetPrefix( mIsInventoryEvent, mID );
			if( !SaveGameManager.ContainsKey( key2 + "_ex" ) ){
				mTimesExecuted = 0;
				SaveGameManager.SetInt( key + "_ex", mTimesExecuted );
				return;
			}
			
			mTimesExecuted = SaveGameManager.GetInt( key2 + "_ex", -1 );
			SaveGameManager.SetInt( key + "_ex", mTimesExecuted );
			SaveGameManager.Unset( key2 + "_ex" );
		}
	}
	
	/// <summary>
	/// Reads an event from the persistence xml manager.
	/// </summary>
	/// <returns>
	/// Event that was stored in a Persistence read format.
	/// </returns>
	/// <param name='isInventoryEvent'>
	/// An object variable that will be marked as inventory event
	/// </param>
	public static IEvent ReadFromXml( bool isInventoryEvent = false ){

	    IEvent newEvent = new IEvent();
		Persistence pers = Persistence.GetInstance();
		
		newEvent.mID = System.Int32.Parse( pers.ReadElementValue( "ID" ) );
		pers.ReadNext();
		newEvent.mTimesExecuted = Int32.Parse( pers.ReadElementValue( "mTimesExecuted" ) );
		pers.ReadNext();
		
		pers.MoveToNextElement( "Conditions" );
		string tmp = pers.GetAttribute( "n" );
		if( tmp != string.Empty && tmp != "0" ){

			int arraySize = Int32.Parse( tmp );
			pers.ReadNext();
			
			newEvent.mConditions = new Condition[ arraySize ];
			for( int i = 0; i < arraySize; i++ ){
	            
				newEvent.mConditions[i] = Condition.ReadFromXml();
				if( newEvent.mConditions[i].GetType() == typeof( EventCondition ) ){
					( (EventCondition)newEvent.mConditions[i] ).mOwnerEvent = newEvent.mID;
				}
			}
		}
		
		pers.MoveToNextElement( "Actions" );
		tmp = pers.GetAttribute( "n" );
		if( tmp != string.Empty && tmp != "0" ){

			int arraySize = Int32.Parse( tmp );
			pers.ReadNext();
			
			newEvent.mSimultaneousActions = new IAction[ arraySize ];
			for( int i = 0; i < arraySize; i++ ){
	            
				newEvent.mSimultaneousActions[i] = IAction.ReadFromXml();
			}
		}
		
		newEvent.mIsInventoryEvent = isInventoryEvent;
		newEvent.ReadPlayerPrefs();
		
		return newEvent;
	}
	
	/// <summary>
	/// Gets the prefix for PlayerPrefs variables for this event.
	/// </summary>
	/// <returns>
	/// A string.
	/// </returns>
	/// <param name='isInventory'>
	/// True if this event is an inventory event, false otherwise.
	/// </param>
	/// <param name='id'>
	/// Id of event.
	/// </param>
	public static string GetPrefix( bool isInventory, int id, bool newForm = false ){
		
		string result = isInventory ? "Inventory_Event_" : "L" + Application.loadedLevel + "_Event_";
		
		if( newForm ){
			result = isInventory ? "Inventory_Event_" : "L" + Application.loadedLevelName + "_Event_";
		}
		
		return result + id;
	}
	
	/// <summary>
	/// Indicates how this event should interact.
	/// </summary>
	public enum EventMode{
		NORMAL = 0,
		DROP = 1,
		USE = 2,
		TALK = 3,
		LOOK = 4,
	}
	
    /// <summary>
    /// Callback executed at the end of an event.
    /// </summary>
    /// <param name='aborted'>
    /// True if the event was skipped, false if it ran normally.
    /// </param>
    public delegate void ActionBranchFinishCallback( bool aborted );
	
	public const int kTALK_MASK = 1;
	public const int kUSE_MASK = 2;
	public const int kLOOK_MASK = 4;
	public const int kDROP_MASK = 8;
	public const int kBLOCK_MASK = 16;
}
