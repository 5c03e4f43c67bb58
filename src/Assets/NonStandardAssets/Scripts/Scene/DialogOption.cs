/*
 * One selectable line of a dialog: a phrase looked up by ID, an optional list of event IDs, and
 * the flags the owning Dialog persists. With no events, Chose builds a throwaway talk event that
 * speaks the phrase and then switches the character back to talk. With events, it either runs them
 * directly until one executes, or wraps the first event whose conditions pass behind the option's
 * own phrase. ReadFromXml and WriteToXml handle the option's elements in the order Dialog's own
 * XML methods walk through.
 */
using UnityEngine;

public class DialogOption
{
    public int mID = -1;
    public long mPhraseID;
    public string mPhraseCode = string.Empty;
    public int[] mEvents;
    public bool mIsDeleted;
    public bool mIsActive;
    public int mTimesChosen;
    public bool mDontPlayOwnPhrase;
    public bool mCanSkip;
    /// <summary>
    /// Index into mEvents of the event started behind the phrase, or -1 after the phrase-only path;
    /// Callback branches on it.
    /// </summary>
    private int mvPendingEvent = -1;

    /// <summary>
    /// Looked up through XMLTextReader on every access; nothing is cached.
    /// </summary>
    public string mPhrase
    {
        get
        {
            return XMLTextReader.GetPhrase(this.mPhraseID).mText;
        }
    }

    public DialogOption()
	{
	}

