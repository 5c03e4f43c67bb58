/// <summary>
/// Keeps the selected text and audio language codes, and three language tables read from the
/// "languages" resource, in one shared instance that the static methods create on first use. Text
/// changes made through ChangeLanguage reload XMLTextReader, and the string overload also reloads
/// hover text and zone hover phrases. SetTextLanguage reloads all of these plus the inventory. The
/// audio choice is only stored as a code. Numbered phrases come from a TextData file and exist only
/// after ReadAll.
/// </summary>
public class LanguageManager  
{
		public LanguageManager()
		{
				sInstance = this;
				mpPhrases = new string[0];
				mpLanguage = UnityEngine.SystemLanguage.English;
				mpTextLanguageString = "en";
				mpAudioLanguageString = "en";
				mpLastChapter = 0;// Level XXX: 1001, 2003...
				LoadAvailableLanguages();
		}
		/// <summary>
		/// LoadAvailableLanguages must come first, because SetAudioLanguageBySystem indexes
		/// mpDefaultLanguages and throws KeyNotFoundException when the chosen code has no default
		/// entry.
		/// </summary>
		public LanguageManager( UnityEngine.SystemLanguage lang )
		{
				sInstance = this;
				mpPhrases = new string[0];
				mpLastChapter = 0;// Level XXX: 1001, 2003...
				LoadAvailableLanguages();
				SetTextLanguageBySystem( lang );
				// This call sets mpLanguage to lang as given, so an unsupported language that the
				// text setter stored as English ends up stored as itself.
				SetAudioLanguageBySystem( lang );
		}
		// Singleton
		public static LanguageManager sInstance = null;
		// Static methods
		public static string GetPhrase( uint id )
		{
				// ReadAll runs only when this call creates the instance; an instance created by
				// any other static method keeps an empty phrase array, and every lookup throws
				// until ReadAll is called.
				if ( sInstance == null )
		  		{
						sInstance = new LanguageManager( UnityEngine.SystemLanguage.English );
						sInstance.ReadAll();
				}

				return sInstance.GetPhraseByID( id );
		}

		public static void ChangeLanguage( UnityEngine.SystemLanguage lang )
		{
				if ( sInstance == null )	// If sInstance wasn't created before we ChangeTextLanguage
		 		{
						sInstance = new LanguageManager( lang );
						return;
			  	}
				// mpLanguage is changed only by the SystemLanguage setters, not by
				// SetTextLanguage.
				if ( lang == sInstance.mpLanguage )
			  		return;

				// Only XMLTextReader is refreshed here; the string overload also reloads hover
				// text and clears zone hover phrases.
				sInstance.SetTextLanguageBySystem( lang );
				XMLTextReader.LanguageUpdate();
		}
		public static void ChangeLanguage( string langString )
		{
				UnityEngine.SystemLanguage systemLanguage = LanguageStringToSystem( langString );
			
				if ( sInstance == null )	// If sInstance wasn't created before we ChangeTextLanguage
				{
						// A newly created instance notifies no reader.
						sInstance = new LanguageManager( systemLanguage );
				  return;
				}
				if ( systemLanguage == sInstance.mpLanguage )
				  		return;
			
				sInstance.SetTextLanguageBySystem( systemLanguage );
				XMLTextReader.LanguageUpdate();
				HoverTextReader.Reload();
				IZonesManager.CleanHoverPhrases();
		}

