/*
 * Sends gameplay, purchase, ad and multiplayer events to Firebase Analytics through static methods
 * that callers invoke directly. Each method first reads LWDataManager.FirebaseEnable and does
 * nothing when it is false, so analytics can be switched off in one place. Two event shapes are
 * used. Level, purchase and ad events put all their detail into the event name itself, as in
 * map3_2_win. The others log a fixed event name with one parameter, whose name and value carry the
 * detail. The methods share only the string constants below and keep no other state, so no call
 * order is required.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, yet every member is static, so callers use the class name and no
/// component instance has to exist in the scene.
/// </summary>
public class FirebaseAnalystic : MonoBehaviour
{
    private static string LEVEL = "ANA_LEVEL";
    /// <summary>
    /// MAP is joined to the map number with no separator, giving names such as map3_2_start in the
    /// level methods.
    /// </summary>
    private static string MAP = "map";
    private static string START = "START_LV";
    private static string WIN = "WIN_LV";
    private static string LOSE = "LOSE_LV";
    private static string QUIT = "QUIT_LV";
    private static string DEATH = "DEATH_LV";
    /// <summary>
    /// The only public constant, so other code can read it; LogUsingCoin uses it as both the event
    /// name and the parameter name.
    /// </summary>
    public static string COIN_USING = "EXT_COIN_USING";
    /// <summary>
    /// These lowercase words are joined with underscores into event names; CLICK_BUY and ON_CLICK
    /// are both "click", and SHOW and ON_SHOW are both "show".
    /// </summary>
    private static string INAPP = "inapp";
    private static string CLICK_BUY = "click";
    private static string COMPLETE_BUY = "buy";
    private static string ADMOB = "ad";
    private static string REQUEST = "request";
    private static string SHOW = "show";
    private static string VIDEOADS = "video";
    private static string ON_CLICK = "click";
    private static string ON_SHOW = "show";
    /// <summary>
    /// The EXT_ and MODE constants serve as event names, and the shorter ones after them serve as
    /// parameter names or text values.
    /// </summary>
    private static string SEASON = "EXT_SEASON";
    private static string CLASSIC_CHALLENGE = "EXT_CLASSIC_CHALLENGE";
    private static string GRAND_CHALLENGE = "EXT_GRAND_CHALLENGE";
    private static string CREATE_CHALLENGE = "CREATE";
    private static string USING_ITEM = "EXT_USING_ITEM";
    private static string STORYMODE = "STORY_MODE";
    private static string ONLINEMODE = "ONLINE_MODE";
    private static string MULTI_PVP = "EXT_MULTI_PVP";
    private static string MULTI_COOP = "EXT_MULTI_COOP";
    private static string INFO = "INFO";
    private static string ON_PLAY = "PLAY";
    private static string ON_CLICK_QUICKPLAY = "CLICK_QUICKPLAY";
    private static string ON_CREATE_ROOM = "CREATE_ROOM";
    private static string ON_JOIN_ROOM = "JOIN_ROOM";
    private static string PLAY_WITH_FRIEND = "PLAY_FRIEND";
    private static string RESULT = "RESULT";
    private static string AUTORUN = "EXT_AUTORUN";
    private static string FIGHTING = "EXT_FIGHTING";
    private static string SURVIVAL = "EXT_SURVIVAL";
    private static string REPLAY = "REPLAY";
    private static string GIFT_CUBE = "EXT_GIFT_CUBE";
    private static string CLAIM = "CLAIM";
    private static string LUCKY_BOARD = "EXT_LUCKY_BOARD";
    private static string SPIN = "SPIN";
    private static string SWAP = "SWAP";
    private static string VIDEO_SPIN = "VIDEO_SPIN";
    private static string VIDEO_SWAP = "VIDEO_SWAP";
    private static string REWARD = "REWARD";
    private static string FB_FRIEND = "EXT_FB_FRIEND";
    private static string TAB_FRIENDS = "TAB_FRIENDS";
    private static string TAB_INVITE = "TAB_INVITE";
    private static string TAB_REWARD = "TAB_REWARD";
    private static string INVITE_FRIEND = "INVITE_FRIEND";
    private static string CLAIM_REWARD = "CLAIM_REWARD";
    private static string MISTERY_CUBE = "EXT_MISTERY_CUBE";
    private static string CLICK_CUBE = "CLICK_CUBE";
    private static string OPEN_CUBE = "OPEN_CUBE";
    private static string ADD_CUBE = "ADD_CUBE";
    private static string CLICK_PACK = "CLICK_PACK";
    private static string BUY_PACK = "BUY_PACK";
    private static string PET = "EXT_PET";
    private static string CLICK_VIEW = "VIEW";
    private static string CLICK_UPGRADE = "CLICK_UPGRADE";
    private static string UPGRADE = "UPGRADE";
    private static string HERO = "EXT_HERO";
    private static string MAINMENU = "EXT_MAINMENU";
    private static string CLICK_STORYMODE = "CLICK_STORYMODE";
    private static string CLICK_QUICKMODE = "CLICK_QUICKMODE";
    private static string CLICK_MULTIPLAYER = "CLICK_MULTIPLAYER";
    private static string CLICK_CHALLENGE = "CLICK_CHALLENGE";
    private static string CLICK_UPGRADEHERO = "CLICK_UPGRADEHERO";
    private static string CLICK_UPGRADEPET = "CLICK_UPGRADEPET";
    private static string CLICK_OPENCUBE = "CLICK_CUBE";
    private static string CLICK_FBFRIEND = "CLICK_FBFRIEND";
    private static string CLICKMISSION = "CLICK_MISSION";
    private static string CLICK_LUCKYBOARD = "CLICK_LUCKYBOARD";
    private static string CLICK_GIFECUBE = "CLICK_GIFTCUBE";
    private static string CLICK_OFFER = "CLICK_OFFER";
    private static string CLICK_FIRSTCHARGE = "CLICK_FIRSTCHARGE";
    private static string SHOP = "EXT_SHOP";
    private static string OPEN_SHOP = "OPEN_SHOP";
    private static string TAB_COIN = "TAB_COIN";
    private static string TAB_CHARACTER = "TAB_CHARACTER";
    private static string TAB_ITEM = "TAB_ITEM";
    private static string TAB_CARD = "TAB_CARD";
    private static string CLICK_VIDEO = "CLICK_VIDEO";
    private static string CLICKBUYCOIN = "CLICK_BUY_COIN";
    private static string BUYCOIN = "BUY_COIN";
    private static string CLICK_CHARACTER = "CLICK_CHARACTER";
    private static string CLICK_PACK_CHARACTER = "CLICK_PACK_CHARACTER";
    private static string TRY_CHARACTER = "TRY_CHARACTER";
    private static string BUY_CHARACTER = "BUY_CHARACTER";
    private static string BUY_PACK_CHARACTER = "BUY_PACK_CHARACTER";
    private static string CLICK_ITEM = "CLICK_ITEM";
    private static string BUY_ITEM = "BUY_ITEM";
    private static string INGAME = "EXT_INGAME";
    private static string TAKEDAMAGE = "TAKEDAMAGE";
    private static string CLICK_SHOP = "CLICK_SHOP";
    private static string BUY_WEAPON = "BUY_WEAPON";
    private static string CLICK_SWITCH = "CLICK_SWITCH";
    private static string CLICK_SWAP = "CLICK_SWAP";

    /// <summary>
    /// Map 3 at checkpoint 2 logs map3_2_start, an event with no parameters; the five level methods
    /// differ only in their suffix, so changing the pattern means editing all five.
    /// </summary>
    public static void LogStartLevel(int map, int checkpoint)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MAP + map+"_" + checkpoint + "_start");
        }
    }
    
    /// <summary>
    /// Same pattern with the _win suffix, so a start and its win share the map3_2_ prefix.
    /// </summary>
    public static void LogWinLevel(int map, int checkpoint)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MAP + map + "_" + checkpoint + "_win");
        }
    }
    public static void LogLoseLevel(int map, int checkpoint)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MAP + map + "_" + checkpoint + "_lose");
        }
    }
    public static void LogQuitLevel(int map, int checkpoint)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MAP + map + "_" + checkpoint + "_quit");
        }
    }
    public static void LogDeathLevel(int map, int checkpoint)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MAP + map + "_" + checkpoint + "_death");
        }
    }

    /// <summary>
    /// The coin amount is sent as a numeric parameter value rather than as text.
    /// </summary>
    public static void LogUsingCoin(int value)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(COIN_USING, COIN_USING, value);
        }
    }
    /// <summary>
    /// Spaces in the id become underscores but case is kept, so "Gold Pack" logs
    /// inapp_click_Gold_Pack; when analytics is enabled, a null id throws NullReferenceException
    /// and nothing is logged.
    /// </summary>
    public static void LogClickBuy(string id)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(INAPP +"_" + CLICK_BUY+ "_" + id.Replace(" ", "_"));
        }
    }
    /// <summary>
    /// Uses buy instead of click, so a click and its completed purchase share the id part of the
    /// name: inapp_buy_Gold_Pack.
    /// </summary>
    public static void LogCompleteBuy(string id)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(INAPP +"_" + COMPLETE_BUY+ "_" + id.Replace(" ", "_"));
        }
    }
    /// <summary>
    /// Unlike the purchase events, the text is lowercased before spaces are replaced, so "Main
    /// Menu" gives ad_request_main_menu.
    /// </summary>
    public static void LogRequestAdmob(string map)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ADMOB +"_" + REQUEST+ "_" + map.ToLower().Replace(" ","_"));
        }
    }
    /// <summary>
    /// The same text yields ad_show_main_menu, so requests and shows can be matched by their shared
    /// suffix.
    /// </summary>
    public static void LogShowAdmob(string map)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ADMOB +"_" + SHOW+ "_" + map.ToLower().Replace(" ","_"));
        }
    }
    /// <summary>
    /// "Double Coin" logs video_click_double_coin; LogShowVideoAds builds video_show_ with the same
    /// suffix, so clicks and shows pair up.
    /// </summary>
    public static void LogClickVideoAds(string reason)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(VIDEOADS  +"_" + ON_CLICK+ "_" + reason.ToLower().Replace(" ","_"));
        }
    }
    public static void LogShowVideoAds(string reason)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(VIDEOADS + "_" + ON_SHOW + "_" + reason.ToLower().Replace(" ","_"));
        }
    }

    /// <summary>
    /// Both challenge kinds log the EXT_SEASON event, with the challenge kind as the parameter name
    /// and the action as its text value; creation sends CREATE.
    /// </summary>
    public static void LogCreateClassicChallenge()
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(SEASON, CLASSIC_CHALLENGE, CREATE_CHALLENGE);
        }
    }
    /// <summary>
    /// The win count becomes text, so 3 wins sends EXT_CLASSIC_CHALLENGE = "Win:3" under
    /// EXT_SEASON, not a number.
    /// </summary>
    public static void LogResultClassicChallenge(int numberWin)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(SEASON, CLASSIC_CHALLENGE, "Win:" + numberWin);
        }
    }

    public static void LogCreateGrandChallenge()
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(SEASON, GRAND_CHALLENGE, CREATE_CHALLENGE);
        }
    }
    /// <summary>
    /// Same shape as the classic result; only the parameter name differs, as in EXT_GRAND_CHALLENGE
    /// = "Win:5".
    /// </summary>
    public static void LogResultGrandChallenge(int numberWin)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(SEASON, GRAND_CHALLENGE, "Win:"+numberWin);
        }
    }

    /// <summary>
    /// Unlike the challenge results, the amount stays numeric: two items log EXT_USING_ITEM with
    /// STORY_MODE = 2.
    /// </summary>
    public static void LogUsingItemStoryMode(int amount)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(USING_ITEM, STORYMODE, amount);
        }
    }

    /// <summary>
    /// Online events: the mode is the event (ONLINEMODE, MULTI_PVP or MULTI_COOP), the kind of
    /// event is the parameter name (ADMOB, INFO, ON_PLAY or RESULT), and the detail is the text
    /// value. For example, creating a co-op room logs EXT_MULTI_COOP with PLAY = "CREATE_ROOM".
    /// </summary>
    public static void LogAdmobOnline()
    {
        // Here ADMOB and SHOW act as a parameter name and value, giving ad = "show", whereas the
        // ad methods above join the same words into event names.
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ONLINEMODE, ADMOB, SHOW);
        }
    }
    /// <summary>
    /// Like and dislike share the INFO parameter of ONLINE_MODE and differ only in the text value.
    /// </summary>
    public static void LogLikeOnline()
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ONLINEMODE, INFO, "LIKE");
        }
    }
    public static void LogDislikeOnline()
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ONLINEMODE, INFO, "DISLIKE");
        }
    }
    /// <summary>
    /// The reason is appended as given, without lowercasing or replacing spaces; a null reason
    /// gives just "Disconnect:", since concatenating null adds nothing.
    /// </summary>
    public static void LogDisconnect(string reason)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(ONLINEMODE, INFO, "Disconnect:" + reason);
        }
    }
    /// <summary>
    /// PvP has a single entry path that always sends CLICK_QUICKPLAY, logged under EXT_MULTI_PVP to
    /// keep it apart from co-op quick play.
    /// </summary>
    public static void LogClickPlayPvp()
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MULTI_PVP, ON_PLAY, ON_CLICK_QUICKPLAY);
        }
    }
    /// <summary>
    /// True sends CREATE_ROOM and false sends CLICK_QUICKPLAY, both as the PLAY value of
    /// EXT_MULTI_COOP.
    /// </summary>
    public static void LogClickPlayCoop(bool isCreateRoom)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MULTI_COOP, ON_PLAY, isCreateRoom ? ON_CREATE_ROOM : ON_CLICK_QUICKPLAY);
        }
    }
    /// <summary>
    /// The match time in seconds is sent as text, like the challenge results: "Win:95".
    /// </summary>
    public static void LogCoopWin(int time)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MULTI_COOP, RESULT, "Win:" + time);
        }
    }
    /// <summary>
    /// Shares the RESULT parameter with LogCoopWin, so the outcome and the time travel in one text
    /// value: 40 seconds gives "Lose:40".
    /// </summary>
    public static void LogCoopLose(int time)
    {
        if (LWDataManager.FirebaseEnable)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(MULTI_COOP, RESULT, "Lose:" + time);
        }
    }
}
