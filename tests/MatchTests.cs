using System;
using System.Linq;
using Firebase.Analytics;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = Context;
using L = LWDataManager;

public class MatchTests : Stage
{
    static int Ads => AdmobAds.Instance.StandInInterstitialRequests;

    static Sprite[] S(int n) => Enumerable.Range(0, n).Select(_ => new Sprite()).ToArray();

    /// <summary>
    /// The three network sprites stand for the ping bands in order, lowest first.
    /// </summary>
    static OL_GUIManager Hud(int mode)
    {
        C.idOnlineMode = mode; C.isShowNetwork = true;
        var g = Engine.Build<OL_GUIManager>(null, false);
        g.panelEndGame.gameObject.SetActive(false); g.popup.gameObject.SetActive(false);
        foreach (Component c in new Component[] { g.panelPlayerScore, g.panelOpponentScore, g.popup }) Engine.Fill(c);
        g.networkSprites = S(3);
        g.gameObject.SetActive(true); Engine.Frame();
        return g;
    }

    static (bool, bool, bool, bool) Score(OL_GUIManager g, int p, int o)
    {
        // A frame after both scores change lets the crowns refresh; the player's pair of flags
        // comes first.
        g.panelPlayerScore.SetScore(p); g.panelOpponentScore.SetScore(o); Engine.Frame();
        return (g.playerCrown.activeSelf, g.opponentCrown.activeSelf, g.objPlayerCrown.activeSelf, g.objOpponentCrown.activeSelf);
    }

    static int Ping(OL_GUIManager g, int ms)
    {
        // 5.1 s of run time lets the ping readout refresh, which one frame does not, as
        // Hud_CrownsPingAndQuit shows with "50 ms" still on screen; the sprite index then reads 79
        // → 0, 80 and 149 → 1, 150 → 2.
        PhotonNetwork.StandInPing = ms; Engine.Run(5.1f);
        Assert.Equal(ms + " ms", g.textPING.text);
        return Array.IndexOf(g.networkSprites, g.imageNetwork.sprite);
    }

