using System;
using UnityEngine;

/// <summary>
/// The player's saved data, kept on PlayerPrefs. A key never set reads as a new player's starting
/// value: 0 gold, level 0, name "Player", no medals, Firebase on, an ad every 3 matches.
/// </summary>
public static class LWDataManager
{
    static int Int(string key, int def = 0) { return PlayerPrefs.GetInt(key, def); }
    static bool Bool(string key, bool def) { return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1; }
    static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    // Dates are kept as their tick count in a string; unset reads as def.
    static DateTime Date(string key, DateTime def)
    {
        long ticks;
        return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out ticks) ? new DateTime(ticks) : def;
    }
    static void SetDate(string key, DateTime value) { PlayerPrefs.SetString(key, value.Ticks + string.Empty); }

    public static int GetGolds() { return Int("golds"); }

    public static void AddGolds(int value) { AddGolds(value, null); }

    /// <summary>
    /// Adds value to the gold. source only names where the gold came from, for the log. Callers
    /// publish ShopMessages.CoinMessage themselves.
    /// </summary>
    public static void AddGolds(int value, string source)
    {
        PlayerPrefs.SetInt("golds", GetGolds() + value);
        if (source != null) Context.Log("Gold " + value + " from " + source);
    }

    /// <summary>Cube types 2, 3 and 4 are normal, rare and epic.</summary>
    public static int GetNumberCube(int type) { return Int("cube_" + type); }
    public static void AddNumberCube(int type, int amount) { PlayerPrefs.SetInt("cube_" + type, GetNumberCube(type) + amount); }

    public static int numberMedal { get { return Int("medal"); } set { PlayerPrefs.SetInt("medal", value); } }
    public static int highestMedal { get { return Int("highest_medal"); } set { PlayerPrefs.SetInt("highest_medal", value); } }
    public static int PvpWin { get { return Int("pvp_win"); } set { PlayerPrefs.SetInt("pvp_win", value); } }
    public static int PvpLose { get { return Int("pvp_lose"); } set { PlayerPrefs.SetInt("pvp_lose", value); } }
    public static int CoopWin { get { return Int("coop_win"); } set { PlayerPrefs.SetInt("coop_win", value); } }
    public static int CoopLose { get { return Int("coop_lose"); } set { PlayerPrefs.SetInt("coop_lose", value); } }

    /// <summary>A hero's weapon level; weapon key "-1" holds the hero's own level.</summary>
    public static int WeaponLevel(int hero, string weaponKey) { return Int("level_" + hero + "_" + weaponKey); }

    public static int currentCharacter { get { return Int("current_character"); } set { PlayerPrefs.SetInt("current_character", value); } }
    public static int IdAvatar { get { return Int("id_avatar"); } set { PlayerPrefs.SetInt("id_avatar", value); } }
    public static string PlayerName { get { return PlayerPrefs.GetString("player_name", "Player"); } set { PlayerPrefs.SetString("player_name", value); } }
    public static string FBId { get { return PlayerPrefs.GetString("fb_id", string.Empty); } set { PlayerPrefs.SetString("fb_id", value); } }
    public static string AvatarLink { get { return PlayerPrefs.GetString("avatar_link", string.Empty); } set { PlayerPrefs.SetString("avatar_link", value); } }

    // The free online item is offered once; the comment prompt shows until it has been shown.
    public static bool isShowFreeItem { get { return Bool("show_free_item", false); } set { SetBool("show_free_item", value); } }
    public static bool CanShowComment { get { return Bool("can_show_comment", true); } set { SetBool("can_show_comment", value); } }

    /// <summary>Whether the one-time reward for reaching a rank has been claimed.</summary>
    public static bool IsGetFirstReward(int rank) { return Bool("first_reward_" + rank, false); }
    public static void SetFirstReward(int rank) { SetBool("first_reward_" + rank, true); }

    /// <summary>True until SetFirstLogin records the first social login.</summary>
    public static bool isFirstLogin() { return Bool("first_login", true); }
    public static void SetFirstLogin() { SetBool("first_login", false); }

    /// <summary>
    /// Adds time to a boost's end: from its current end while it runs, from now once it has run
    /// out. The percent given is kept as the boost's percent.
    /// </summary>
    public static void AddTimeEndBoost(string itemName, int percent, TimeSpan time)
    {
        DateTime end = GetTimeEndBoost(itemName), now = DateTime.Now;
        SetDate("boost_end_" + itemName, (end > now ? end : now) + time);
        PlayerPrefs.SetInt("boost_percent_" + itemName, percent);
    }

    /// <summary>When the boost ends; DateTime.MinValue if it was never granted.</summary>
    public static DateTime GetTimeEndBoost(string itemName) { return Date("boost_end_" + itemName, DateTime.MinValue); }

    /// <summary>The boost's percent while it runs, else 0.</summary>
    public static int GetPercentBoost(string itemName)
    {
        return GetTimeEndBoost(itemName) > DateTime.Now ? Int("boost_percent_" + itemName) : 0;
    }

    public static int CurrentSeason { get { return Int("current_season", 1); } set { PlayerPrefs.SetInt("current_season", value); } }
    public static string SeasonName { get { return PlayerPrefs.GetString("season_name", "Season " + CurrentSeason); } set { PlayerPrefs.SetString("season_name", value); } }

    /// <summary>Unset, the season ends at the start of next month.</summary>
    public static DateTime TimeEndSeason
    {
        get { DateTime today = DateTime.Today; return Date("season_end", new DateTime(today.Year, today.Month, 1).AddMonths(1)); }
        set { SetDate("season_end", value); }
    }

    /// <summary>Finished matches between two interstitials.</summary>
    public static int numberMatchAds { get { return Int("number_match_ads", 3); } set { PlayerPrefs.SetInt("number_match_ads", value); } }
    public static bool FirebaseEnable { get { return Bool("firebase_enable", true); } set { SetBool("firebase_enable", value); } }
}
