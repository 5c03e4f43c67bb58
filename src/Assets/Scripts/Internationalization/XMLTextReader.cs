/*
 * Loads XML phrase files from Resources and serves phrases by numeric id through three cached
 * readers: story, inventory and descriptions. GetPhrase decodes an id into a Monday and a level
 * with CalculateEpisodeLevel, picks the matching reader and rebuilds it when the id belongs to
 * another file. Startup loads text/<language>/<monday>_<level>, and ParseText turns it into an
 * id-to-Phrase table. LanguageUpdate reloads each cached reader in place for the new language.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class XMLTextReader
{ 
		public class Phrase
		{
				public long mID;
				public string mCode = string.Empty;
        public string mCharacter = string.Empty;
				public string mText = string.Empty;
				public float mTransition;
				public FacialExpression.Expressions mEmotion;
		}
	
		//Inventory Phrases are to be found in Monday 9, any Inventory Level (they all use the same phrases)
		public const int kDescriptionsMonday = 9;
		public const int kInventoryMonday = 9;
		public const int kInventoryLevel = 1003;
    public const int kMetroMapLevel = 1004;
    public const int kAlarmLevel = 1001;

    public int mMonday;
    public int mLevel;
    protected static XMLTextReader sInstance = null;
    protected static XMLTextReader sInventoryInstance;
    protected static XMLTextReader sDescriptionsInstance;

    public Dictionary<long, Phrase> mPhrases;

    public static void LanguageUpdate()
    {
        // Each reader rereads its own Monday and level, so the same file is reloaded in the new
        // language.
        if(sInstance != null)
            sInstance.Startup(sInstance.mMonday, sInstance.mLevel);
        if (sInventoryInstance != null)
            sInventoryInstance.Startup(sInventoryInstance.mMonday, sInventoryInstance.mLevel);
        if (sDescriptionsInstance != null)
            sDescriptionsInstance.Startup(sDescriptionsInstance.mMonday, sDescriptionsInstance.mLevel);
    }

    public static void EraseReader()
    {
        sInstance = null;
    }
	public static XMLTextReader GetReader(int monday, int level)
	{
        // The arguments are used only when no story reader exists; an existing one is returned
        // even if it was built for another file.
        if (sInstance == null)
        {
            sInstance = new XMLTextReader();
            sInstance.Startup(monday, level);
        }
        return sInstance;
	}
	public static XMLTextReader GetInventoryReader()
	{
	 		if ( sInventoryInstance == null )
	 		{
		 		sInventoryInstance = new XMLTextReader();
				sInventoryInstance.Startup( kInventoryMonday, kInventoryLevel );
		 	}
		 	return sInventoryInstance;
	}
	public static XMLTextReader GetDescriptionsReader( int level )
	{
	 		if ( sDescriptionsInstance == null )
	 		{
		 		sDescriptionsInstance = new XMLTextReader();
				sDescriptionsInstance.Startup( kDescriptionsMonday, level );
		 	}
		 	return sDescriptionsInstance;
	}
	
	public static void ClearInstances()
	{
	 		sInstance = null;
		 	sDescriptionsInstance = null;
		 	sInventoryInstance = null;
	}
	
	public static Phrase GetPhrase( long id )
	{
			  int monday = 0;
			  int level = 0;

			  CalculateEpisodeLevel(id, ref monday, ref level);

			  // Inventory and description files share Monday 9, as both constants equal 9; level
			  // 1003 selects the inventory file.
			  if (monday == kDescriptionsMonday)
			  {
				  if (level == kInventoryLevel) // Inventory Phrases
				  {
					  if (sInventoryInstance == null)
					  {
						  sInventoryInstance = new XMLTextReader();
						  sInventoryInstance.Startup(kInventoryMonday, kInventoryLevel);
					  }
					  return sInventoryInstance.GetPhraseById(id);
				  }

				  else // Description Phrases
				  {
					  // Only one descriptions file is cached; an id from another level replaces
					  // it.
					  if (sDescriptionsInstance == null || sDescriptionsInstance.mLevel != level)
					  {
						  sDescriptionsInstance = new XMLTextReader();
						  sDescriptionsInstance.Startup(kDescriptionsMonday, level);
					  }
					  return sDescriptionsInstance.GetPhraseById(id);
				  }
			  }


			  // Story Phrases
			  if (sInstance == null || sInstance.mLevel != level || sInstance.mMonday != monday)
			  {
				  sInstance = new XMLTextReader();
				  sInstance.Startup(monday, level);
			  }
			  return sInstance.GetPhraseById(id);
	}

    /// <summary>
    /// Example: 2051234 gives Monday 2 and level 05, i.e. 5; ids of three digits or fewer give
    /// Monday 0 and level 0.
    /// </summary>
    public static void CalculateEpisodeLevel(long id, ref int monday, ref int level)
    {
        string strNum = id.ToString();
        level = monday = 0;

        if (id < 0)
        {
            strNum = (-id).ToString();
        }

        if (strNum.Length > 3)
        {
            monday = int.Parse(strNum.Substring(0, 1));
            level = int.Parse(strNum.Substring(1, 2));

            // A 10 on digits two and three is checked against four digits: e.g. 91003005 yields
            // 1003, a 1004 prefix keeps 1004, 1001 becomes level 0 and any other stays 10.
            if (level == 10)
            {
                if (strNum.Substring(1, 4) == kInventoryLevel.ToString())
                    level = kInventoryLevel;
                else if (strNum.Substring(1, 4) == kMetroMapLevel.ToString())
                    level = kMetroMapLevel;
                else if (strNum.Substring(1, 4) == kAlarmLevel.ToString())
                    level = 0;
            }
        }

        // A negative id uses its absolute digits for the level but always resolves to Monday 0,
        // e.g. -2051234 loads file 0_5.
        if (id < 0)
            monday = 0;
    }

    public static string[] GetChapterStrings()
    {
        string[] levels = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };

        return levels;
    }

	protected void Startup(int monday, int level)
	{
		 mMonday = monday;
		 mLevel = level;

		 string language = LanguageManager.SGetTextLanguageString();


		if ((monday != kDescriptionsMonday) && (monday != kInventoryMonday)) // We set the instance ONLY if it is a story!! (desciptions and inventory live outside)
				sInstance = this;

		// A missing file leaves an empty table, so every lookup returns a blank phrase.
		TextAsset textAsset = Resources.Load("text/" + language.ToLower() + "/" + monday.ToString()  + "_" + level.ToString()) as TextAsset; 
		if ( textAsset != null)
		{
				ParseText( textAsset.text );
		}
		else
		{
				mPhrases = new Dictionary<long, Phrase>();
		}
	}
	
	public Phrase GetPhraseById(long id)
	{ 	
		// Never returns null: an unknown id gives a new Phrase with empty strings.
		if(!mPhrases.ContainsKey(id))
			return new Phrase();
		else 
			return mPhrases[id];
	}

	public List<Phrase> GetAllPhrases() 
	{
		List<Phrase> all = new List<Phrase>();
		
		foreach(Phrase phrase in mPhrases.Values)
			all.Add(phrase);
		
		return all;
	}

	protected void ParseText(string text)
	{
			// A frase element starts a new Phrase, and each known child element fills it from the
			// text node that follows.
			mPhrases = new Dictionary<long, Phrase>();
			using ( XmlReader reader = XmlReader.Create(new StringReader(text)) )
			{
					Phrase currentPhrase = new Phrase();

					try
					{
							while ( reader.Read() )
							{
									if (reader.NodeType == XmlNodeType.Element)
									{
											if ((reader.LocalName == "frase"))
											{
													currentPhrase = new Phrase();
											}
											else if ((reader.LocalName == "id"))
											{
													reader.Read();
													currentPhrase.mID = long.Parse(reader.Value);
													// The phrase is stored as soon as its id is read, so
													// later fields fill the stored object; a repeated id
													// makes Add throw and ends parsing.
													mPhrases.Add(currentPhrase.mID, currentPhrase);
											}
											else if ((reader.LocalName == "codigo"))
											{
													reader.Read();
													currentPhrase.mCode = (reader.Value);
											}
											else if ((reader.LocalName == "personaje"))
											{
													reader.Read();
													currentPhrase.mCharacter = reader.Value;
											}
											else if ((reader.LocalName == "transicion"))
											{
													reader.Read();
													currentPhrase.mTransition = float.Parse(reader.Value);
											}
											else if ((reader.LocalName == "emocion"))
											{
													reader.Read();
													currentPhrase.mEmotion = ParseEmotion(reader.Value);
											}
									}
									else if (reader.NodeType == XmlNodeType.Text)
									{
										// The Read calls above consume the text of the known
										// fields, so mText takes the last other text node seen in
										// the phrase.
										if (reader.NodeType != XmlNodeType.SignificantWhitespace)
											currentPhrase.mText = reader.Value;
									}
							}
					}
					catch ( Exception e )
					{
							// Any exception, such as a bad number or a repeated id, stops parsing
							// but keeps the phrases added so far.
							Debug.Log( e.ToString() );
							reader.Close();
							return;
					}

					reader.Close();
			}
	}

	/// <summary>
	/// Four emotion names map to expressions; any other value gives NEUTRO.
	/// </summary>
	public static FacialExpression.Expressions ParseEmotion(string emotion)
	{
		if(emotion == "ALEGRE")
			return FacialExpression.Expressions.CONTENTO;
		if(emotion == "NEUTRO")
			return FacialExpression.Expressions.NEUTRO;
		if(emotion == "SORPRENDIDO")
			return FacialExpression.Expressions.SORPRESA;
		if(emotion == "ENFADADO")
			return FacialExpression.Expressions.ENFADO;
			
		return FacialExpression.Expressions.NEUTRO;
	}
}
