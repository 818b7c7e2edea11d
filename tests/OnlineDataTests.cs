using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using F = FirebaseAnalystic;

public class OnlineDataTests : Stage
{
    static string Sent()
    {
        var ev = Firebase.Analytics.FirebaseAnalytics.StandInEvents;
        // Trim removes the trailing spaces left when an event has only a name.
        string s = string.Join(";", ev.Select(e => (e.Name + " " + e.Parameter + " " + e.Value).Trim()));
        ev.Clear();
        return s;
    }

    /// <summary>
    /// Fields are set while the object is inactive, so the component's start-up code finds them on
    /// activation.
    /// </summary>
    static T Make<T>(Action<T> set) where T : Component
    {
        T c = Engine.Build<T>(null, false);
        set(c);
        c.gameObject.SetActive(true);
        return c;
    }

    static T New<T>() where T : Component => new GameObject().AddComponent<T>();

    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite()).ToArray();

    /// <summary>
    /// Six rank names, one for each rank index from 0 to 5.
    /// </summary>
    static readonly string[] R = { "R0", "R1", "R2", "R3", "R4", "R5" };

    [Fact]
    public void Analytics_EachCallSendsOnlyWhenEnabled()
    {
        F.LogStartLevel(3, 2);
        F.LogClickBuy("gold pack");
        F.LogRequestAdmob("Main Menu");
        F.LogResultClassicChallenge(5);
        // Spaces become underscores, and ad placements are lower-cased ("Main Menu" →
        // "main_menu").
        Assert.Equal("map3_2_start;inapp_click_gold_pack;ad_request_main_menu;EXT_SEASON EXT_CLASSIC_CHALLENGE Win:5", Sent());
        // Every public static method of F is invoked, with "a" for string parameters and a default
        // instance for the rest; with FirebaseEnable on, each must send one distinct event, and
        // with it off none at all.
        var calls = typeof(F).GetMethods(BindingFlags.Public | BindingFlags.Static);
        foreach (bool on in new[] { true, false })
        {
            LWDataManager.FirebaseEnable = on;
            foreach (var m in calls)
                m.Invoke(null, m.GetParameters().Select(p => p.ParameterType == typeof(string) ? "a" : Activator.CreateInstance(p.ParameterType)).ToArray());
            string s = Sent();
            // Splitting "" would give one empty entry, so an empty drain counts as 0.
            Assert.Equal(on ? calls.Length : 0, s == "" ? 0 : s.Split(';').Distinct().Count());
        }
    }

    [Fact]
    public void Analytics_NamingRules()
    {
        F.LogWinLevel(-1, 0); F.LogLoseLevel(1, 2); F.LogQuitLevel(1, 2); F.LogDeathLevel(1, 2);
        F.LogCompleteBuy("Gold Pack"); F.LogShowAdmob("Main Menu"); F.LogClickVideoAds("Extra Life"); F.LogShowVideoAds("Extra Life");
        F.LogUsingCoin(50); F.LogUsingItemStoryMode(3);
        F.LogCreateClassicChallenge(); F.LogCreateGrandChallenge(); F.LogResultGrandChallenge(2);
        // Level ids are not clamped (-1 → "map-1_0_win"); purchase names keep their case, while ad
        // and video names are lower-cased.
        Assert.Equal("map-1_0_win;map1_2_lose;map1_2_quit;map1_2_death;inapp_buy_Gold_Pack;ad_show_main_menu;video_click_extra_life;video_show_extra_life;"
            + "EXT_COIN_USING EXT_COIN_USING 50;EXT_USING_ITEM STORY_MODE 3;EXT_SEASON EXT_CLASSIC_CHALLENGE CREATE;EXT_SEASON EXT_GRAND_CHALLENGE CREATE;EXT_SEASON EXT_GRAND_CHALLENGE Win:2", Sent());
        F.LogAdmobOnline(); F.LogDisconnect("timeout"); F.LogClickPlayPvp(); F.LogClickPlayCoop(true); F.LogClickPlayCoop(false); F.LogCoopWin(95); F.LogCoopLose(40);
        Assert.Equal("ONLINE_MODE ad show;ONLINE_MODE INFO Disconnect:timeout;EXT_MULTI_PVP PLAY CLICK_QUICKPLAY;EXT_MULTI_COOP PLAY CREATE_ROOM;"
            + "EXT_MULTI_COOP PLAY CLICK_QUICKPLAY;EXT_MULTI_COOP RESULT Win:95;EXT_MULTI_COOP RESULT Lose:40", Sent());
        // A null product name throws before any event is logged.
        Assert.Throws<NullReferenceException>(() => F.LogClickBuy(null));
        Assert.Equal("", Sent());
    }

    [Fact]
    public void Comment_LikeDislike()
    {
        var c = Engine.Build<OL_PanelComment>();
        c.Like();
        c.Dislike();
        Assert.Equal("ONLINE_MODE INFO LIKE;ONLINE_MODE INFO DISLIKE", Sent());
    }

    [Fact]
    public void SelectWeapon_LevelsLocksAndChoice()
    {
        // This saved value puts button 1 on level sprite 2; the other buttons show sprite 0.
        PlayerPrefs.SetInt("level_0_1", 2);
        Context.pvpWeaponID = 0;
        Sprite[] lv = Sprites(3), guns = Sprites(3), look = Sprites(2);
        var panel = Engine.Build<OL_PanelSelectWeapon>(null, false);
        panel.gunSprites = guns;
        panel.buttons = guns.Select(_ =>
        {
            var g = new GameObject();
            g.transform.SetParent(panel.transform);
            var b = g.AddComponent<OL_ButtonSelectWeapon>();
            b.panelSelectWeapon = panel;
            Engine.Fill(b);
            b.gunLevelSprite = lv;
            b.spriteNormal = look[0];
            b.spriteActive = look[1];
            return b;
        }).ToArray();
        panel.gameObject.SetActive(true);
        var bs = panel.buttons;
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(lv[new[] { 0, 2, 0 }[i]], bs[i].gunLevelImage.sprite);
            Assert.Same(guns[i], bs[i].imageGun.sprite);
            // Buttons 0 and 1 can be used; button 2 is not interactable and its gun image is
            // hidden.
            Assert.Equal(i < 2, bs[i].toggle.interactable);
            Assert.Equal(i < 2, bs[i].imageGun.gameObject.activeSelf);
        }
        // A selected button is scaled to 1.1, shows spriteActive and has its toggle on; an
        // unselected one has scale 1, spriteNormal and its toggle off.
        void Is(int i, bool on)
        {
            Assert.Equal(on ? new Vector3(1.1f, 1.1f, 1) : Vector3.one, bs[i].transform.localScale);
            Assert.Same(look[on ? 1 : 0], bs[i].imagePanel.sprite);
            Assert.Equal(on, bs[i].toggle.isOn);
        }
        Is(0, true);
        // Turning button 1 on sets pvpWeaponID to 1 and deselects button 0.
        bs[1].toggle.isOn = true;
        Assert.Equal(1, Context.pvpWeaponID);
        Is(1, true);
        Is(0, false);
    }

    [Fact]
    public void ChallengeResult_MarksSavedRecord()
    {
        Context.idChallenge = 3;
        OL_ChallengeDataController.SaveData(new ChallengeData { id = 3, numberWin = 2, numberLose = 1 });
        var p = Make<OL_PanelChallengeResult>(c =>
        {
            c.imageWins = new[] { New<Image>(), New<Image>(), New<Image>() };
            c.objectLoses = new[] { new GameObject(), new GameObject(), new GameObject() };
            c.colorWin = Color.yellow;
            c.colorNormal = Color.black;
        });
        Assert.Equal("2", p.textWin.text);
        // Two wins colour the first two of three images, and one loss shows the first loss marker.
        Assert.Equal(new[] { Color.yellow, Color.yellow, Color.black }, p.imageWins.Select(i => i.color));
        Assert.Equal(new[] { true, false, false }, p.objectLoses.Select(o => o.activeSelf));
        p.gameObject.SetActive(false);
        OL_ChallengeDataController.SaveData(new ChallengeData { id = 3, numberWin = 0, numberLose = 2 });
        // Re-enabling the panel reads the newly saved record.
        p.gameObject.SetActive(true);
        Assert.Equal("0", p.textWin.text);
        Assert.All(p.imageWins, i => Assert.Equal(Color.black, i.color));
        Assert.Equal(new[] { true, true, false }, p.objectLoses.Select(o => o.activeSelf));
    }

    [Fact]
    public void EndSeason_RewardResetAndClaim()
    {
        LWDataManager.numberMedal = 1200;
        LWDataManager.AddNumberCube(2, 5);
        Context.currentRank = 4;
        GameObject root = new(), parent = new();
        parent.transform.SetParent(root.transform);
        var next = Engine.Prefab<OL_PanelNextSeason>();
        next.spriteRanks = Sprites(6);
        next.ranks = R;
        var p = Make<OL_PanelEndSeason>(c =>
        {
            c.transform.SetParent(parent.transform);
            c.rankSprites = next.spriteRanks;
            c.rankNames = R;
            c.nextSeasonPrefab = next.gameObject;
        });
        Engine.Frame();
        Assert.True(Context.IsDisableEscape);
        // Season-end rewards for 1200 medals at rank 4 show "2" epic and "1" each of rare and
        // normal; the cube counts at indices 2, 3 and 4 rise by 1, 1 and 2 (5 → 6 at index 2), and
        // then medals and rank go to 0.
        Assert.Equal(new[] { "1200", "R4", "2", "1", "1" }, new[] { p.textMedal, p.textRank, p.textCubeEpic, p.textCubeRare, p.textCubeNormal }.Select(t => t.text));
        Assert.Equal(new[] { 6, 1, 2 }, new[] { 2, 3, 4 }.Select(LWDataManager.GetNumberCube));
        Assert.Equal((0, 0), (LWDataManager.numberMedal, Context.currentRank));
        // Claim hides the panel's parent, turns Escape back on and creates the next-season panel
        // under the parent's parent, where it shows the reset medal count.
        p.Claim();
        Assert.False(parent.activeSelf);
        Assert.False(Context.IsDisableEscape);
        var n = UnityEngine.Object.FindObjectOfType<OL_PanelNextSeason>();
        Assert.Same(root.transform, n.transform.parent);
        Assert.Equal("0", n.textMedal.text);
    }

    [Fact]
    public void FreeOnlineItem_ModeAndDayBoost()
    {
        Context.idOnlineMode = 2;
        var p = Engine.Build<OL_PanelFreeOnlineItem>();
        string[] names = { Context.BOOST_DAMAGE, Context.BOOST_CRITICAL, Context.BOOST_FIRERATE };
        var items = new[] { p.itemBoostDamage, p.itemBoostCritical, p.itemBoostFirerate };
        for (int i = 0; i < 3; i++)
        {
            items[i].itemName = names[i];
            items[i].percentBoost = 10 * (i + 1);
        }
        var button = Make<OL_ButtonBoost>(b => b.item = items[0]);
        Engine.Frame();
        // Mode 2 greets Challenge mode, and a boost button reads "Not active" until its item is
        // picked.
        Assert.Equal("Welcome to Challenge mode", p.textWelcome.text);
        Assert.Equal("Not active", button.textTime.text);
        p.SelectBoostDamage();
        // Picking an item starts a boost of just under 24 hours, shown as the hours, minutes and
        // seconds left.
        Assert.StartsWith("+10% 23:59:", button.textTime.text);
        int[] P() => new[] { Context.percentBoostDmg, Context.percentBoostCritical, Context.percentBoostFirerate };
        Assert.Equal(new[] { 10, 0, 0 }, P());
        p.SelectBoostCritical();
        p.SelectBoostFirerate();
        // Each pick sets only its own percent in Context.
        Assert.Equal(new[] { 10, 20, 30 }, P());
        Context.idOnlineMode = 1;
        var q = Engine.Build<OL_PanelFreeOnlineItem>();
        Engine.Frame();
        Assert.Equal("Welcome to Multiplayer mode", q.textWelcome.text);
    }

    [Fact]
    public void NextSeason_Shown()
    {
        LWDataManager.SeasonName = "Winter Cup 2";
        LWDataManager.numberMedal = 350;
        LWDataManager.TimeEndSeason = DateTime.Now + new TimeSpan(2, 5, 10, 0);
        Sprite[] s = Sprites(6);
        var p = Make<OL_PanelNextSeason>(c => { c.spriteRanks = s; c.ranks = R; });
        // 350 medals give rank 2, which selects both the medal sprite and the rank name.
        Assert.Equal(2, Context.currentRank);
        Assert.Same(s[2], p.medal.sprite);
        // Spaces in the season name become line breaks, and the end time shows its two largest
        // units inside a yellow colour tag.
        Assert.Equal(new[] { "Winter\nCup\n2", "R2", "350", "End in: <COLOR=YELLOW>2d 5h</COLOR>" },
            new[] { p.textSeason, p.textRank, p.textMedal, p.textTimeEnd }.Select(t => t.text));
    }

    [Fact]
    public void SeasonTime_TwoLargestUnits()
    {
        var p = Engine.Build<OL_PanelNextSeason>(null, false);
        // The slice drops the 22 characters of "End in: <COLOR=YELLOW>" and the 8 of "</COLOR>".
        string Show(TimeSpan t) { p.ShowTimeExpired(t); return p.textTimeEnd.text[22..^8]; }
        // Only the two largest units appear: 1 d 0 h 59 min → "1d 0h"; under a minute gives "0min
        // 6sec " with a trailing space.
        Assert.Equal("1d 0h", Show(new TimeSpan(1, 0, 59, 0)));
        Assert.Equal("3h 4min", Show(new TimeSpan(0, 3, 4, 50)));
        Assert.Equal("0min 6sec ", Show(TimeSpan.FromSeconds(6)));
    }

    [Fact]
    public void Rank_AtOrAboveThreshold()
    {
        var p = Make<OL_PanelNextSeason>(c => { c.spriteRanks = Sprites(6); c.ranks = R; });
        int Rank(int medals)
        {
            LWDataManager.numberMedal = medals;
            p.gameObject.SetActive(false);
            // Turning the panel off and on recomputes the rank from the medal count.
            p.gameObject.SetActive(true);
            return Context.currentRank;
        }
        // 100 medals reach rank 1 and 1500 reach rank 5, while 99 stays at 0 and 1499 is rank 4.
        Assert.Equal(new[] { 0, 0, 1, 4, 5 }, new[] { 0, 99, 100, 1499, 1500 }.Select(Rank));
    }

    [Fact]
    public void BoostTime_FromEndOrNow()
    {
        void Ends(string item, double hours) =>
            Assert.InRange((LWDataManager.GetTimeEndBoost(item) - DateTime.Now).TotalHours - hours, -0.001, 0.001);
        void Add(string i, int p, int h) => LWDataManager.AddTimeEndBoost(i, p, TimeSpan.FromHours(h));
        Add("a", 10, 1);
        // A second boost while one is running extends from its end (1 h + 2 h = 3 h from now) and
        // replaces the percent with 15.
        Add("a", 15, 2);
        Ends("a", 3);
        Assert.Equal(15, LWDataManager.GetPercentBoost("a"));
        // A boost whose end is already past reports 0 percent; adding 1 h then counts from now,
        // not from that past end.
        Add("b", 5, -1);
        Assert.Equal(0, LWDataManager.GetPercentBoost("b"));
        Add("b", 5, 1);
        Ends("b", 1);
        Assert.Equal(5, LWDataManager.GetPercentBoost("b"));
    }
}
