/*
 * Derives a puzzle's expected code from the chosen character, bubble and slot, and checks a typed
 * answer against it.
 */
using UnityEngine;
using RuletaData;


public class RuletaLogic {

	public RuletaLogic()
    {
	}

    public static RuletaConfig GetConfiguration(RuletaCode[] codes, CharacterRuleta[] characters, SlotRuleta[] slots, BubbleRuleta[] bubbles, int character, int bubble, int slot)
    {

        // Get elements
        CharacterRuleta c = characters[character];
        SlotRuleta s = slots[slot];
        BubbleRuleta b = bubbles[bubble];

        int idxCode = 0;

        // When bubble is below the character offset, codes.Length is added before %, since C# %
        // keeps the dividend's sign. For example, 6 tables, bubble 1, character offset 3 and slot
        // offset 2 give (6+1-3+2)%6 = 0, while bubble 4 gives (4-3+2)%6 = 3.
        if (bubble < c.mOffset)
        {
            idxCode = (codes.Length + bubble - c.mOffset + s.mOffset ) % codes.Length;
        }
        else
        {
            idxCode = (bubble - c.mOffset + s.mOffset) % codes.Length;
        }
        
        return new RuletaConfig(MenuInternationalization.GetPhrase(c.mName), MenuInternationalization.GetPhrase(b.mName), s.mName, codes[idxCode].mCodes[s.mPosition]);
    }

    public static bool Check(string text, int code)
    {
        int result = 0;

        // Non-numeric text fails, and leading zeros drop, so "042" matches code 42.
        if (!int.TryParse(text, out result))
        {
            return false;
        }

        return (result == code);
    }
}
