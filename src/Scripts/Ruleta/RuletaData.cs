/*
 * Serializable inspector data for the code puzzle, plus the RuletaConfig result that RuletaLogic
 * builds from it.
 */
using System;


namespace RuletaData
{
    [Serializable]
    public class CharacterRuleta
    {
        /// <summary>
        /// Phrase id passed to MenuInternationalization.GetPhrase to get the displayed name.
        /// </summary>
        public int mName;
        public int mOffset;
        public UnityEngine.Transform mTransform;
    }

    [Serializable]
    public class SlotRuleta
    {
        public string mName = string.Empty;
        public int mOffset;
        /// <summary>
        /// Index into the chosen RuletaCode.mCodes that gives this slot's answer.
        /// </summary>
        public int mPosition;
    }

    [Serializable]
    public class BubbleRuleta
    {
        public int mName;
        public UnityEngine.Transform mTransform;
    }

    [Serializable]
    public class RuletaConfig
    {
        public string mCharacter;
        public string mBubble;
        public string mSlot;

        /// <summary>
        /// Expected answer, compared with the typed digits parsed as an int.
        /// </summary>
        public int mCode;

        public RuletaConfig(string character, string bubble, string slot, int code)
        {
            mCharacter = character;
            mBubble = bubble;
            mSlot = slot;

            mCode = code;
        }
    }

    [Serializable]
    public class RuletaCode
    {
        public int[] mCodes;
    }
}
