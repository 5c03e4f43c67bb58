/*
 * Loads a language's phrase file from Resources at text/<language> and returns its lines, or logs
 * a message and returns an empty array when the resource is absent.
 */
using System;
using UnityEngine;

public class TextData
{
    public string mPath = "text/";

    public TextData(string language)
    {
	    mPath += language;
    }

    public string[] ReadAll()
    { 
        TextAsset textAsset = Resources.Load(mPath) as TextAsset;
        if (textAsset != null)
        {
            return textAsset.text.Split('\n');
        }
        else
        {
            Debug.Log("File " + mPath + " doesn't exist");
            return new string[0];
        }
    }
}
