/*
 * Loads the hint entries from a tab-separated text resource for the current text language, caches
 * every parsed entry, and returns only those whose day matches the current GameData Monday number.
 * GetHints keeps three pieces of static state in step: the full list, the filtered list and the
 * Monday number it was filtered for. A language change saved under "LastHintsLang" drops both
 * caches, so the next call re-reads the resource. UpdateHints depends on GetHints having filled
 * the cache, then recomputes each entry's unlock level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class HintReader
{
    /// <summary>
    /// Every parsed entry for all days; sCurrentHints holds the subset for one Monday, and both
    /// arrays point at the same HintConfig objects.
    /// </summary>
    public static HintConfig[] sHints = null;
    public static HintConfig[] sCurrentHints = null;

	/// <summary>
	/// Monday number sCurrentHints was filtered for; -1 means nothing has been filtered yet.
	/// </summary>
	public static int sLastHintsMonday = -1;
    public static HintConfig[] GetHints()
    {
        if (GameData.GetInstance() == null)
        {
            return new HintConfig[0];
        }

		string vLastHintsLang = SaveGameManager.GetString("LastHintsLang");
		// An empty stored language (first run) never clears the cache; any other mismatch forces a
		// full re-read from the resource.
		if (vLastHintsLang.Length > 0 && vLastHintsLang != LanguageManager.SGetTextLanguageString())
		{
			sCurrentHints = null;
			sHints = null;
		}

		// An empty filtered list never counts as cached, so a Monday with no hints re-filters on
		// every call.
		if (sCurrentHints != null && sCurrentHints.Length > 0 && sLastHintsMonday == GameData.GetMondayNumber())
		{
			return sCurrentHints;
		}

        SaveGameManager.SetInt(HintsSystem.kLastHint, 0);

        int i = 0;
        
        List<HintConfig> vCurrentHints = new List<HintConfig>();

        if (sHints != null && sHints.Length > 0)
        {
            for(i = 0; i < sHints.Length; i++)
            {
                if (sHints[i].mDay == GameData.GetMondayNumber())
                {
                    vCurrentHints.Add(sHints[i]);
                }
            }

            sCurrentHints = vCurrentHints.ToArray();
            sLastHintsMonday = GameData.GetMondayNumber();

            return sCurrentHints;
        }

        // A missing resource for the configured language falls back to the English file, and when
        // that is missing too an empty array is returned.
        TextAsset vHints = Resources.Load("pistas_" + GameConfiguration.GetString("textLanguage")) as TextAsset;

		SaveGameManager.SetString("LastHintsLang", GameConfiguration.GetString("textLanguage"));
		if (vHints == null)
        {
            vHints = Resources.Load("pistas_EN") as TextAsset;

            if (vHints == null)
            {
                return new HintConfig[0];
            }
        }
             
        string[] vLines = vHints.text.Split(new char[] { '\n' });

        string[] vParts = null;

        List<HintConfig> vHintsList = new List<HintConfig>();

        List<string> vHintLines = new List<string>();

        HintConfig vNewHint = null;

        // Each record is a header line "day<TAB>mission<TAB>header", then one description line,
        // then hint lines; an empty line ends the whole parse.
        while (i < vLines.Length && !string.IsNullOrEmpty(vLines[i]))
        {
            vNewHint = new HintConfig();
            vParts = vLines[i].Split(new char[] { '\t' });

            // Cabecera
            vNewHint.mDay = int.Parse(vParts[0]);
            vNewHint.mMission =  int.Parse(vParts[1]);

            vNewHint.mUnlockedLevel = HintConfig.GetUnlockLevel(vNewHint.mDay, vNewHint.mMission);

            vNewHint.mHeader = vParts[2];
            i++;

            // Descripcion
            vNewHint.mShortDescription = vLines[i];
            i++;

            // Pistas
            vParts = vLines[i].Split(new char[] { '\t' });
            // Hint lines continue until a line whose first tab field is empty or begins with a
            // digit, which marks the next record's header.
            while (i < vLines.Length && !string.IsNullOrEmpty(vParts[0]) && !Char.IsNumber(vParts[0][0]))
            {                
                vHintLines.Add(vParts[0]);

                i++;
                vParts = vLines[i].Split(new char[] { '\t' });
            }

            vNewHint.mHints = vHintLines.ToArray();
            vHintLines.Clear();    

            // Lo añadimos a la lista general
            vHintsList.Add(vNewHint);

            if (vNewHint.mDay == GameData.GetMondayNumber())
            {
                vCurrentHints.Add(vNewHint);
            }

        }

	    sHints = vHintsList.ToArray();
	    sCurrentHints = vCurrentHints.ToArray();
        sLastHintsMonday = GameData.GetMondayNumber();

        return sCurrentHints;


    }

    public static void UpdateHints()
    {
        if (sHints == null || sCurrentHints == null)
        {
            GetHints();
        }

        for (int i = 0; i < sHints.Length; i++)
        {
            // Because the cached arrays share objects, this refresh is also visible through
            // sCurrentHints.
            sHints[i].mUnlockedLevel = HintConfig.GetUnlockLevel(sHints[i].mDay, sHints[i].mMission);
        }
    }
}
