using UnityEngine;
using System.Text;
using System;
using System.Runtime.InteropServices;
using Steamworks;

class SteamManager : MonoBehaviour
{
    public enum Achievement : int
    {
        ACH_00_START_CHAPTER_1,
        ACH_01_START_CHAPTER_2,
        ACH_02_START_CHAPTER_3,
        ACH_03_START_CHAPTER_4,
        ACH_04_START_CHAPTER_5,
        ACH_05_START_CHAPTER_6,
        ACH_06_START_CHAPTER_7,
        ACH_07_ENDING,
        ACH_08_HINT_BOOK_UNLOCKED,
        ACH_09_KILLED_X_CATS,
        ACH_10_SCARECROW_COMPLETED,
        ACH_11_HINT_BOOK_NOT_USED,
        ACH_12_FEED_DOOMRIDERS,
        ACH_13_RING_SOLD,
        ACH_14_HALL_TEST_ONE_TRY,
        ACH_15_BOOKS_SECURITYMECHANISM_ONE_TRY,
        ACH_16_BOGS_PASSWORD_SAID,
        ACH_17_FEEDED_PIDGEONS_THREE_TIMES,
        ACH_18_COOCKING_MECHANISM_ONE_TRY,
        ACH_19_FINAL_CONVERSATION_ONE_TRY,
        ACH_20_VAGABOND_NOT_GIVEN_HINT_CHAPTER_2,
    };


    private Achievement_t[] m_Achievements = new Achievement_t[] { 	new Achievement_t( Achievement.ACH_00_START_CHAPTER_1, "Day 1: A box full of junk and too much free time" , "Complete the prologue" ), 
                                                                    new Achievement_t( Achievement.ACH_01_START_CHAPTER_2, "Day 2: Excuse me, am I trapped in time already?"    , "Complete episode 1" ), 
                                                                    new Achievement_t( Achievement.ACH_02_START_CHAPTER_3, "Day 3: Mortimerâ€™s dungeon"                           , "Complete episode 2" ), 
                                                                    new Achievement_t( Achievement.ACH_03_START_CHAPTER_4, "Day 4: Officer Hicks, give me that ring"              , "Complete episode 3" ), 
                                                                    new Achievement_t( Achievement.ACH_04_START_CHAPTER_5, "Day 5: Till the Magnumatic do us part"                , "Complete episode 4" ),
                                                                    new Achievement_t( Achievement.ACH_05_START_CHAPTER_6, "Day 6: â€˜You smoke? No thanks, Iâ€™m trying to quit"    , "Complete episode 5" ),
                                                                    new Achievement_t( Achievement.ACH_06_START_CHAPTER_7, "Day 7: The final barbecue"                            , "Complete episode 6" ), 
                                                                    new Achievement_t( Achievement.ACH_07_ENDING		,  "Itâ€™s over"                                              , "Beat the whole game" ), 
                                                                    new Achievement_t( Achievement.ACH_08_HINT_BOOK_UNLOCKED, "Chicken"                                              , "Unlock the hints system" ), 
                                                                    new Achievement_t( Achievement.ACH_09_KILLED_X_CATS , "Cat murderer"                                        , "Hit the â€œkill kittyâ€\u009D button XX times" ), 
                                                                    new Achievement_t( Achievement.ACH_10_SCARECROW_COMPLETED , "Perfectionist"                                 , "You made a complete scarecrow" ), 
                                                                    new Achievement_t( Achievement.ACH_11_HINT_BOOK_NOT_USED , "Old school"                                     , "Beat the game without using the hints system" ), 
                                                                    new Achievement_t( Achievement.ACH_12_FEED_DOOMRIDERS , "Bad friend"                                        , "Feed the Horsemen" ), 
                                                                    new Achievement_t( Achievement.ACH_13_RING_SOLD , "Cursed"                                                  , "Sell the ring" ), 
                                                                    new Achievement_t( Achievement.ACH_14_HALL_TEST_ONE_TRY ,"Lover of The Trilogy"                             , "You didnâ€™t fail any question in HALâ€™s game" ), 
                                                                    new Achievement_t( Achievement.ACH_15_BOOKS_SECURITYMECHANISM_ONE_TRY , "Survival horror lover"             , "Beat the puzzle of the drawers and the books on your first try." ), 
                                                                    new Achievement_t( Achievement.ACH_16_BOGS_PASSWORD_SAID , "Gort salutes you"                               , "Tell Bogs the password" ), 
                                                                    new Achievement_t( Achievement.ACH_17_FEEDED_PIDGEONS_THREE_TIMES , "Three meals a day"                     , "Feed the pigeons three times" ), 
                                                                    new Achievement_t( Achievement.ACH_18_COOCKING_MECHANISM_ONE_TRY , "Brainiac"                               , "Beat the hot plate puzzle on your first try" ), 
                                                                    new Achievement_t( Achievement.ACH_19_FINAL_CONVERSATION_ONE_TRY , "Good friend"                            , "Beat the final conversation choosing only the correct answers" ), 
                                                                    new Achievement_t( Achievement.ACH_20_VAGABOND_NOT_GIVEN_HINT_CHAPTER_2 , "I want no spoilers"              , "Beat the puzzle of the Sci-Fi Con sign without the bumâ€™s help" ) };

