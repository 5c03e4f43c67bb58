/*
 * Keeps one shared table of hover phrases, keyed by numeric id, for the current text language.
 * Startup builds the instance or refills it for a level, Reload refills it for GameManager's
 * current level, and GetHoverPhrase reads from it. Each fill clears the table and then reads the
 * level's file, the inventory file and the characters file, in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HoverTextReader
{
    public const string kPath = "text/";
    public const int kInventory = 1003;
    public const string kCharacters = "CHARACTERS";

    protected Dictionary<long, string> mDictionary;

    protected HoverTextReader(int levelNumber)
    {
        LoadInformation(levelNumber);
    }

    protected static HoverTextReader sInstance = null;
    static public void Reload()
    {
        if (GameManager.sInstance == null || sInstance == null)
            return;

        sInstance.LoadInformation(GameManager.sInstance.mLevelNumber);
    }
    static public void Startup(int levelNumber)
    {
        if (sInstance != null)
        {
            sInstance.LoadInformation(levelNumber);
            return;
        }

        sInstance = new HoverTextReader(levelNumber);
    }
    static public string GetHoverPhrase(long id)
    {
        if (sInstance == null)
            return "Instance not created!";
        else
            return sInstance.GetPhrase(id);
    }

    protected void LoadInformation(int levelNumber)
    {
        if (mDictionary == null)
            mDictionary = new Dictionary<long, string>();
        else
            mDictionary.Clear();

        // Ids must be unique across all three files, because Add throws on a repeat.
        ReadFile(levelNumber.ToString());
        ReadFile(kInventory.ToString());
        ReadFile(kCharacters);
    }

    protected void ReadFile(string fileNumber)
    {
	    string [] lines = ReadFileLines(fileNumber);
        if (lines == null)
            return;


        string[] parameters = null;
        foreach (string line in lines)
        {
            // Lines shorter than three characters are skipped, which drops blank lines.
            if (line.Length < 3)
                continue;

            // Only the first space separates, e.g. "5012 Open the door" gives id 5012 and text
            // "Open the door".
            parameters = line.Split(new char[] { ' ' }, 2);
            mDictionary.Add(int.Parse(parameters[0]), parameters[1]);
        }
    }

    protected string[] ReadFileLines(string fileName)
    {
        string language = LanguageManager.SGetTextLanguageString();

        UnityEngine.Object data = Resources.Load(kPath + language.ToLower() + "/" + fileName, typeof(TextAsset));
        // A missing resource gives null, and ReadFile then skips that file.
        if (data == null)
            return null;
        TextAsset textAsset = (TextAsset)data;
        return textAsset.text.Split('\n');
    }

    protected string GetPhrase(long id)
    {
        if(!mDictionary.ContainsKey(id))
            return string.Empty;
        
        return mDictionary[id];
    }
}
