/*
 * Evaluates level-related conditions so that events can be triggered: the current scene name, the
 * Monday number, game variables, the previous level or the last sticker. CheckCondition picks one
 * check by mMode. mLevelName holds the name, variable expression or sticker to compare. mMonday is
 * the expected Monday number, and in variable mode a value of 0 works as a negation flag. Variable
 * expressions may join names with " && " or " || " and may prefix a name with '!' to negate it.
 */
using UnityEngine;


/*
 * 
 *      Used by ManagerEvent to trigger events
 * 
 */
public class LevelCondition : Condition
{
    public ConditionMode mMode;
    public string mLevelName = string.Empty;
    public int mMonday = -1;                   //Used as 'not', -1 represents inactive


    //LevelCondition constructor
    public LevelCondition()
    {
    }


    //Creates an instance as a copy of this
    public override Condition Clone()
    {
        return new LevelCondition() { mMode = mMode, mLevelName = mLevelName, mMonday = mMonday};
    }


    //Checks the Condition
    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool check = false;

        switch(mMode)
        {
            case ConditionMode.LEVEL:
                check = Level();
                break;
            case ConditionMode.MONDAY:
                check = Monday();
                break;
            case ConditionMode.VARIABLE_SET:
                check = Variable();
                break;
            case ConditionMode.PREVIOUS_LEVEL:
                check = PreviousMode();
                break;
            case ConditionMode.STICKER:
                check = StickerMode();
                break;
        }

        return check;
    }


    protected bool Level()
    {
        // Exact, case-sensitive comparison with the name of the loaded scene.
        return (Application.loadedLevelName == mLevelName);
    }


    protected bool Monday()
    {
        return (GameData.GetMondayNumber() == mMonday);
    }


    protected bool PreviousMode()
    {
        // Compared, case-sensitively, with the level that GameData recorded as the last one.
        return GameData.sInstance.mLastLevel == mLevelName; 
    }


    protected bool StickerMode()
    {
        string sticker = SpawnPointData.GetLastSticker();

        //From a specific sticker
        if (mLevelName.Contains("!"))
        {
            string id = mLevelName.Remove(0, 1);
            return !(sticker.ToLower().CompareTo(id.ToLower()) == 0);
        }
        else
            return sticker.ToLower().CompareTo(mLevelName.ToLower()) == 0;
    }


    protected bool Variable()
    {
        // Compound forms are tried only above 5 characters, since the shortest one, "a && b", has
        // 6.
        if (mLevelName.Length > 5)
        {
            if (mLevelName.Contains("||") || mLevelName.Contains("&&"))
            {
                // " && " is tried first, so a string holding both operators is treated as AND,
                // with the " || " text left inside a term.
                string[] split = mLevelName.Split(new string[] { " && " }, 0);

                //It's AND
                if (split.Length > 1)
                    return HandleAND(split);

                //It's OR
                split = mLevelName.Split(new string[] { " || " }, 0);
                if (split.Length > 1)
                    return HandleOR(split);
            }
        }

        //Just one
        if (mMonday == 0) 
            return !GameData.IsSetVariable(mLevelName);
        else  
            return GameData.IsSetVariable(mLevelName);
    }


    protected bool HandleAND(string[] split)
    {
        bool ret = true;
        for (int i = 0; i < split.Length; i++)
        {
            //Not
            if (split[i][0] == '!')
                ret &= !GameData.IsSetVariable(split[i].Substring(1));

            //Normal
            else
                ret &= GameData.IsSetVariable(split[i]);
        }

        // mMonday 0 negates the whole combined result, after each term's '!' has been applied.
        return mMonday == 0 ? !ret : ret;
    }


    protected bool HandleOR(string[] split)
    {
        bool ret = false;
        for (int i = 0; i < split.Length; i++)
        {
            //Not
            if (split[i][0] == '!')
                ret |= !GameData.IsSetVariable(split[i].Substring(1));

            //Normal
            else
                ret |= GameData.IsSetVariable(split[i]);
        }

        // Same inversion as HandleAND, so "a || b" with mMonday 0 is true only when neither
        // variable is set.
        return mMonday == 0 ? !ret : ret;
    }


#region persistence
    public override void WriteToXml()
    {
        Persistence persistence = Persistence.GetInstance();
        persistence.StartElement("LevelCondition");

            base.WriteToXml();
            persistence.WriteString("mMode",    (int)mMode);
            persistence.WriteString("mLevelName",  mLevelName);
            persistence.WriteString("mMonday",  mMonday);

        persistence.EndElement(); 
    }


    public static LevelCondition ReadFromXml()
    {
        LevelCondition cond = new LevelCondition();
        Persistence persistence = Persistence.GetInstance();

        cond.mMode      = (ConditionMode)int.Parse(persistence.ReadElementValue("mMode"));
        cond.mLevelName = persistence.ReadElementValue("mLevelName");
        // Stored as an integer, so -1 marks the inactive Monday value on reload.
        cond.mMonday   = int.Parse(persistence.ReadElementValue("mMonday"));

        return cond;
    }
#endregion persistence


    public override string GetDescription()
    {
        string monday = "L:" + mMode + ":";

        // Adds "(!)" when the condition is inverted, giving for example "L:VARIABLE_SET:(!)door".
        if (mMode == ConditionMode.VARIABLE_SET && mMonday == 0)
            monday += "(!)";
        else if (mMode == ConditionMode.STICKER && mLevelName.Contains("!"))
            monday += "(!)";

        return monday + mLevelName;
    }


    //The type of Condition used by LevelCondition
    public enum ConditionMode
    {
        LEVEL,
        MONDAY,
        VARIABLE_SET,
        PREVIOUS_LEVEL,
        STICKER
    }
}
