/*
 * Serializable base for game conditions. Subclasses override Clone, CheckCondition, WriteToXml and
 * GetDescription; the base returns a fresh instance, false, nothing and an empty string.
 * ReadFromXml reads an element name from the shared Persistence reader and hands off to the
 * matching subclass reader.
 */
using System;
using UnityEngine;

[Serializable]
public class Condition
{
    public Condition()
    {
    }

    public virtual Condition Clone()
    {
        return new Condition();
    }

    public virtual bool CheckCondition(IEvent.EventMode eventMode)
    {
        return false;
    }

    public virtual void WriteToXml()
    {
    }

    /// <summary>
    /// Moves to the next element and reads its name, then moves once more before the subclass
    /// reader reads its values. A name that matches none of the branches returns null.
    /// </summary>
    public static Condition ReadFromXml()
    {
        Condition lCondition = null;
        Persistence lPersistence = Persistence.GetInstance();
        lPersistence.MoveToNextElement();
        string lElement = lPersistence.ReadElementName();
        lPersistence.MoveToNextElement();
        if (lElement == "EventCondition")
        {
            lCondition = EventCondition.ReadFromXml();
        }
        else if (lElement == "DialogCondition")
        {
            lCondition = DialogCondition.ReadFromXml();
        }
        else if (lElement == "InventoryCondition")
        {
            lCondition = InventoryCondition.ReadFromXml();
        }
        else if (lElement == "IZoneCondition")
        {
            lCondition = IZoneCondition.ReadFromXml();
        }
        else if (lElement == "LevelCondition")
        {
            lCondition = LevelCondition.ReadFromXml();
        }
        else if (lElement == "PlayerCondition")
        {
            lCondition = PlayerCondition.ReadFromXml();
        }
        else if (lElement == "InteractionModeCondition")
        {
            lCondition = InteractionModeCondition.ReadFromXml();
        }
        return lCondition;
    }

    public virtual string GetDescription()
    {
        return String.Empty;
    }
}