    [Fact]
    public void Hud_CrownsPingAndQuit()
    {
        var g = Hud(0);
        Assert.Equal(("50 ms", g.networkSprites[0]), (g.textPING.text, g.imageNetwork.sprite));
        // In mode 0 the higher score lights both of its crowns: 5 against 3 lights the player's.
        Assert.Equal((true, false, true, false), Score(g, 5, 3));
        PhotonNetwork.StandInPing = 200; Engine.Frame();
        Assert.Equal("50 ms", g.textPING.text);
        Assert.Equal(2, Ping(g, 200));

        // Quitting a paid match: 300 gold with a fee of 100 ends at 200, with one PvP loss and
        // medals going from 0 to -15.
        C.battleFee = 100; L.AddGolds(300); Match();
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "1");
        PhotonNetwork.StandInOpenRoom(CloudRegionCode.eu, "r", null);
        PhotonNetwork.JoinRoom("r"); C.indexMatch = 4;
        // Quit only opens the popup; Yes leads on to the ad, the analytics event, leaving the room
        // and loading the menu, and resets indexMatch from 4 to 0.
        g.OnClickQuit();
        Assert.True(g.popup.gameObject.activeSelf && g.popup.buttonYes.activeSelf);
        g.popup.OnClickYes();
        Assert.Equal(("ONL_QUIT", 0, 1), (C.REASON_ADMOB, C.indexMatch, Ads));
        Assert.Contains(new LoggedEvent("ONLINE_MODE", "ad", "show"), FirebaseAnalytics.StandInEvents);
        Assert.Equal(("Contra_MainMenu", null), (LoadingSceneManager.SceneToLoad, PhotonNetwork.room));
        Assert.Equal((200, 1, -15), (L.GetGolds(), L.PvpLose, L.numberMedal));
    }

    [Fact]
    public void Hud_CrownModesAndTie_PingBands_PopupNo()
    {
        var g = Hud(2);
        // Mode 2 crowns whichever side leads, and a tie lights none; mode 1 shows no crowns at any
        // score.
        Assert.Equal((false, true, false, true), Score(g, 1, 4));
        Assert.Equal((false, false, false, false), Score(g, 4, 4));
        C.idOnlineMode = 1;
        Assert.Equal((false, false, false, false), Score(g, 9, 0));

        Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 79, 80, 149, 150 }.Select(ms => Ping(g, ms)));

        g.OnClickQuit();
        // No closes the popup and leaves the scene load unset.
        g.popup.OnClickNo();
        Assert.False(g.popup.gameObject.activeSelf);
        Assert.Null(LoadingSceneManager.SceneToLoad);
    }

    /// <summary>
    /// Skeleton assets are picked by hero id, and the cube and mode sprites share one three-sprite
    /// array.
    /// </summary>
    static OL_PanelEndGame End(int mode)
    {
        C.idOnlineMode = mode; C.pvpPlayerName = "ann"; C.pvpOpponentName = "bob";
        C.pvpHeroId = 1; C.pvpWeaponID = 3; C.pvpOpponentHeroId = 0; C.pvpOpponentWeaponId = 2;
        C.pvpPlayerAvatar = new Sprite(); C.pvpOpponentAvatar = new Sprite(); C.battleFee = 0;
        var p = Engine.Build<OL_PanelEndGame>(null, false);
        p.dataAssets = new[] { new SkeletonDataAsset(), new SkeletonDataAsset() };
        p.spriteModes = p.spriteCubes = S(3);
        p.imageCoopCubes = new[] { Engine.Build<Image>() };
        p.soundWin = new AudioClip(); p.soundLose = new AudioClip();
        p.buttonClose.SetActive(false); p.gameObject.SetActive(true);
        return p;
    }

    // The match starts (OL_GameController.Start), then ends.
    static void Match() { Engine.Build<OL_GameController>(); Engine.Frame(); }

    /// <summary>
    /// r fills both result positions, with zero scores and no flags set.
    /// </summary>
    static void Set(OL_PanelEndGame p, int r, float t) { Match(); p.Setup(r, false, false, 0, r, false, false, 0, t); }

    static OL_PanelEndGame Count(int mode, int r, int o, int score, float t = 30)
    {
        var p = End(mode);
        p.Setup(r, false, false, score, o, false, true, score, t);
        // 2.5 s is not enough to finish counting a score of 2000, as
        // CountScore_SpeedAndRewardsPerModeAndResult shows with Close still hidden.
        Engine.Run(0.05f); p.StartCountScore(); Engine.Run(2.5f);
        return p;
    }

    [Fact]
    public void EndGame_BooksShowsCountsRewardsAndGoesToMenu()
    {
        var p = End(0); L.numberMedal = 100; L.highestMedal = 120;
        C.canShowComment = false; C.numberMatchShowAd = 2; C.battleFee = 50;
        // A win at 125.7 s: medals go from 100 to 130 and the high of 120 follows them to 130; the
        // time shows "02:05" with the fraction dropped, and the cube sprite is index 2.
        Match(); p.Setup(1, false, false, 300, -1, true, false, 200, 125.7f);
        Assert.Equal((1, 0, 130, 130), (L.PvpWin, L.PvpLose, L.numberMedal, L.highestMedal));
        Assert.Equal(("02:05", p.spriteCubes[2], "Win", true), (p.textTime.text, p.imageCoopCubes[0].sprite, p.animator.currentState, C.canShowComment));
        Assert.Equal(p.soundWin, SoundManager.Instance.PlayedClips.Single());

        Engine.Run(0.03f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(("ANN", "BOB"), (p.playerName.text, p.opponentName.text));
        Assert.Equal(new[] { C.pvpPlayerAvatar, C.pvpOpponentAvatar }, new[] { p.playerAvatar.sprite, p.opponentAvatar.sprite });
        SkeletonGraphic a = p.playerSkeletonGraphic, b = p.opponentSkeletonGraphic;
        // Player hero 1 takes dataAssets[1] and opponent hero 0 takes dataAssets[0]; skins follow
        // the weapon ids, and on track 1 the winner idles while the loser plays "die2".
        Assert.Equal(p.dataAssets, new[] { b.skeletonDataAsset, a.skeletonDataAsset });
        Assert.Equal(("gun3", "idle", "gun2", "die2"), (a.initialSkinName, a.AnimationState.GetCurrent(1), b.initialSkinName, b.AnimationState.GetCurrent(1)));

        int coins = 0;
        using var sub = UniRx.MessageBroker.Default.Receive<ShopMessages.CoinMessage>().Subscribe(_ => coins++);
        p.StartCountScore();
        Assert.Equal((false, true), (p.textPlayerDead.activeSelf, p.textOpponentDead.activeSelf));
        // After 3.5 s the scores show four digits and Close appears; gold is the 200 reward less
        // the 50 fee, sent as one coin message.
        Engine.Run(3.5f);
        Assert.Equal(("0300", "0200", true), (p.textPlayerScore.text, p.textOpponentScore.text, p.buttonClose.activeSelf));
        Assert.Equal((150, 1, "+ 200", "+ 30"), (L.GetGolds(), coins, p.textRewardPlayer.text, p.textPlayerMedal.text));
        Assert.False(p.buttonFreeCoin.activeSelf);

        p.GoToMenu();
        // From a count of 2, this call requests one interstitial and sets the count back to 0.
        Assert.Equal((true, "END_ONLINE", 1, 0, "Contra_MainMenu"), (C.isShowOnline, C.REASON_ADMOB, Ads, C.numberMatchShowAd, LoadingSceneManager.SceneToLoad));
    }

    [Fact]
    public void MatchStartAndSetup_BookEachModeAndResult_TimeAndTier()
    {
        var p = End(0); L.numberMedal = 100; L.highestMedal = 120;
        Set(p, 0, 60);
        // A draw books no win or loss, keeps medals, plays no sound and maps 60 s to cube sprite
        // 0.
        Assert.Equal((0, 0, 100, 120, "Draw"), (L.PvpWin, L.PvpLose, L.numberMedal, L.highestMedal, p.animator.currentState));
        Assert.Equal(("01:00", p.spriteCubes[0]), (p.textTime.text, p.imageCoopCubes[0].sprite));
        Assert.Empty(SoundManager.Instance.PlayedClips);
        // A loss takes 15 medals but stops at 0 (10 → 0), and 61 s maps to cube sprite 1.
        L.numberMedal = 10; Set(p, -1, 61);
        Assert.Equal((0, 1, 0, "Lose"), (L.PvpWin, L.PvpLose, L.numberMedal, p.animator.currentState));
        Assert.Equal(new[] { p.soundLose }, SoundManager.Instance.PlayedClips);
        Assert.Same(p.spriteCubes[1], p.imageCoopCubes[0].sprite);
        Set(p, 0, 106); Set(p, 0, -3);
        // A time of -3 s shows "00:00" with cube sprite 2.
        Assert.Equal(("00:00", p.spriteCubes[2]), (p.textTime.text, p.imageCoopCubes[0].sprite));

        C.idOnlineMode = 1;
        // Co-op keeps its own win and loss counts, logs whole seconds (95.6 → "Win:95") and logs
        // nothing for a draw.
        Set(p, 1, 95.6f); Set(p, 0, 9); Set(p, -1, 40);
        Assert.Equal((1, 1), (L.CoopWin, L.CoopLose));
        Assert.Equal(new[] { "Win:95", "Lose:40" }, FirebaseAnalytics.StandInEvents.Select(e => e.Value));

        C.idOnlineMode = 2; C.idChallenge = 7;
        // The draw counts toward neither total of challenge 7.
        foreach (int r in new[] { 1, -1, 0, -1 }) Set(p, r, 9);
        var c = OL_ChallengeDataController.GetChallengeData(7);
        Assert.Equal((1, 2), (c.numberWin, c.numberLose));
        p.GoToMenu();
        Assert.Equal((true, false), (C.isShowChallengeMode, C.isShowOnline));
    }

    [Fact]
    public void CountScore_SpeedAndRewardsPerModeAndResult()
    {
        AdmobAds.Instance.StandInRewardReady = true;
        // With a rewarded ad ready, a mode-0 draw pays 100 gold and no medals, and shows both the
        // free-coin button and the medal reward.
        var p = Count(0, 0, 0, 2000);
        Assert.False(p.buttonClose.activeSelf);
        Engine.Run(1.7f);
        Assert.Equal((true, "2000", 100), (p.buttonClose.activeSelf, p.textPlayerScore.text, L.GetGolds()));
        Assert.Equal(("+ 100", "+ 0"), (p.textRewardPlayer.text, p.textPlayerMedal.text));
        Assert.True(p.buttonFreeCoin.activeSelf && p.playerMedalReward.activeSelf);

        // A loss shows a red "- 15" for the player and "+ 15" for the opponent, and hides free
        // coin even with an ad ready.
        p = Count(0, -1, 1, 0);
        Assert.Equal(("- 15", "+ 15", Color.red, false), (p.textPlayerMedal.text, p.textOpponentMedal.text, p.textPlayerMedal.color, p.buttonFreeCoin.activeSelf));

        // A co-op win at 80 s leaves cube 3 at 3 and gold still at 100, and shows only the
        // player's co-op reward.
        p = Count(1, 1, 1, 0, 80);
        Assert.Equal((3, 100), (L.GetNumberCube(3), L.GetGolds()));
        Assert.Equal((true, false, false, false), (p.playerCoopReward.activeSelf, p.opponentCoopReward.activeSelf, p.playerMedalReward.activeSelf, p.buttonFreeCoin.activeSelf));
    }

    [Fact]
    public void GoToMenu_ScreenPerChallengeState_AdEveryNMatches()
    {
        var p = End(2);
        C.idChallenge = 7; C.numberMatchShowAd = 0;
        // Each case is a saved win and loss count and whether the menu opens the challenge and
        // level screens: (0, 2) and (5, 0) do, and (4, 1) returns to the online screen.
        foreach (var (w, l, done) in new[] { (0, 2, true), (5, 0, true), (4, 1, false) })
        {
            OL_ChallengeDataController.SaveData(new ChallengeData { id = 7, numberWin = w, numberLose = l });
            C.isShowOnline = C.isShowChallengeMode = C.isShowLevel = false;
            p.GoToMenu();
            Assert.Equal((done, done, !done), (C.isShowChallengeMode, C.isShowLevel, C.isShowOnline));
        }
        // Three calls from a count of 0 make one interstitial request and leave the count at 0;
        // with numberMatchAds at 1, the next call makes another.
        Assert.Equal((1, 0, "END_ONLINE"), (Ads, C.numberMatchShowAd, C.REASON_ADMOB));
        L.numberMatchAds = 1;
        p.GoToMenu();
        Assert.Equal((2, 0), (Ads, C.numberMatchShowAd));
    }
}
