/*
 * Loads saved games. ReadSaveGame decrypts a file with a key and IV derived from the embedded
 * password bytes, then parses the XML into a SaveGameData; ReadSaveGameFromString parses plain XML
 * text the same way. Both walk every start element, fill the matching field from its text and hand
 * the States block to ReadStates. Both swallow every exception, so a corrupt input yields null or
 * a partly filled result. Element names, vector formats and key derivation must stay in step with
 * SaveGameWriter.
 */
using System;
using System.Xml;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;


public class SaveGameReader
{

    public const string kDateFormat = "yyyy-MM-dd HH:mm";

    // Encryption
    private static readonly byte[] SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    /// <summary>
    /// Turned char by char into the password string for Rfc2898DeriveBytes. These bytes and SALT
    /// must equal SaveGameWriter's, or saved files won't decrypt.
    /// </summary>
    private static readonly byte[] kPassword = new byte[] { 80, 65, 83, 83, 87, 79, 82, 68, 95, 80, 76, 65, 67, 69, 72, 79, 76, 68, 69, 82 };

    /// <summary>
    /// Reads the save game.
    /// </summary>
    /// <returns>The save game.</returns>
    public static SaveGameData ReadSaveGame(string path)
    {
        // Check file exists
        if (!File.Exists(path))
        {
            // A missing file gives null rather than an exception.
            return null;
        }
		
        // Save Game
        SaveGameData data = null;

        // Any failure below, such as a wrong key, malformed XML or an unparsable number, is caught
        // silently. data is still null if the failure comes before the XML reader opens; otherwise
        // whatever was parsed so far is returned.
        try
        {


            // Read
            byte[] rByte = File.ReadAllBytes(path);

            // Decript string
            string string_enc = null;
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {


                // Each byte becomes one char of the password.
                char[] p = new char[kPassword.Length];
                for (int k = 0; k < p.Length; k++)
                {
                    p[k] = (char)kPassword[k];
                }
                string string_pass = new string(p);

                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(string_pass, SALT);
                // Key and IV are drawn in this order from the same derived stream: the first 32
                // bytes form the key and the next 16 the IV. SaveGameWriter draws them
                // identically, and swapping the order would change both.
                myRijndael.Key = pdb.GetBytes(32);
                myRijndael.IV = pdb.GetBytes(16);

                ICryptoTransform decryptor = myRijndael.CreateDecryptor(myRijndael.Key, myRijndael.IV);

                using (MemoryStream msDecrypt = new MemoryStream(rByte))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Reads the whole decrypted stream as text; a wrong key usually makes
                            // this throw on padding and lands in the catch.
                            string_enc = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }


            // Read
            using (XmlReader reader = XmlReader.Create(new StringReader(string_enc)))
            {


                // Created only once the XML reader exists, so a decryption failure returns null
                // instead of an empty object.
                data = new SaveGameData();

                while (reader.Read())
                {
                    // Only detect start elements.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // For each value element, Read steps onto the child text node and
                        // MoveToContent keeps the reader there, so Value holds the element's text.
                        if (reader.LocalName == "Date")
                        {
                            reader.Read();
                            reader.MoveToContent();

                            // Date is read as a double; text that isn't a number makes TryParse
                            // leave mDate at 0 instead of throwing.
                            if (double.TryParse(reader.Value, out data.mDate))
                            {
                                data.mDate = double.Parse(reader.Value);
                            }


                        }
                        else if (reader.LocalName == "CharacterPosition")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            // Expects three space-separated numbers, e.g. "1.5 2 -3".
                            data.mCharacterPosition = ParseVector3(reader.Value);

                        }
                        else if (reader.LocalName == "Monday")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            data.mMonday = Int32.Parse(reader.Value);
                        }
                        else if (reader.LocalName == "Level")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            data.mLevel = reader.Value;
                        }
                        else if (reader.LocalName == "Inventory")
                        {
                            // An empty <Inventory/> has no text node; without this check Read
                            // would step onto the next element and take its Value.
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                data.mInventory = reader.Value;
                            }
                        }
                        else if (reader.LocalName == "Track")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            // Track holds the clip name and playback time joined by ';'. For
                            // example, "theme;12.5" gives mTrackInfo "theme" and mTrackTime 12.5.
                            // A value without ';' throws on index 1, and the catch ends parsing.
                            string[] track_info = reader.Value.Split(';');
                            data.mTrackInfo = track_info[0];
                            data.mTrackTime = float.Parse(track_info[1]);
                        }
                        else if (reader.LocalName == "CamPos")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                // CamPos is written with three components and ParseVector2 keeps
                                // the first two, e.g. "10 5 -20" gives (10, 5).
                                data.mCamPosition = ParseVector2(reader.Value);
                            }


                        }
                        else if (reader.LocalName == "Variables")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                data.mVariables = reader.Value;
                            }
                        }
                        else if (reader.LocalName == "States")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                // ReadStates consumes nodes up to </States>, so this loop resumes
                                // after the block.
                                ReadStates(reader, data.mStateValues);
                            }
                        }
                    }
                }

                // Close
                reader.Close();


            }


        }
        catch (Exception)
        {
        }


        return data;
    }

    /// <summary>
    /// Reads the save game from a string.
    /// </summary>
    /// <returns>The save game from string.</returns>
    /// <param name="data">Data.</param>
    public static SaveGameData ReadSaveGameFromString(string data)
    {

        // Save Game
        SaveGameData file_data = null;

        // Applies the same element handling as ReadSaveGame to unencrypted XML text. On failure it
        // likewise returns null or partial data.
        try
        {


            // Read
            using (XmlReader reader = XmlReader.Create(new StringReader(data)))
            {


                file_data = new SaveGameData();

                while (reader.Read())
                {
                    // Only detect start elements.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "Date")
                        {
                            reader.Read();
                            reader.MoveToContent();

                            if (double.TryParse(reader.Value, out file_data.mDate))
                            {
                                file_data.mDate = double.Parse(reader.Value);
                            }


                        }
                        else if (reader.LocalName == "CharacterPosition")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            file_data.mCharacterPosition = ParseVector3(reader.Value);

                        }
                        else if (reader.LocalName == "Monday")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            file_data.mMonday = Int32.Parse(reader.Value);
                        }
                        else if (reader.LocalName == "Level")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            file_data.mLevel = reader.Value;
                        }
                        else if (reader.LocalName == "Inventory")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                file_data.mInventory = reader.Value;
                            }
                        }
                        else if (reader.LocalName == "Track")
                        {
                            reader.Read();
                            reader.MoveToContent();
                            string[] track_info = reader.Value.Split(';');
                            file_data.mTrackInfo = track_info[0];
                            file_data.mTrackTime = float.Parse(track_info[1]);
                        }
                        else if (reader.LocalName == "CamPos")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                file_data.mCamPosition = ParseVector2(reader.Value);
                            }
                        }
                        else if (reader.LocalName == "Variables")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                reader.MoveToContent();
                                file_data.mVariables = reader.Value;
                            }
                        }
                        else if (reader.LocalName == "States")
                        {
                            if (!reader.IsEmptyElement)
                            {
                                ReadStates(reader, file_data.mStateValues);
                            }
                        }
                    }
                }

                // Close
                reader.Close();


            }


        }
        catch (Exception)
        {
        }


        return file_data;
    }

    /// <summary>
    /// Collects one (name, text) pair for each child element that has an attribute, using the first
    /// attribute's value as the name. Children without attributes are skipped, and reading stops at
    /// the closing States tag.
    /// </summary>
    protected static void ReadStates(XmlReader xmlReader, List<KeyValuePair<string, string>> stateValues)
    {
        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.HasAttributes)
                {
                    string name = xmlReader.GetAttribute(0);

                    // A self-closing state element stores an empty string, since it has no text
                    // node to read.
                    if (xmlReader.IsEmptyElement)
                    {
                        stateValues.Add(new KeyValuePair<string, string>(name, string.Empty));
                    }
                    else
                    {
                        // Steps onto the element's text; an element with no text leaves Value
                        // empty.
                        xmlReader.Read();
                        xmlReader.MoveToContent();

                        stateValues.Add(new KeyValuePair<string, string>(name, xmlReader.Value));
                    }
                }
            }
            else
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the closing States tag ends the loop; closing State tags pass through.
                    if (xmlReader.LocalName == "States")
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits on single spaces and parses the first three parts, so the input needs at least three
    /// numeric tokens. float.Parse uses the current culture, as does the string concatenation in
    /// GetVector3String.
    /// </summary>
    public static Vector3 ParseVector3(string vector3)
    {
        string[] vector = vector3.Split(' ');
        return new Vector3(float.Parse(vector[0]), float.Parse(vector[1]), float.Parse(vector[2]));
    }

    /// <summary>
    /// Parses the first two space-separated parts; extra parts are ignored.
    /// </summary>
    protected static Vector2 ParseVector2(string vector2)
    {

        string[] vector = vector2.Split(' ');

        return new Vector2(float.Parse(vector[0]), float.Parse(vector[1]));
    }
}
