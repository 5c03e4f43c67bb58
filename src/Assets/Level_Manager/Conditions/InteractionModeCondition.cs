using UnityEngine;


/*
 * 
 *      Used by ManagerEvent to trigger events
 * 
 */
public class InteractionModeCondition : Condition
{
    public int mMode = 0;


    //InteractionModeCondition constructor
    public InteractionModeCondition()
    {
    }


    //InteractionModeCondition constructor
    public InteractionModeCondition(ConditionMode mode)
    {
        mMode = (int)mode;
    }


    //InteractionModeCondition constructor
    public InteractionModeCondition(int mode)
    {
        mMode = mode;
    }


    //Creates an instance as a copy of this
    public override Condition Clone()
    {
        return new InteractionModeCondition() { mMode = mMode };
    }


    //Checks the Condition
    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool check = false;

        switch ((ConditionMode)mMode)
        {
            case ConditionMode.DOUBLE_CLICK:
                check = InputManager.IsDoubleClick(1);
                break;
            case ConditionMode.NORMAL:
                check = (eventMode == IEvent.EventMode.NORMAL);
                break;
            case ConditionMode.USE:
                check = (eventMode == IEvent.EventMode.USE);
                break;
            case ConditionMode.LOOK:
                check = (eventMode == IEvent.EventMode.LOOK);
                break;
            case ConditionMode.DROP:
                check = (eventMode == IEvent.EventMode.DROP);
                break;
            case ConditionMode.TALK:
                check = (eventMode == IEvent.EventMode.TALK);
                break;
            case ConditionMode.LOOK_OR_TALK:                
                check = (eventMode == IEvent.EventMode.TALK || eventMode == IEvent.EventMode.LOOK);
                break;

            default:
                check = CheckMode((int)eventMode);      //Raw value
                break;
        }

        return check;
    }



    //Checks if condition is the give mode, or a multi-mode containing it
    public bool IsMode(ConditionMode mode)
    {
        if ((int)mode == mMode)
            return true;
        else if ((int)mode >= (int)ConditionMode.MULTI && mMode >= (int)ConditionMode.MULTI)
            return true;
        else
            return false;
    }



    //Checks the mode given. If we don't use the special modes (multi, look_or_talk) we directly can check if mode == mMode.
    //      Among special modes, we can check if the two modes === mMode.
    public bool CheckMode(int mode)
    {
        if (mode == mMode)
            return true;

        if (mMode >= (int)ConditionMode.MULTI)
        {
            bool[] options = GetOptions(mMode);
            bool ret = true; 

            if (mode >= (int)ConditionMode.MULTI)       //multi compare option by option
            {
                bool[] modeOpts = GetOptions(mode);
                for (int i = 0; i < options.Length; i++)
                    ret &= (options[i] && (options[i] == modeOpts[i]));
            }
            else                                        //mode compare mMode option by option
            {
                ret = false;
                bool[] modeOpts = GetOptions((IEvent.EventMode)mode);
                for (int i = 0; i < options.Length && i < modeOpts.Length; i++)
                    ret |= (options[i] && (options[i] == modeOpts[i]));
            }

            return ret;
        }

        return false;
    }


    //Checks the mode given. If we don't use the special modes (multi, look_or_talk) we directly can check if mode == mMode.
    //      Among special modes, we can check if any mode matches
    public bool CheckMode(ConditionMode mode)
    {
        if ((int)mode == mMode)
            return true;

        if (mMode >= (int)ConditionMode.MULTI)
        {
            bool[] options = GetOptions(mMode);
            bool ret = false;
            bool[] modeOpts = GetOptions(mode);

            Debug.Log(mode + " " + mMode);

            for (int i = 0; i < options.Length; i++)
                ret |= (options[i] && (options[i] == modeOpts[i]));

            return ret;
        }

        return false;
    }


    //Returns action bitmask equivalent to this one.
    //      Used for Action buttons (only TALK, USE, LOOK and DROP can be represented)
    public int GetActionMask()
    {
        int mask = 0;
        bool[] options = GetOptions(mMode);

        if (options[(int)ConditionMode.TALK] || options[(int)ConditionMode.LOOK_OR_TALK])
            mask |= IEvent.kTALK_MASK;
        if (options[(int)ConditionMode.USE])
            mask |= IEvent.kUSE_MASK;
        if (options[(int)ConditionMode.LOOK] || options[(int)ConditionMode.LOOK_OR_TALK])
            mask |= IEvent.kLOOK_MASK;
        if (options[(int)ConditionMode.DROP])
            mask |= IEvent.kDROP_MASK;

        return mask;
    }


    //Returns a bit-mask representing the options array
    public static int GetMask(bool[] options)
    {
        int numBits = (int)Mathf.Floor(Mathf.Log((float)ConditionMode.MULTI) / Mathf.Log(2f)) + 2;  
        int mask = 0;

        for(int i = 0 ; i < options.Length ; i++)
        {
            if(options[i])
                mask |= 1 << (numBits+i);
        }

        return mask;
    }


    //Returns an options array from the bit-mask containing it
    public static bool[] GetOptions(int mask)
    {
        int numBits = (int)Mathf.Floor(Mathf.Log((float)ConditionMode.MULTI) / Mathf.Log(2f)) + 2; 
        bool[] options = new bool[(int)ConditionMode.MULTI];

        for(int i = 0 ; i < options.Length ; i++)
            options[i] = ((1 << (i + numBits) & mask) != 0);

        return options;
    }


    //Returns an array of options corresponding to the EventMode defined
    public static bool[] GetOptions(IEvent.EventMode mode)
    {
        int imode = (int)mode;
        bool[] options = new bool[(int)ConditionMode.TALK + 1];

        for (int i = 0; i < options.Length; i++)
            options[i] = false;

        if (mode == IEvent.EventMode.DROP)
            options[(int)ConditionMode.DROP] = true;            
        else if (mode == IEvent.EventMode.USE)
            options[(int)ConditionMode.USE] = true;
        else if (mode == IEvent.EventMode.TALK)
            options[(int)ConditionMode.TALK] = true;
        else if (mode == IEvent.EventMode.LOOK)
            options[(int)ConditionMode.LOOK] = true;
        else if (imode >=0 && imode < options.Length)
            options[imode] = true;

        return options;
    }


    //Returns an array of options corresponding to the ConditionMode defined
    public static bool[] GetOptions(ConditionMode mode)
    {
        bool[] options = new bool[(int)ConditionMode.MULTI];

        options[(int)mode] = true;

        return options;
    }
    


#region persistence
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("InteractionModeCondition");

            base.WriteToXml();
            persistence.WriteString("mMode",  mMode);

        persistence.EndElement(); 
    }


    public static InteractionModeCondition ReadFromXml()
    {
        InteractionModeCondition cond = new InteractionModeCondition();
        Persistence persistence = Persistence.GetInstance();

        cond.mMode = int.Parse(persistence.ReadElementValue("mMode"));

        return cond;
    }
#endregion persistence


    public override string GetDescription()
    {
        return "IM:" + (ConditionMode)mMode;
    }



    public enum ConditionMode
    {
        NORMAL          = 0,
        USE             = 1,
        LOOK            = 2,
        DROP            = 3,
        TALK            = 4,
        DOUBLE_CLICK    = 5,
        LOOK_OR_TALK    = 6,
        MULTI           = 7
    }


}