    public void Chose(int dialog, IEvent.ActionBranchFinishCallback callback)
    {
        if (this.mEvents == null)
        {
            if (!this.mDontPlayOwnPhrase)
            {
                this.mvPendingEvent = -1;
                // The spoken phrase runs first, and its single next action switches the character
                // back to talking.
                DialogAction dialogAction = new DialogAction(this.mPhraseID, this.mPhraseCode, this.mCanSkip, true);
                dialogAction.mNextActions = new IAction[1];
                CharacterAction characterAction = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
                dialogAction.mNextActions[0] = characterAction;
                IEvent talkEvent = new IEvent();
                talkEvent.mID = -1;
                talkEvent.mSimultaneousActions = new IAction[1];
                talkEvent.mSimultaneousActions[0] = dialogAction;
                // The temporary event is registered with Persistence before it is executed.
                Persistence.AddEvent(talkEvent);
                talkEvent.ExecuteActions(IEvent.EventMode.TALK, callback, null);
                this.mTimesChosen++;
            }
            else
            {
                // This path frees the input lock and does not call callback.
                InputManager.FreeLock();
                Debug.Log("[FAIL!] This dialog option should have a linked event...");
            }
        }
        else
        {
            bool executed = false;
            // The count rises before any event is tried, so it also increases when none of the
            // events runs.
            this.mTimesChosen++;
            IEvent optionEvent = null;
            for (int i = 0; i < this.mEvents.Length && !executed; i++)
            {
                optionEvent = Persistence.GetEvent(this.mEvents[i]);
                if (this.mDontPlayOwnPhrase)
                {
                    // The loop moves on to the next event until one ExecuteActions call returns
                    // true.
                    executed = optionEvent.ExecuteActions(IEvent.EventMode.TALK, this.CallbackDecision(callback, optionEvent), null);
                }
                else if (optionEvent != null && optionEvent.CheckConditions(IEvent.EventMode.TALK))
                {
                    this.mvPendingEvent = i;
                    DialogAction dialogAction = new DialogAction(this.mPhraseID, this.mPhraseCode, this.mCanSkip, true);
                    dialogAction.mNextActions = new IAction[1];
                    ControlAction controlAction = new ControlAction(ControlAction.Mode.START_EVENT, this.mEvents[i]);
                    // The wrapper waits for the started event, so the finish callback fires only
                    // after that event ends.
                    controlAction.mWaitForActionEnd = true;
                    dialogAction.mNextActions[0] = controlAction;
                    IEvent talkEvent = new IEvent();
                    talkEvent.mID = int.MaxValue;
                    talkEvent.mSimultaneousActions = new IAction[1];
                    talkEvent.mSimultaneousActions[0] = dialogAction;
                    Persistence.AddEvent(talkEvent);
                    talkEvent.ExecuteActions(IEvent.EventMode.TALK, this.CallbackDecision(callback, optionEvent), null);
                    // Only the first passing event is used.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// When the event opens a dialog itself, no finish callback is passed, so this event's end does
    /// not end the current dialog.
    /// </summary>
    protected IEvent.ActionBranchFinishCallback CallbackDecision(IEvent.ActionBranchFinishCallback callback, IEvent iEvent)
    {
        if (iEvent.HasDialogOpenAction())
        {
            return null;
        }
        return callback;
    }

    /// <summary>
    /// With no pending event, the character switches back to talk. Otherwise the event recorded by
    /// Chose is run again in TALK mode.
    /// </summary>
    public void Callback()
    {
        if (this.mvPendingEvent < 0)
        {
            CharacterController2D.sInstance.SwitchToTalk(IEvent.EventMode.TALK, null, null);
        }
        else
        {
            Persistence.GetEvent(this.mEvents[this.mvPendingEvent]).ExecuteActions(IEvent.EventMode.TALK, null);
        }
    }

    /// <summary>
    /// Reads the ID, phrase ID and phrase code, then the flags, then an Events element whose "n"
    /// attribute gives how many e0, e1 and so on follow. When n is missing or "0", mEvents stays
    /// null, which Chose treats as the phrase-only case.
    /// </summary>
    public static DialogOption ReadFromXml()
    {
        DialogOption dialogOption = new DialogOption();
        Persistence instance = Persistence.GetInstance();
        dialogOption.mID = int.Parse(instance.ReadElementValue("ID"));
        dialogOption.mPhraseID = int.Parse(instance.ReadElementValue("phraseId"));
        string phraseCode = instance.ReadElementValue("phrase");
        if (phraseCode.Length > 0)
        {
            dialogOption.mPhraseCode = phraseCode;
        }
        instance.ReadNext();
        instance.ReadNext();
        dialogOption.mDontPlayOwnPhrase = false;
        if (instance.mvXmlReader.Name == "isDeleted")
        {
            dialogOption.mDontPlayOwnPhrase = (instance.ReadElementValue("isDeleted") != "0");
        }
        dialogOption.mDontPlayOwnPhrase = (instance.ReadElementValue("dontPlayOwnPhrase") != "0");
        dialogOption.mIsActive = (instance.ReadElementValue("isActive") != "0");
        instance.ReadNext();
        instance.ReadNext();
        if (instance.mvXmlReader.Name == "timesChoosen")
        {
            dialogOption.mCanSkip = (instance.ReadElementValue("timesChoosen") != "0");
        }
        else if (instance.mvXmlReader.Name == "canSkip")
        {
            dialogOption.mCanSkip = (instance.ReadElementValue("canSkip") != "0");
        }
        instance.MoveToNextElement("Events");
        string eventCount = instance.GetAttribute("n");
        if (eventCount != string.Empty && eventCount != "0")
        {
            int count = int.Parse(eventCount);
            dialogOption.mEvents = new int[count];
            for (int i = 0; i < count; i++)
            {
                dialogOption.mEvents[i] = int.Parse(instance.ReadElementValue("e" + i));
            }
        }
        return dialogOption;
    }

    public int WriteToXml(int id)
    {
        Persistence instance = Persistence.GetInstance();
        // The option's position in its dialog is passed as the requested ID, and the ID that
        // StartIDObject returns is stored and returned.
        this.mID = instance.StartIDObject("DialogOption", id);
        instance.WriteString("phraseId", (float)this.mPhraseID);
        instance.WriteString("phrase", this.mPhraseCode);
        instance.WriteString("dontPlayOwnPhrase", (!this.mDontPlayOwnPhrase) ? "0" : "1");
        instance.WriteString("isActive", (!this.mIsActive) ? "0" : "1");
        instance.WriteString("canSkip", (!this.mCanSkip) ? "0" : "1");
        if (this.mEvents != null)
        {
            if (this.mEvents.Length != 0)
            {
                instance.StartElement("Events", "n", this.mEvents.Length.ToString());
                for (int i = 0; i < this.mEvents.Length; i++)
                {
                    instance.WriteString("e" + i.ToString(), this.mEvents[i]);
                }
                instance.EndElement();
            }
            else
            {
                instance.StartElement("Events", "n", "0");
                instance.EndElement();
            }
        }
        else
        {
            instance.StartElement("Events", "n", "0");
            instance.EndElement();
        }
        instance.EndElement();
        return this.mID;
    }
}