    public class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t( Achievement achievementID, string name, string desc )
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }


    private static SteamManager s_instance;
    private static SteamManager Instance
    {
        get
        {
            return s_instance ?? ( new GameObject( "SteamManager" ) ).AddComponent<SteamManager>();
        }
    }

    private bool m_bInitialized = false;
    public static bool Initialized
    {
        get
        {
            return Instance.m_bInitialized;
        }
    }

    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
    static private void SteamAPIDebugTextHook( int nSeverity, StringBuilder pchDebugText )
    {
        // if you're running in the debugger, only warnings (nSeverity >= 1) will be sent
        // if you add -debug_steamapi to the command-line, a lot of extra informational messages will also be sent
        Debug.LogWarning( pchDebugText );
    }

    void Awake()
    {
        // Only one instance of SteamManager at a time!
        if( s_instance != null )
        {
            UnityEngine.Object.Destroy( base.gameObject );
            return;
        }
        s_instance = this;

        // Initialize SteamAPI, if this fails we bail out since we depend on Steam for lots of stuff.
        // You don't necessarily have to though if you write your code to check whether m_bInitialized is
        // true before calling any Steamworks API functions.

        UnityEngine.Object.DontDestroyOnLoad( base.gameObject );

        if( !Packsize.Test() )
        {
            // Might be the wrong Steamworks .dll provided by the plugin, or there could be version mismatch between Steamworks and the .dll
            UnityEngine.Object.Destroy( base.gameObject );
            return;
        }

        if( !DllCheck.Test() )
        {
            // Steamworks.NET wasn't able to load the platform-specific Steamworks .dll, make sure the .dll is in the right place. 
            UnityEngine.Object.Destroy( base.gameObject );
            return;
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
            if( SteamAPI.RestartAppIfNecessary( AppId_t.Invalid ) )
            {
                Application.Quit();
                return;
            }
        }
        catch( System.DllNotFoundException )
        { // We catch this exception here, as it will be the first occurrence of it.
            return;
        }

        m_bInitialized = SteamAPI.Init();
        if( !m_bInitialized )
        {
            UnityEngine.Object.Destroy( base.gameObject );
            return;
        }
    }

    // This should only ever actually run on the first frame after Awake
    void OnEnable()
    {
        if( s_instance == null )
            s_instance = this;

        if( !m_bInitialized )
            return;
        if( m_SteamAPIWarningMessageHook == null )
        {
            // Set up our callback to receive warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to receive warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t( SteamAPIDebugTextHook );
            SteamClient.SetWarningMessageHook( m_SteamAPIWarningMessageHook );
        }
    }

    // OnDestroy is only called on the instance that Unity considers to be active and enabled.
    // The s_instance instance may not be the one Unity considers active at the moment, thus the extra test.
    // However, if s_instance is being destroyed, OnDestroy was called on that object, so we have no other choice than
    // to accept it as the new s_instance.
    void OnDestroy()
    {
        if( s_instance != this )
            return;

        s_instance = null;

        if( !m_bInitialized )
            return;

        SteamAPI.Shutdown();
    }

    void Update()
    {
        if( !m_bInitialized )
            return;

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    // -----------------------------------------------------------------------------
    // Purpose: Unlock an Achievement
    // -----------------------------------------------------------------------------
    public static void UnlockAchievement( int achievementIndex )
    {

        if( null == s_instance )
            return;

        if( !Initialized )
            return;

        // In order for achievements to work, you need to set them up in the App Admin section of the 
        // Steamworks website and upload an updated `steam_appid.txt`. Not doing so will cause Steam API
        // calls that interact with achievements to fail, including ISteamUserStats::SetAchievement().

        // Set achievement status return true if success 
        Achievement_t ach = s_instance.m_Achievements[achievementIndex];
        ach.m_bAchieved = true;
        SteamUserStats.SetAchievement( ach.m_eAchievementID.ToString() );

        // Store stats end effect
        SteamUserStats.StoreStats();
    }
}
