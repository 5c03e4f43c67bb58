/*
 * Serves menu strings from the tab-separated "textos menu" resource, which is parsed once into an
 * array of entries when the shared instance is first needed. Each GetPhrase call reads the current
 * "textLanguage" setting, so a language change takes effect without reloading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuInternationalization
{
    public static string kFileName = "textos menu";
    public static MenuInternationalization sInstance;


    private PhraseData[] mPhrases;

    public MenuInternationalization()
    {
        UnityEngine.TextAsset data = Resources.Load(kFileName, typeof(TextAsset)) as UnityEngine.TextAsset;
        string[] codeLines = data.text.Split('\n');

        List<PhraseData> phraseList = new List<PhraseData>();
        PhraseData phrase = null;

        for ( int i = 0; i < codeLines.Length; ++i)
        {
            if (String.IsNullOrEmpty(codeLines[i]))continue;

            phrase = new PhraseData();

            // A line is a code followed by language/phrase pairs. E.g. "12\tEN\tPlay\tES\tJugar"
            // gives code 12, languages en and es, and phrases Play and Jugar. The number of fields
            // after the code must be even, or the pair loop reads past the end.
            string[] data1 = codeLines[i].Split('\t');
            phrase.mCode = int.Parse(data1[0]);
            phrase.mLanguage = new string[((data1.Length - 1) / 2)];
            phrase.mPhrase = new string[((data1.Length - 1) / 2)];

            int id1 = 1;
            int id2 = 0;

            while (id1 < data1.Length)
            {
                phrase.mLanguage[id2] = data1[id1].ToLower();
                phrase.mPhrase[id2] = data1[id1 + 1];

                id1 += 2;
                id2 += 1;
            }

            phraseList.Add(phrase);
        }

        mPhrases = phraseList.ToArray();
    }

    public static string GetPhrase(int id)
    {
        if(sInstance == null)
            sInstance = new MenuInternationalization();

        return sInstance._GetPhrase(id);
    }

    public string _GetPhrase(int id)
    {
        string language = GameConfiguration.GetString("textLanguage").ToLower();
        
        // Scanning from the end means that when a code appears twice, the later line wins.
        for(int i = mPhrases.Length -1 ; i >= 0; --i)
        {
            if (mPhrases[i].mCode == id)
            {
                for (int j = mPhrases[i].mLanguage.Length - 1; j >= 0; --j)
                {
                    // Both sides are lowercased, so "EN" in the file matches a setting of "en".
                    if (language.CompareTo(mPhrases[i].mLanguage[j]) == 0)
                    {
                        return mPhrases[i].mPhrase[j]; // Return the correct language phrase.
                    }
                }

                return mPhrases[i].mPhrase[0]; // If language is not available, a default phrase is returned (en-UK usually)
            }
        }

        return string.Empty; // In case the phrase id is not available.
    }

    public class PhraseData
    {
        public int mCode;

        public string[] mLanguage;
        public string[] mPhrase;
    }
}
