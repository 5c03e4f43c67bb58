using System.IO;
using UnityEngine;

public class CommonIO
{
    public static string GetSaveGamePath()
    {
        string lGameDirectory = "Randal's Monday/";

        string lPath = string.Empty;
        

        // move the application path to the local application data folder
        lPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/Zallelia Entertainment GmbH/";

        //--------------------------------------------------------------------------------
        // Check for company directory
        DirectoryInfo lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //------------------------------------------------------------------------------
        lPath += lGameDirectory;

        //--------------------------------------------------------------------------------
        // Now check for the game directory
        lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //--------------------------------------------------------------------------------

        return lPath;
    }

	public static string GetAutoSaveGamePath()
	{
		string lGameDirectory = "Randal's Monday/";

		string lPath = string.Empty;
		
		// move the application path to the local application data folder
		lPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/Zallelia Entertainment GmbH/";

        //------------------------------------------------------------------------------
		// Check for company directory
        DirectoryInfo lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //------------------------------------------------------------------------------

		lPath += lGameDirectory;

        //--------------------------------------------------------------------------------
		// Now check for the game directory
        lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //--------------------------------------------------------------------------------

        lPath += "Auto/";


        // Now check for the auto directory
        DirectoryInfo lInfo2 = new DirectoryInfo(lPath);
        if (lInfo2.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //--------------------------------------------------------------------------------

        return lPath;
	}

    public static string GetConfigPath()
    {
        string lGameDirectory = "Randal's Monday/";

        string lPath = string.Empty;

        // move the application path to the local application data folder
        lPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/Zallelia Entertainment GmbH/";

        //--------------------------------------------------------------------------------
        // Check for company directory
        DirectoryInfo lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //--------------------------------------------------------------------------------

        lPath += lGameDirectory;

        //--------------------------------------------------------------------------------
        // Now check for the game directory
        lInfo = new DirectoryInfo(lPath);
        if (lInfo.Exists == false)
        {
            // create the folder
            Directory.CreateDirectory(lPath);
        }
        //--------------------------------------------------------------------------------

        return lPath;
    }
}
