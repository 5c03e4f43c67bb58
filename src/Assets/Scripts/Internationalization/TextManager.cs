/*
 * Keeps one shared instance holding a text language code, English or Spanish only, and the phrase
 * lines read for it through TextData. GetPhrase creates an English instance on first use and reads
 * its lines. ChangeLanguage and SetLanguage only change the code, so lines already read stay in
 * the old language until ReadAll runs again.
 */
using UnityEngine;

public class TextManager
{
		public TextManager()
		{
				sInstance = this;
				mpPhrases = new string[0];
				mpLanguage = UnityEngine.SystemLanguage.English;
				mpLanguageString = "en";
				mpLastChapter = 0;// Level XXX: 1001, 2003...
		}
		public TextManager( UnityEngine.SystemLanguage lang )
		{
				sInstance = this;
				mpPhrases = new string[0];
				mpLastChapter = 0;// Level XXX: 1001, 2003...
				SetLanguage( lang );
		}
		// Singleton
		public static TextManager sInstance = null;
		// Static methods
		public static string GetPhrase( uint id )
		{
				// Only an instance created here gets its lines read; one created by ChangeLanguage
				// or SGetLanguageString keeps an empty array, and every lookup throws until
				// ReadAll runs.
				if ( sInstance == null )
		  		{
						sInstance = new TextManager( UnityEngine.SystemLanguage.English );
						sInstance.ReadAll();
				}

				return sInstance.GetPhraseByID( id );
		}

		public static void ChangeLanguage( UnityEngine.SystemLanguage lang )
		{
				if ( sInstance == null )	// If sInstance wasn't created before we ChangeLanguage
		 		{
						sInstance = new TextManager( lang );
						return;
			  	}
				if ( lang == sInstance.mpLanguage )
			  		return;

				sInstance.SetLanguage( lang );
		}

		public static string SGetLanguageString()
		{
			  if ( sInstance == null )
				  sInstance = new TextManager();
				return sInstance.GetLanguageString();
		}
		public void SetLanguage( UnityEngine.SystemLanguage lang )
		{
				mpLanguage = lang;
				switch ( lang )
				{
						case UnityEngine.SystemLanguage.English:
				  		mpLanguageString = "en";
				  		break;
						case UnityEngine.SystemLanguage.Spanish:
				  		mpLanguageString = "es";
				  		break;
						// Any other language, French included, is stored as English.
						default:
				  		mpLanguage = UnityEngine.SystemLanguage.English;
				  		mpLanguageString = "en";
				  		break;
				}
		}
		public string GetLanguageString()
		{
				return mpLanguageString;
		}
		public void ReadAll()
		{
				TextData reader = new TextData( mpLanguageString );
		 		mpPhrases = reader.ReadAll();
		}

		public string GetPhraseByID( uint id )
		{
				// No range check: an id at or past the line count throws.
				return mpPhrases[id];
		}


		protected UnityEngine.SystemLanguage mpLanguage = UnityEngine.SystemLanguage.English;
		protected string mpLanguageString = "en";
		protected string[] mpPhrases;
		protected int mpLastChapter = -1;
}
