/*
 * Keeps game settings as string key/value pairs in one shared instance, backed by config.cfg in
 * CommonIO's config folder with one "key;value" line per entry. The instance is created lazily by
 * GetInstance, WriteConfig and the Get methods, and its constructor loads the file. Until then,
 * the Set methods do nothing and Contains returns false. Typed getters parse the stored string and
 * fall back to a default, setters store text, and changes reach the disk only through WriteConfig.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class GameConfiguration
{
    public const char kDelimiter = ';';

    protected string mpPath = string.Empty;
    protected Dictionary<string, string> mpDictionary = new Dictionary<string,string>();

    protected GameConfiguration()
    {
        this.mpPath = CommonIO.GetConfigPath() + "config.cfg";
        this.ReadConfig();
    }

    protected static GameConfiguration sInstance = null;
    public static GameConfiguration GetInstance()
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
        }

        return GameConfiguration.sInstance;
    }

    public static void WriteConfig()
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
        }

        GameConfiguration.sInstance._WriteConfig();
    }

    public static string GetString(string key)
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
            if (GameConfiguration.sInstance == null)
            {
                return string.Empty;
            }
        }

        return GameConfiguration.sInstance._GetString(key);
    }

    public static int GetInt(string key)
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
            if (GameConfiguration.sInstance == null)
            {
                return 0;
            }
        }

        return GameConfiguration.sInstance._GetInt(key);
    }

    /// <summary>
    /// defaultValue is returned for a missing or unparseable entry.
    /// </summary>
    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
            if (GameConfiguration.sInstance == null)
            {
                return defaultValue;
            }
        }

        return GameConfiguration.sInstance._GetFloat(key, defaultValue);
    }

    public static bool GetBool(string key)
    {
        if (GameConfiguration.sInstance == null)
        {
            GameConfiguration.sInstance = new GameConfiguration();
            if (GameConfiguration.sInstance == null)
            {
                return false;
            }
        }

        return GameConfiguration.sInstance._GetBool(key);
    }

    public static void SetString(string key, string v)
    {
        // Unlike the getters, setters do not create the instance, so a set made before any read or
        // GetInstance call is dropped.
        if (GameConfiguration.sInstance == null)
        {
            return;
        }

        GameConfiguration.sInstance._SetString(key, v);
    }

    public static void SetInt(string key, int v)
    {
        if (GameConfiguration.sInstance == null)
        {
            return;
        }

        GameConfiguration.sInstance._SetInt(key, v);
    }

    public static void SetFloat(string key, float v)
    {
        if (GameConfiguration.sInstance == null)
        {
            return;
        }

        GameConfiguration.sInstance._SetFloat(key, v);
    }

    public static void SetBool(string key, bool v)
    {
        if (GameConfiguration.sInstance == null)
        {
            return;
        }

        GameConfiguration.sInstance._SetBool(key, v);
    }

    public static bool Contains(string key)
    {
        // Returns false before the instance exists, even if the file holds the key.
        if (GameConfiguration.sInstance == null)
        {
            return false;
        }

        return GameConfiguration.sInstance._Contains(key);
    }

    protected void ReadConfig()
    {
        string[] lConfigStrings = null;

        try
        {
            // A missing file is created by writing the current, empty dictionary. Any other read
            // failure is logged and leaves every setting at its default.
            lConfigStrings = File.ReadAllLines(this.mpPath);
        }
        catch (FileNotFoundException)
        {
            this._WriteConfig();
            return;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
            return;
        }

        string[] cfg = null;
        for (int i = 0; i < lConfigStrings.Length; i++)
        {
            // Lines without a ';' are skipped, and only the first two fields are kept, so "a;b;c"
            // stores b under a. Dictionary.Add throws ArgumentException if a key appears twice in
            // the file.
            cfg = lConfigStrings[i].Split(kDelimiter);
            if (cfg.Length < 2)
            {
                continue;
            }

            this.mpDictionary.Add(cfg[0], cfg[1]);
        }
    }

    protected void _WriteConfig()
    {
        //write the game configuration to the disk
        string[] lConfigStrings = new string[this.mpDictionary.Keys.Count];

        int i = 0;
        foreach (KeyValuePair<string, string> kvp in this.mpDictionary)
        {
            // Entries are written in dictionary enumeration order, and a write failure is logged
            // rather than thrown.
            lConfigStrings[i++] = kvp.Key + kDelimiter + kvp.Value;
        }
        try
        {
            File.WriteAllLines(this.mpPath, lConfigStrings);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    protected string _GetString(string key)
    {
        if (this.mpDictionary.ContainsKey(key) == false)
        {
            return string.Empty;
        }

        return this.mpDictionary[key];
    }

    protected int _GetInt(string key)
    {
        if (this.mpDictionary.ContainsKey(key) == false)
        {
            return 0;
        }

        int v = 0;
        // A missing value and an unparseable one both read as 0, so a stored "abc" and an absent
        // key give the same result.
        if (int.TryParse(this.mpDictionary[key], out v))
        {
            return v;
        }

        return 0;
    }

    protected float _GetFloat(string key, float defaultValue = 0.0f)
    {
        if (this.mpDictionary.ContainsKey(key) == false)
        {
            return defaultValue;
        }

        float v = 0.0f;
        // Both a missing key and text that float.TryParse rejects return defaultValue.
        if (float.TryParse(this.mpDictionary[key], out v))
        {
            return v;
        }

        return defaultValue;
    }

    protected bool _GetBool(string key)
    {
        if (this.mpDictionary.ContainsKey(key) == false)
        {
            return false;
        }

        // Only the exact text "1" is true, matching what _SetBool writes; "true" reads as false.
        return this.mpDictionary[key] == "1";
    }

    protected bool _Contains(string key)
    {
        return this.mpDictionary.ContainsKey(key);
    }

    protected void _SetString(string key, string v)
    {
        // Indexer assignment adds a new key or overwrites an existing one, unlike the Add used
        // when reading the file.
        this.mpDictionary[key] = v;
    }

    protected void _SetInt(string key, int v)
    {
        this.mpDictionary[key] = v.ToString();
    }

    protected void _SetFloat(string key, float v)
    {
        this.mpDictionary[key] = v.ToString();
    }

    protected void _SetBool(string key, bool v)
    {
        this.mpDictionary[key] = v ? "1" : "0";
    }
}
