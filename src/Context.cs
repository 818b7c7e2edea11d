using UnityEngine;

/// <summary>
/// Values shared across the session's screens, and the game's fixed online tables.
/// </summary>
public static class Context
{
    public enum COOP_TYPE { CREATE_ROOM, QUICK_PLAY }

    // Boost item names: OL_ItemBoost.itemName in a scene must be one of these. They match the
    // player property keys sent to the opponent.
    public const string BOOST_DAMAGE = "boost_damage";
    public const string BOOST_CRITICAL = "boost_critical";
    public const string BOOST_FIRERATE = "boost_firerate";

    // Fees and rewards in gold, medals per result.
    public static int quickPlayFee = 100;
    public static int createRoomFee = 150;
    public static int PvpRewardWin = 200;
    public static int PvpRewardDraw = 100;
    public static int numberMedalWin = 30;
    public static int numberMedalLose = 15;

    // One entry per rank. medalRank holds each rank's medal threshold, ascending from 0;
    // firstReward is the gold paid once on reaching a rank; rankReward is the season-end reward
    // split into cubes (500 per epic, then rare and normal).
    public static int[] medalRank = { 0, 100, 300, 600, 1000, 1500 };
    public static int[] firstReward = { 0, 200, 400, 600, 800, 1000 };
    public static int[] rankReward = { 100, 300, 500, 800, 1400, 2000 };

    // Ids of the maps played online.
    public static int[] onlineMaps = { 0, 1, 2, 3 };

    // Session state.
    public static int idOnlineMode;          // 0 versus, 1 co-op, 2 challenge
    public static COOP_TYPE coopType;
    public static int idChallenge;
    public static int battleFee;
    public static int currentRank;
    public static int indexMatch;
    public static int numberMatchShowAd;
    public static string REASON_ADMOB = string.Empty;
    public static bool canController = true;
    public static bool canShowComment;
    public static bool IsDisableEscape;
    public static bool isShowNetwork;
    public static bool isShowOnline;
    public static bool isShowLevel;
    public static bool isShowChallengeMode;
    public static bool isShowTabCoin;
    public static bool isGetAvatarFB;
    public static Sprite avatarFB;

    // This player in the match.
    public static int pvpHeroId;
    public static int pvpWeaponID;
    public static int pvpWeaponLevel;
    public static int pvpHealth;
    public static int pvpIdAvatar;
    public static string pvpIdFb = string.Empty;
    public static string pvpName = string.Empty;
    public static string pvpLinkAvatar = string.Empty;
    public static string pvpPlayerName = string.Empty;
    public static Sprite pvpPlayerAvatar;

    // The opponent, set by OL_PanelPlayerInfo.SetupInfo.
    public static string pvpOpponentName = string.Empty;
    public static Sprite pvpOpponentAvatar;
    public static int pvpOpponentHeroId;
    public static int pvpOpponentWeaponId;

    public static int percentBoostDmg { get { return LWDataManager.GetPercentBoost(BOOST_DAMAGE); } }
    public static int percentBoostCritical { get { return LWDataManager.GetPercentBoost(BOOST_CRITICAL); } }
    public static int percentBoostFirerate { get { return LWDataManager.GetPercentBoost(BOOST_FIRERATE); } }

    /// <summary>The scene's message box, made when the scene has none.</summary>
    public static ConfirmBox Confirm
    {
        get
        {
            ConfirmBox box = Object.FindObjectOfType<ConfirmBox>();
            return box != null ? box : ConfirmBox.Create();
        }
    }

    public static void Log(string message) { Debug.Log(message); }

    public static bool isNetwork() { return Application.internetReachability != NetworkReachability.NotReachable; }

    /// <summary>The online map ids joined with commas, e.g. "0,1,2,3".</summary>
    public static string GetMapAvailableString() { return string.Join(",", onlineMaps); }
}
