/*
 * Records input steps as text and reads them back. The format is a header line "width height
 * fullscreen" followed by one line of nine space-separated fields per step. WriteDown saves this
 * to a file under Application.dataPath/inputLog/ and GetDataString builds the same text in memory.
 * ReadFile applies the header as the screen resolution and parses the remaining lines. I/O errors
 * are logged and swallowed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace LogData{
public struct LoggedStep{
	public float 		mSeconds;
	public Vector3 		mMousePosition;
	/// <summary>
	/// Three entries; both constructors and GetString assume exactly this length.
	/// </summary>
	public bool[]		mLeftButtonStates;
	public bool 		mRightButtonState;
	public bool			mSkipPhrase;
	public bool			mSkipScene;
	
	public LoggedStep(float seconds, Vector3 position, bool[] lButton, bool rButton, bool skipPhrase, bool skipScene){
		this.mSeconds 		= seconds;
		this.mMousePosition	= position;
		this.mLeftButtonStates 	= lButton;
		this.mRightButtonState = rButton;
		this.mSkipPhrase 	= skipPhrase;
		this.mSkipScene 	= skipScene;
	}
	
	/// <summary>
	/// A line with fewer than nine tokens gives an all-zero, all-false step instead of throwing.
	/// Numbers are parsed with the current culture, the same culture GetString formats with.
	/// Example line: "12.5 300 200 1 0 0 0 1 0".
	/// </summary>
	public LoggedStep(string data){
		string[] splitted = data.Split(' ');

		mMousePosition = Vector3.zero;
		if(splitted.Length < 9)
		{
			mSeconds = 0f;
			mLeftButtonStates = new bool[3];
			mLeftButtonStates[0] = mLeftButtonStates[1] = mLeftButtonStates[2] = false;
			mRightButtonState = mSkipPhrase = mSkipScene= false;
            return;
        }

		mSeconds = float.Parse(splitted[0]);
		mMousePosition.x = float.Parse(splitted[1]);
		mMousePosition.y = float.Parse(splitted[2]);
		mLeftButtonStates = new bool[3];
		mLeftButtonStates[0] = (splitted[3]=="1" ? true : false);
		mLeftButtonStates[1] = (splitted[4]=="1" ? true : false);
		mLeftButtonStates[2] = (splitted[5]=="1" ? true : false);
		mRightButtonState = (splitted[6]=="1" ? true : false);
		mSkipPhrase = (splitted[7]=="1" ? true : false);
		mSkipScene = (splitted[8]=="1" ? true : false);
	}

	public string GetString()
	{
		// Field order: seconds, mouse x, mouse y, three left-button flags, right button, skip
		// phrase, skip scene; mouse z is not written.
		return mSeconds.ToString()+" "+mMousePosition.x+" "+mMousePosition.y+" "+ 					(mLeftButtonStates[0] ? "1" : "0")+" "+
				(mLeftButtonStates[1] ? "1" : "0")+" "+
				(mLeftButtonStates[2] ? "1" : "0")+" "+
				(mRightButtonState ? "1" : "0")+" "+(mSkipPhrase ? "1" : "0")+" "+(mSkipScene ? "1" : "0")
				;
	}
}


public class InputLogIO{
	public static 	string 	kLogName 	= "InputLog_";
	public static 	string	kLogFolder 	= "inputLog/";

	public static string GetFilePath(string filename)
	{
		string path = kLogFolder;
		path = Application.dataPath+"/"+path;
		return path+filename;
	}

	// Writes down a log
	public static void WriteDown(List<LoggedStep> steps, bool auto)
	{
		try{
			// Timestamped names give each manual log its own file; an auto log always uses
			// InputLog__auto.log (kLogName already ends in '_'), replacing the previous one.
			string filename = kLogName+GetUnixTimeStamp();

			if(auto)
			{
				filename = kLogName+"_auto";
			}
			filename += ".log";
			string path = GetFilePath(filename);
			// CreateDirectory does nothing if the folder already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			string[] 	inFile	= new string[steps.Count+1];
			inFile[0] 			= Screen.width+" "+Screen.height+" "+(Screen.fullScreen ? "1" : "0");
			for(int i = 0; i < steps.Count; ++i)
			{
				inFile[i+1]		= steps[i].GetString();
			}
			
			Debug.Log("Saving steps: "+path);
			
			File.WriteAllLines(path, inFile);
		}catch(Exception){
			Debug.LogError("Exception in InputLogIO:WriteDown");
		}
	}

	public static string GetDataString(List<LoggedStep> steps)
	{
		string res 	= string.Empty;
		// Null or empty input gives an empty string with no header line; the result has no
		// trailing newline.
		if(steps == null || steps.Count == 0 )
			return res;

		res			= Screen.width+" "+Screen.height+" "+(Screen.fullScreen ? "1" : "0");
		for(int i = 0; i < steps.Count; ++i)
		{
			res			+= "\n"+steps[i].GetString();
		}

		return res;
	}

	// Unix timestamp is seconds past epoch
	public static string GetUnixTimeStamp()
	{
		// TotalSeconds keeps its fractional part, so the string usually contains a decimal
		// separator; here it is used only to build file names.
		return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds.ToString();
	}

	public static List<LoggedStep> ReadFile(string file)
	{
		List<LoggedStep> steps;
		try{
			// The file name is resolved inside the inputLog folder under Application.dataPath.
			string path = GetFilePath(file);

			if(!File.Exists(path))
			{
				Debug.Log("File not found: "+path);
				return new List<LoggedStep>();
			}
			string[] inFile = File.ReadAllLines(path);

			// set resolution if available
			string[] resolution = inFile[ 0 ].Split(' ');
			// The resolution is applied only when the header has exactly three tokens.
			if(resolution.Length == 3)
			{
				Screen.SetResolution(int.Parse(resolution[0]), int.Parse(resolution[1]), resolution[2] == "1");
			}

			steps				= new List<LoggedStep>();
			for(int i = 1; i < inFile.Length; ++i)
			{
				steps.Add(new LoggedStep(	inFile[i]));
			}
		}
		catch{
			// Any failure, including an empty file where inFile[0] is out of range, discards steps
			// already parsed and returns an empty list.
			steps				= new List<LoggedStep>();
			Debug.Log("Exception in InputLogIO:ReadFile");
			
		}
		
		return steps;
	}
}
}