		public static string SGetTextLanguageString()
		{
			  // Each S-prefixed accessor creates a default English instance on first use, which
			  // also loads the language tables.
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				return sInstance.GetTextLanguageString();
		}
		public static string SGetAudioLanguageString()
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				return sInstance.GetAudioLanguageString();
		}
		public static void SSetTextLanguageString( string language )
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				sInstance.SetTextLanguage( language );
		}
		public static void SSetAudioLanguageString( string language )
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				sInstance.SetAudioLanguage( language );
		}
		public static System.Collections.Generic.Dictionary<string, string> SGetAvailableTextLanguages()
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				return sInstance.GetAvailableTextLanguages();
		}
		public static System.Collections.Generic.Dictionary<string, string> SGetAvailableAudioLanguages()
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				return sInstance.GetAvailableAudioLanguages();
		}
		public static System.Collections.Generic.Dictionary<string, string> SGetAvailableDefaultLanguages()
		{
			  if ( sInstance == null )
				  sInstance = new LanguageManager();
				return sInstance.GetDefaultLanguages();
		}
	
		public static UnityEngine.SystemLanguage LanguageStringToSystem(string lang)
		{
			// Unknown or null codes fall back to English, e.g. "pt" gives English while "it" gives
			// Italian.
			UnityEngine.SystemLanguage returnLanguage = UnityEngine.SystemLanguage.English;

			switch (lang)
			{
				case "en": returnLanguage = UnityEngine.SystemLanguage.English; break;
				case "es": returnLanguage = UnityEngine.SystemLanguage.Spanish; break;
				case "de": returnLanguage = UnityEngine.SystemLanguage.German; break;
				case "fr": returnLanguage = UnityEngine.SystemLanguage.French; break;
				case "ru": returnLanguage = UnityEngine.SystemLanguage.Russian; break;
				case "it": returnLanguage = UnityEngine.SystemLanguage.Italian; break;
				default: returnLanguage = UnityEngine.SystemLanguage.English; break;
			}
			
			return returnLanguage;
		}

		public void LoadAvailableLanguages()
		{
			UnityEngine.TextAsset languagesFile = UnityEngine.Resources.Load("languages") as UnityEngine.TextAsset;
			
			mpAvailableTextLanguages = new System.Collections.Generic.Dictionary<string, string>();
			mpAvailableAudioLanguages = new System.Collections.Generic.Dictionary<string, string>();
			mpDefaultLanguages = new System.Collections.Generic.Dictionary<string, string>();

			// Every ';'-separated entry, including any after a final ';', needs at least two
			// comma-separated fields, or line[1] throws. Entries are read from last to first, and
			// a repeated second field makes Add throw.
			string[] lines = languagesFile.text.Split( ';' );
			for ( int i = lines.Length - 1; i >= 0; --i )
			{
				string[] line = lines[i].Split( ',' );
				mpAvailableTextLanguages.Add( line[ 1 ], line[ 0 ] );
				if ( line.Length == 3 ) // If there is a valid default language defined for this language
				{
					// E.g. "A,es,es" adds es to all three tables, while "B,ru,en" adds ru to the
					// text table and maps it to en in defaults, with no audio entry.
					if ( line[ 1 ] == line[ 2 ] )
						mpAvailableAudioLanguages.Add( line[ 2 ], line[ 0 ] );
					mpDefaultLanguages.Add( line[ 1 ], line[ 2 ] );
				}
			}
		}

		/// <summary>
		/// Any language outside these six is stored as English with code "en".
		/// </summary>
		public void SetTextLanguageBySystem( UnityEngine.SystemLanguage lang )
		{
				mpLanguage = lang;
				switch( lang )
				{
				case UnityEngine.SystemLanguage.English:
						mpTextLanguageString = "en";
						break;
				case UnityEngine.SystemLanguage.Spanish:
						mpTextLanguageString = "es";
						break;
				case UnityEngine.SystemLanguage.German:
						mpTextLanguageString = "de";
						break;
				case UnityEngine.SystemLanguage.Russian:
						mpTextLanguageString = "ru";
						break;
				case UnityEngine.SystemLanguage.French:
						mpTextLanguageString = "fr";
						break;
				case UnityEngine.SystemLanguage.Italian:
						mpTextLanguageString = "it";
						break;
				default:
						mpLanguage = UnityEngine.SystemLanguage.English;
						mpTextLanguageString = "en";
						break;
				}
		}
		/// <summary>
		/// The audio code comes from the default table, so a text language can map to another
		/// language's audio; a missing key throws.
		/// </summary>
		public void SetAudioLanguageBySystem( UnityEngine.SystemLanguage lang )
		{
				mpLanguage = lang;
				switch( lang )
				{
				case UnityEngine.SystemLanguage.English:
						mpAudioLanguageString = mpDefaultLanguages["en"];
						break;
				case UnityEngine.SystemLanguage.Spanish:
						mpAudioLanguageString = mpDefaultLanguages["es"];
						break;
				case UnityEngine.SystemLanguage.German:
						mpAudioLanguageString = mpDefaultLanguages["de"];
						break;
				case UnityEngine.SystemLanguage.Russian:
						mpAudioLanguageString = mpDefaultLanguages["ru"];
						break;
				case UnityEngine.SystemLanguage.French:
						mpAudioLanguageString = mpDefaultLanguages["fr"];
						break;
				case UnityEngine.SystemLanguage.Italian:
						mpAudioLanguageString = mpDefaultLanguages["it"];
						break;
				default:
						mpAudioLanguageString = mpDefaultLanguages["en"];
						break;
				}
		}

		public void SetTextLanguage( string language )
		{
				string result = string.Empty;
				// Codes missing from the text table are ignored. An accepted one reloads every
				// dependent text source and leaves mpLanguage unchanged.
				if ( mpAvailableTextLanguages.TryGetValue( language, out result ) )
				{
						mpTextLanguageString = language;
						XMLTextReader.LanguageUpdate();
						HoverTextReader.Reload();
						IZonesManager.CleanHoverPhrases();
						Inventory.LanguageUpdate();
				}
		}

		public void SetAudioLanguage( string language )
		{
				string result = string.Empty;
				// Only codes whose default is themselves are in this table; no other component is
				// notified.
				if ( mpAvailableAudioLanguages.TryGetValue( language, out result ) )
				{
				 		mpAudioLanguageString = language;
				}
		}

		/// <summary>
		/// Returns the stored dictionary itself, so changes a caller makes alter the tables this
		/// class checks.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> GetAvailableTextLanguages()
		{
				return mpAvailableTextLanguages;
		}
		public System.Collections.Generic.Dictionary<string, string> GetAvailableAudioLanguages()
		{
				return mpAvailableAudioLanguages;
		}

		public System.Collections.Generic.Dictionary<string, string> GetDefaultLanguages()
		{
				return mpDefaultLanguages;
		}

		public string GetTextLanguageString()
		{
				return mpTextLanguageString;
		}
		public string GetAudioLanguageString()
		{
				return mpAudioLanguageString;
		}
		public void ReadAll()
		{
				// Reads text/<code> with one phrase per line, so a phrase id is a line index
				// starting at 0.
				TextData reader = new TextData( mpTextLanguageString );
		 		mpPhrases = reader.ReadAll();
		}

		public string GetPhraseByID( uint id )
		{
				// No range check: an id at or past the line count throws.
				return mpPhrases[id];
		}


		protected System.Collections.Generic.Dictionary<string, string> mpAvailableTextLanguages;
		protected System.Collections.Generic.Dictionary<string, string> mpAvailableAudioLanguages;
		protected System.Collections.Generic.Dictionary<string, string> mpDefaultLanguages;
		protected UnityEngine.SystemLanguage mpLanguage = UnityEngine.SystemLanguage.English;
		protected string mpTextLanguageString = "en";
		protected string mpAudioLanguageString = "en";
		protected string[] mpPhrases;
		protected int mpLastChapter = -1;
}
