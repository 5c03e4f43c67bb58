/*
 * Saves the current game. WriteSaveGame registers the save in SaveGameManager's list, builds an
 * XML document from live game state and stores a screenshot beside it, then encrypts the XML and
 * writes it to disk. Element names, vector text and key derivation mirror what SaveGameReader
 * expects, so a change here must be made there too.
 */
using System;
using System.Xml;
using System.IO;
using UnityEngine;
using Container = ListenerContainer;
using System.Collections.Generic;
using System.Text;

using System.Security.Cryptography;

public class SaveGameWriter
{

    public const string kDateFormat = "yyyy-MM-dd HH:mm";

    // Encryption
    private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    /// <summary>
    /// Must match SaveGameReader's password and salt bytes, or it can't decrypt these files.
    /// </summary>
    private static readonly byte[] kPassword = new byte[] { 80, 65, 83, 83, 87, 79, 82, 68, 95, 80, 76, 65, 67, 69, 72, 79, 76, 68, 69, 82 };

    /// <summary>
    /// Writes the save game.
    /// </summary>
    /// <returns><c>true</c>, if save game was written, <c>false</c> otherwise.</returns>
    /// <param name="path">Path.</param>
    /// <param name="name">Name.</param>
    public static bool WriteSaveGame(string path, string name)
    {
        // Get full path
        string fullPath = path + name + ".xml";

        // Get full path for screenshot
        string fullPathScreenShot = path + name + ".png";

        // Both file paths are path + name + extension with no separator added, so path must end
        // with one. For example, "saves/" and "slot1" give "saves/slot1.xml" and
        // "saves/slot1.png".
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;
        settings.Encoding = Encoding.ASCII;

        // Add to writelist
        SaveGameManager.WriteSavegameListAdd(new SavedGameButton.SaveGameButtonInfo(GameData.GetMondayNumber(), name, System.DateTime.Now));

        // Save
        System.Text.StringBuilder saveString = new System.Text.StringBuilder();

        // The list entry was added before this try, so it stays even if writing fails.
        try
        {

            //  Write to a string
            using (XmlWriter writer = XmlWriter.Create(saveString, settings))
            {

                // The reader matches elements by name wherever they appear, so the order here is
                // not required by it.
                writer.WriteStartDocument();

                // Save Game
                writer.WriteStartElement("SaveGame");
                writer.WriteElementString("Date", SaveGameManager.GetCurrentTimeStamp());
                writer.WriteElementString("CharacterPosition", GetVector3String(CharacterController2D.GetCharacter().transform.position));
                writer.WriteElementString("Monday", GameData.GetMondayNumber().ToString());
                writer.WriteElementString("Level", Application.loadedLevelName);


                // Music Track
                if (SoundSystem.GetInstance().audio.clip != null)
                {
                    // Clip name and playback time joined by ';', which SaveGameReader splits
                    // apart; the element is omitted when no clip is assigned.
                    writer.WriteElementString("Track", SoundSystem.GetInstance().audio.clip.name + ";" + SoundSystem.GetInstance().audio.time);
                }



                // Written with three components, although the reader parses only the first two.
                writer.WriteElementString("CamPos", GetVector3String(Camera2D.sInstance.transform.position));

                // Inventory
                writer.WriteElementString("Inventory", GameData.GetInstance().GetCarriedObjectsString());

                // Variables
                writer.WriteElementString("Variables", GameData.GetVariablesString());

                // Opened and closed around WriteStates, which writes only the State children.
                writer.WriteStartElement("States");
                WriteStates(writer);
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Closing the writer flushes the XML into saveString before it is encrypted below.
                writer.Close();

                // Take ScreenShot for the last Screen
                Texture2D lastScreen = MenuController.GetInstance().GetLastScreen();

                // With no stored last screen a fresh screenshot is taken. Otherwise the stored
                // texture's pixels are copied into a new texture, and that copy is saved.
                if (lastScreen == null)
                {
                    ScreenShot.TakeScreenShot(fullPathScreenShot, 360f);

                }
                else // Ok, copy, to avoid error
                {

                    Texture2D yourTexture = new Texture2D(lastScreen.width, lastScreen.height);
                    yourTexture.SetPixels(lastScreen.GetPixels());
                    yourTexture.Apply();


                    ScreenShot.SaveScreenShot(fullPathScreenShot, yourTexture, 360f);



                }


            }


            // Encript string
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {


                // The password string is built the same way as in SaveGameReader.
                char[] p = new char[kPassword.Length];
                for (int k = 0; k < p.Length; k++)
                {
                    p[k] = (char)kPassword[k];
                }
                string string_pass = new string(p);

                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(string_pass, SALT);

                // Key first (32 bytes), then IV (16 bytes) from the same derived stream, in the
                // order the reader uses.
                myRijndael.Key = pdb.GetBytes(32);
                myRijndael.IV = pdb.GetBytes(16);

                // Write
                File.WriteAllBytes(fullPath, StringEncryption.EncryptStringToBytes(saveString.ToString(), myRijndael.Key, myRijndael.IV));

            }


        }
        catch (Exception e)
        {
            // A failure in any step above is logged here, and the steps after it are skipped.
            Debug.Log(e.ToString());
        }

        return true;
    }

    /// <summary>
    /// Writes the states.
    /// </summary>
    /// <param name="xmlWriter">Xml writer.</param>
    protected static void WriteStates(XmlWriter xmlWriter)
    {
        // Each dictionary entry becomes <State name="key">value</State>, which ReadStates reads
        // back using the first attribute as the name.
        Dictionary<string, string> stateDictonary = SaveGameManager.GetDictonary();

        foreach (KeyValuePair<string, string> kvp in stateDictonary)
        {
            xmlWriter.WriteStartElement("State");
            xmlWriter.WriteAttributeString("name", kvp.Key);
            xmlWriter.WriteString(kvp.Value);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Gets the vector3 string.
    /// </summary>
    /// <returns>The vector3 string.</returns>
    /// <param name="vector">Vector.</param>
    public static string GetVector3String(Vector3 vector)
    {
        // Space-separated, in the current culture's number format, which is the form ParseVector3
        // splits; e.g. (1.5, 2, -3) gives "1.5 2 -3".
        return (vector.x + " " + vector.y + " " + vector.z);
    }

    /// <summary>
    /// Gets the vector2 string.
    /// </summary>
    /// <returns>The vector2 string.</returns>
    /// <param name="vector">Vector.</param>
    public static string GetVector2String(Vector2 vector)
    {
        // Same format with two components, as ParseVector2 expects.
        return (vector.x + " " + vector.y);
    }
}
