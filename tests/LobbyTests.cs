/*
 * Checks the online lobby panel, the join-by-code panel and the first-rank reward cards against
 * shared game state. Lobby and Join build each panel inactive with the pieces it reads, such as
 * the main menu's player info and the online controller's shop. They then activate it so its
 * opening logic runs, and Reopen repeats that opening to see which popup shows next. Tests set
 * Context and LWDataManager statics, PlayerPrefs, reachability and Photon or Facebook state before
 * acting. They then read panels, texts, the confirm box through Msg and analytics events through
 * Logged.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>Online lobby, join by room code, first rank rewards.</summary>
public class LobbyTests : Stage
{
    /// <summary>
    /// Hero names H0 to H2 mean a hero id of 2 shows as H2.
    /// </summary>
    static void Info(OL_PanelPlayerInfo p)
    {
        Engine.Fill(p);
        p.avatarSprites = new Sprite[3];
        p.heroNames = new[] { "H0", "H1", "H2" };
    }

    static OL_PanelLobby Lobby(int mode)
    {
        // The mode is set before the lobby opens; mode 0 shows the PvP buttons.
        Context.idOnlineMode = mode;
        Info(Engine.Build<MainMenuScene>().panelPlayerInfo);
        // The shop starts hidden so Go to Shop can be seen opening it.
        Engine.Build<PanelOnlineController>().panelShop.SetActive(false);
        OL_PanelLobby l = Engine.Build<OL_PanelLobby>(null, false);
        Engine.Fill(l.panelMedalController);
        Engine.Fill(l.panelEnterRoom);
        l.panelProfile.avatarSprite = new[] { new Sprite() };
        // Reward cards come from this prefab and take their rank text from R0 to R5.
        OL_FirstRewardController r = l.panelRewardSeason.AddComponent<OL_FirstRewardController>();
        r.objectReward = Engine.Prefab<OL_ObjectFirstReward>().gameObject;
        Engine.Fill(r);
        r.spriteRanks = new Sprite[6];
        r.ranks = new[] { "R0", "R1", "R2", "R3", "R4", "R5" };
        // Connecting and the room-code panel start off so Battle and OnClickJoinRoom can be seen
        // turning them on.
        l.connecting.gameObject.SetActive(false);
        l.panelEnterRoom.gameObject.SetActive(false);
        Reopen(l);
        return l;
    }

    /// <summary>
    /// Hides the four popups and cycles the lobby off and on, so its opening logic chooses a popup
    /// again from current state.
    /// </summary>
    static void Reopen(OL_PanelLobby l)
    {
        l.gameObject.SetActive(false);
        foreach (GameObject g in new[] { l.profileObj, l.panelRewardSeason, l.panelFreeItem, l.panelCommnent }) g.SetActive(false);
        l.gameObject.SetActive(true);
    }

    static OL_PanelJoinRoom Join()
    {
        OL_PanelJoinRoom j = Engine.Build<OL_PanelJoinRoom>(null, false);
        // The not-found panel gets a Text so the failure message can be read.
        j.panelRoomNotFound.AddComponent<Text>().gameObject.SetActive(false);
        j.panelCannotJoinROom.SetActive(false);
        Info(j.panelHeroInfo);
        j.panelHeroInfo.gameObject.SetActive(false);
        j.gameObject.SetActive(true);
        return j;
    }

    static Hashtable Props(string name, int medal) => new Hashtable { { "name", name }, { "medal", medal }, { "idHero", 2 }, { "idAvatar", 1 }, { "idWeapon", 5 } };

    static string Msg()
    {
        // Gives the showing message or null, and closes the box so the next call starts from a
        // closed box.
        ConfirmBox b = Context.Confirm;
        string t = b.IsShowing ? b.textMessage.text : null;
        b.OnClickClose();
        return t;
    }

    /// <summary>
    /// ONLINE_MODE events carry category INFO and all others PLAY.
    /// </summary>
    static bool Logged(string name, string value) => FirebaseAnalytics.StandInEvents.Contains(new LoggedEvent(name, name == "ONLINE_MODE" ? "INFO" : "PLAY", value));

    static OL_ObjectFirstReward[] Cards() => UnityEngine.Object.FindObjectsOfType<OL_ObjectFirstReward>();

    /// <summary>
    /// Sets gold to exactly g: from 500, Gold(150) adds -350.
    /// </summary>
    static void Gold(int g) => LWDataManager.AddGolds(g - LWDataManager.GetGolds());

    [Fact]
    public void Lobby_OpensSelectedMode_BattleSendsDataAndConnects_PanelsOpen()
    {
        // A negative medal count shows and is stored as 0.
        LWDataManager.numberMedal = -5;
        Context.canShowComment = true;
        Context.pvpWeaponID = 3;
        Gold(100);
        OL_PanelLobby l = Lobby(0);
        Assert.True(l.panelButtonPvp.activeSelf && l.panelMedalController.gameObject.activeSelf && l.panelSeason.activeSelf);
        Assert.False(l.panelButtonCoop.activeSelf || l.panelButtonChallenge.activeSelf || l.panelChallenge.activeSelf);
        Assert.Equal("0", l.panelMedalController.textMedal.text);
        Assert.Equal(0, LWDataManager.numberMedal);
        // With comments allowed but the free item unseen, the free item shows and is marked seen.
        Assert.True(l.panelFreeItem.activeSelf && LWDataManager.isShowFreeItem);
        Assert.False(l.panelCommnent.activeSelf || l.panelRewardSeason.activeSelf);

        // With 100 gold, Battle charges the 100 fee and shows connecting. It also publishes the
        // name, hero life 4 and weapon 3 as player properties, which the main menu's info mirrors.
        l.Battle();
        Assert.Equal(100, Context.battleFee);
        Assert.True(l.connecting.gameObject.activeSelf);
        Hashtable p = PhotonNetwork.player.CustomProperties;
        Assert.Equal(("Player", 4, 3), ((string)p["name"], (int)p["heroLife"], (int)p["idWeapon"]));
        Assert.Equal(4, UnityEngine.Object.FindObjectOfType<MainMenuScene>().panelPlayerInfo.playerProperties["heroLife"]);
        Assert.True(Logged("EXT_MULTI_PVP", "CLICK_QUICKPLAY"));

        l.OnClickJoinRoom();
        l.OpenPlayerInfo();
        Assert.True(l.panelEnterRoom.gameObject.activeSelf && l.profileObj.activeSelf);
    }

    [Fact]
    public void Lobby_Popups_CommentOnlyAfterFreeItem_OnceAndWhenAllowed()
    {
        LWDataManager.isShowFreeItem = true;
        Context.canShowComment = true;
        OL_PanelLobby l = Lobby(0);
        // Once the free item has been seen the comment shows, but only on that opening. It stays
        // hidden whenever Context.canShowComment is false.
        Assert.True(l.panelCommnent.activeSelf);
        Assert.False(l.panelFreeItem.activeSelf);
        Reopen(l);
        Assert.False(l.panelCommnent.activeSelf);
        LWDataManager.CanShowComment = true;
        Context.canShowComment = false;
        Reopen(l);
        Assert.False(l.panelCommnent.activeSelf);
    }

    [Fact]
    public void Lobby_Fees_ShopOffer_ChallengeCaps_NoNetwork()
    {
        LWDataManager.currentCharacter = 1;
        PlayerPrefs.SetInt("level_1_-1", 5);
        PlayerPrefs.SetInt("level_1_3", 4);
        Context.pvpWeaponID = 3;
        // 99 gold is one short of the 100 PvP fee.
        Gold(99);
        Context.isShowTabCoin = false;
        OL_PanelLobby l = Lobby(0);
        l.Battle();
        Assert.False(l.connecting.gameObject.activeSelf);
        ConfirmBox b = Context.Confirm;
        Assert.Equal(("Not enough coins.\nVisit shop to get some more!", "Go to Shop"), (b.textMessage.text, b.textButton.text));
        // The button opens the shop and asks for the coin tab.
        b.OnClickButton();
        Assert.True(UnityEngine.Object.FindObjectOfType<PanelOnlineController>().panelShop.activeSelf && Context.isShowTabCoin);

        // With 149 gold a created room, which costs 150, fails; quick coop costs 100 and goes
        // through in mode 1.
        Gold(149);
        l.CreateRoom();
        Assert.StartsWith("Not enough coins", Msg());
        l.QuickPlayCoop();
        Assert.Equal((100, Context.COOP_TYPE.QUICK_PLAY, 1), (Context.battleFee, Context.coopType, Context.idOnlineMode));
        Assert.True(Logged("EXT_MULTI_COOP", "CLICK_QUICKPLAY"));
        Assert.Equal((10, 4), (Context.pvpHealth, Context.pvpWeaponLevel));
        Gold(150);
        l.CreateRoom();
        Assert.Equal((150, Context.COOP_TYPE.CREATE_ROOM), (Context.battleFee, Context.coopType));
        Assert.True(Logged("EXT_MULTI_COOP", "CREATE_ROOM"));

        // Challenge charges nothing at 0 gold and sets mode 2 with health 6 and weapon level 2.
        Gold(0);
        l.PlayChallenge();
        Assert.Equal((0, 2, 6, 2), (Context.battleFee, Context.idOnlineMode, Context.pvpHealth, Context.pvpWeaponLevel));

        // Offline, each action shows the no-connection message even with gold, and none shows
        // connecting.
        Application.internetReachability = NetworkReachability.NotReachable;
        Gold(500);
        l.connecting.gameObject.SetActive(false);
        foreach (Action a in new Action[] { l.Battle, l.CreateRoom, l.QuickPlayCoop, l.PlayChallenge })
        {
            a();
            Assert.Equal("No connection!\nCheck your network and try again", Msg());
        }
        Assert.False(l.connecting.gameObject.activeSelf);
    }

    [Fact]
    public void Lobby_SignIn_StoresProfile_BonusOnce_FailedAvatarKeepsSprite_SignOut_RestartRefreshes()
    {
        // With the avatar marked as not fetched, the panel keeps its own sprite after sign-in.
        Context.isGetAvatarFB = false;
        OL_PanelLobby l = Lobby(0);
        Sprite own = l.avatar.sprite;
        Engine.Frame();
        // Sign-in stores the id, picture link and name, and pays a one-time 500-coin bonus with a
        // message.
        l.LoginFB();
        Assert.Equal(("1000", "https://graph.facebook.com/1000/picture?type=square"), (LWDataManager.FBId, LWDataManager.AvatarLink));
        Assert.Equal(("Stand-in User", "Stand-in User", "Stand-in User"), (LWDataManager.PlayerName, l.playerName.text, Context.pvpPlayerName));
        Assert.Equal(500, LWDataManager.GetGolds());
        Assert.Equal("You got 500 coins for first login", Msg());
        Engine.Run(0.5f);
        Assert.Same(own, l.avatar.sprite);
        Assert.False(Context.isGetAvatarFB);

        // Signing out restores the own sprite after it was cleared; signing in again pays nothing
        // and shows no message.
        l.avatar.sprite = null;
        l.LogoutFB();
        Assert.False(FB.IsLoggedIn);
        Assert.Same(own, l.avatar.sprite);
        l.LoginFB();
        Assert.Equal(500, LWDataManager.GetGolds());
        Assert.Null(Msg());

        // Restarted signed in: online the sign-in refresh runs, offline the cached picture shows.
        FB.StandInRestart();
        l = Lobby(0);
        FB.StandInUserName = "Eve";
        Engine.Frame();
        Assert.Equal("Eve", l.playerName.text);
        // A file named after the stored id serves as the cached picture, so the offline restart
        // shows Context.avatarFB within 0.05 s.
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/1000", new byte[1]);
        Application.internetReachability = NetworkReachability.NotReachable;
        FB.StandInRestart();
        l = Lobby(0);
        Engine.Run(0.05f);
        Assert.True(Context.isGetAvatarFB && l.avatar.sprite == Context.avatarFB);
        l.LoginFB();
        Assert.Equal("EVE", l.playerName.text);
    }

    [Fact]
    public void JoinRoom_ValidCode_SwitchesRegion_ShowsOpponent_MapWatchdogGivesUp()
    {
        Context.pvpWeaponID = 0;
        // The player is connected in eu while the room lives in asia, so the join has to switch
        // region.
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "1");
        PhotonNetwork.StandInOpenRoom(CloudRegionCode.asia, "ABCD", Props("Bob", 70));
        OL_PanelJoinRoom j = Join();
        // Opening the panel already publishes the local name and hero life.
        Assert.Equal(("Player", 4), ((string)PhotonNetwork.player.CustomProperties["name"], (int)PhotonNetwork.player.CustomProperties["heroLife"]));
        // This code joins room ABCD in asia; the trailing character does not stop it.
        j.inputField.text = "abcd02x";
        j.Connect();
        Assert.Equal((CloudRegionCode.asia, "ABCD"), (PhotonNetwork.CloudRegion, PhotonNetwork.room.Name));
        OL_PanelPlayerInfo info = j.panelHeroInfo;
        Assert.True(info.gameObject.activeSelf);
        // Texts show the names in capitals and hero 2 as H2, while Context keeps the raw name and
        // ids.
        Assert.Equal(("BOB", "70", "H2", "PLAYER"), (info.textOpponentName.text, info.textOpponentMedal.text, info.textOpponentHero.text, info.textPlayerName.text));
        Assert.Equal(("Bob", 2, 5), (Context.pvpOpponentName, Context.pvpOpponentHeroId, Context.pvpOpponentWeaponId));

        // The map watchdog gives up at 30 s: the room is kept at 29.9 s and left by 30.1 s, with
        // panels closed, an error shown and an event logged.
        Engine.Run(29.9f);
        Assert.NotNull(PhotonNetwork.room);
        Engine.Run(0.2f);
        Assert.Null(PhotonNetwork.room);
        Assert.False(j.gameObject.activeSelf || info.gameObject.activeSelf);
        Assert.Equal("Sorry! Network Error", Msg());
        Assert.True(Logged("ONLINE_MODE", "Disconnect:Cannot load map after join room"));
    }

    [Fact]
    public void JoinRoom_MasterSide_ShowsPlayerWhoJoins()
    {
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "1");
        PhotonNetwork.CreateRoom("WXYZ");
        OL_PanelJoinRoom j = Join();
        // On the creating side the opponent panel fills in when another player joins.
        PhotonNetwork.StandInPlayerJoins(Props("Ann", 40));
        Assert.True(j.panelHeroInfo.gameObject.activeSelf);
        Assert.Equal(("ANN", "Ann"), (j.panelHeroInfo.textOpponentName.text, Context.pvpOpponentName));
    }

    [Fact]
    public void JoinRoom_BadCodes_ConnectAndJoinFailures_NoNetworkNoWatchdog()
    {
        OL_PanelJoinRoom j = Join();
        Text t = j.panelRoomNotFound.GetComponent<Text>();
        // Each try resets the panel, enters a code and connects, then checks the message, the
        // restored join button and the hidden joining panel.
        void Try(string code, string says)
        {
            j.panelRoomNotFound.SetActive(false);
            j.inputField.text = code;
            j.Connect();
            Assert.Equal(says, t.text);
            Assert.True(j.buttonJoin.activeSelf);
            Assert.False(j.panelJoining.activeSelf);
        }
        foreach (string c in new[] { "abcd1", "abcdx1", "abcd11", "abcd-1" })
        {
            Try(c, "Not valid room code");
            Assert.True(j.panelRoomNotFound.activeSelf);
        }
        // These codes are rejected before any connection is made.
        Assert.False(PhotonNetwork.connected);
        // Next come an unreachable server, then a reachable one without such a room, which also
        // shows the cannot-join panel and leaves the region at ru.
        PhotonNetwork.StandInServerReachable = false;
        Try("abcd00", "Cannot connect to server");
        PhotonNetwork.StandInServerReachable = true;
        Try("abcd10", "Cannot join this room");
        Assert.True(j.panelCannotJoinROom.activeSelf);
        Assert.Equal(CloudRegionCode.ru, PhotonNetwork.CloudRegion);
        // After a failed join no watchdog runs: 31 s later the message is unchanged and nothing is
        // logged.
        Engine.Run(31);
        Assert.Equal("Cannot join this room", t.text);
        Assert.Empty(FirebaseAnalytics.StandInEvents);
        PhotonNetwork.StandInOpenRoom(CloudRegionCode.ru, "ABCD", Props("Bob", 0));
        j.inputField.text = "abcd10";
        j.Connect();
        Try("efgh10", "Room not found");

        // Offline, Connect shows the no-connection message and no watchdog event follows.
        Application.internetReachability = NetworkReachability.NotReachable;
        j.Disconnect();
        j.gameObject.SetActive(true);
        j.Connect();
        Assert.Equal("No connection!\nCheck your network and try again", Msg());
        Engine.Run(31);
        Assert.Empty(FirebaseAnalytics.StandInEvents);
    }

    [Fact]
    public void FirstRewards_CardPerNewRank_ClaimPaysOnce_PanelClosesAfterLast()
    {
        // At 350 medals the reward panel opens instead of the free item, and the flags for ranks 0
        // to 3 read false, true, true, false.
        LWDataManager.numberMedal = 350;
        OL_PanelLobby l = Lobby(0);
        Assert.True(l.panelRewardSeason.activeSelf);
        Assert.False(l.panelFreeItem.activeSelf);
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(0, 4).Select(LWDataManager.IsGetFirstReward));
        // Cards appear one at a time, none at 0.45 s, one at 0.55 s and both by 1.05 s, worth 200
        // and 400.
        Engine.Run(0.45f);
        Assert.Empty(Cards());
        Engine.Run(0.1f);
        Assert.Single(Cards());
        Engine.Run(0.5f);
        OL_ObjectFirstReward[] c = Cards();
        Assert.Equal(new[] { 200, 400 }, c.Select(x => x.numberCoin));
        Assert.Equal(("R2", "400"), (c[1].textRank.text, c[1].textCoin.text));

        int coins = 0;
        // Each claim adds its coins and publishes one CoinMessage; the panel stays open until the
        // last card is claimed.
        using (UniRx.MessageBroker.Default.Receive<ShopMessages.CoinMessage>().Subscribe(_ => coins++))
        {
            c[0].Claim();
            Assert.Equal((200, 1), (LWDataManager.GetGolds(), coins));
            Assert.True(l.panelRewardSeason.activeSelf);
            c[1].Claim();
            Assert.Equal((600, 2), (LWDataManager.GetGolds(), coins));
        }
        Assert.False(l.panelRewardSeason.activeSelf);

        // At 599 medals no card appears and the free item shows; at 600 one card worth 600
        // appears.
        LWDataManager.numberMedal = 599;
        Reopen(l);
        Assert.False(l.panelRewardSeason.activeSelf);
        Assert.True(l.panelFreeItem.activeSelf);
        LWDataManager.numberMedal = 600;
        Reopen(l);
        Engine.Run(1.2f);
        Assert.Equal(600, Cards().Single().numberCoin);
    }
}
