/*
 * Runs the online lobby. It shows the buttons and panels for the current mode (0 versus, 1 co-op,
 * 2 challenge) and checks coins and network before each play action. It then gathers the player's
 * hero stats into Context and onto the connecting panel. It also handles social login: it stores
 * the user id, downloads the square profile picture into Context.avatarFB, fetches the display
 * name and grants a one-time coin bonus. On enable, it first grants any unclaimed rank rewards;
 * failing that, it shows the free-item panel once, or else a comment prompt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using Facebook.Unity;
using System.IO;

public class OL_PanelLobby : MonoBehaviour {
	
	public Text textBattle; 
	public Text textCoin;
	public OL_Connecting connecting;
	public GameObject profileObj;
	public OL_PanelProfile panelProfile;
	public OL_PanelMedalController panelMedalController;
	public GameObject panelSeason;
	public GameObject panelChallenge;
	public GameObject panelButtonPvp;
	public GameObject panelButtonCoop;
	public GameObject panelButtonChallenge;
	public OL_PanelJoinRoom panelEnterRoom;

	public Image avatar;
	public Image avatarInfo;
	public Text playerName;
	public Text playerNameInfo;
	public GameObject panelCommnent;

    public GameObject panelFreeItem;
    public GameObject panelRewardSeason;

	private FBManager fbManager;
    private string filePath;

	void Awake(){
		fbManager = MoreMountains.Tools.Singleton<FBManager>.Instance;
		// Login, logout and init events call back into this panel, so the avatar and name refresh
		// whenever the login state changes.
		fbManager.LoginResultSuccessAction += OnFBLogin;
		if(!fbManager.IsLogin){
			// Without a login, the stored avatar link is cleared, so SetPlayerData passes an empty
			// url.
			LWDataManager.AvatarLink = string.Empty;
		}

		if(!fbManager.IsInit){
			fbManager.FirstInit ();
		}

		fbManager.OnFBLogout += UpdatePlayerInfo;
		// Folder where GetAvatarFB looks, while offline, for an avatar file named after the stored
		// FBId.
		filePath = Application.persistentDataPath + "/";
		fbManager.OnFBInitSuccess += GetAvatarFB;

		// Both child panels share the main menu's player-info panel, which shows the opponent once
		// a room fills.
		var mainMenu = FindObjectOfType<MainMenuScene>();
		connecting.panelHeroInfo = mainMenu.panelPlayerInfo;
		panelEnterRoom.panelHeroInfo = mainMenu.panelPlayerInfo;
	}

	void Start(){
	}
		
	void OnEnable(){
		UpdatePlayerInfo ();

		// Each mode shows exactly one button row. The medal and season panels appear only in
		// versus mode.
		panelButtonCoop.SetActive (Context.idOnlineMode == 1);
		panelButtonPvp.SetActive (Context.idOnlineMode == 0);
		panelButtonChallenge.SetActive(Context.idOnlineMode == 2);

		panelMedalController.gameObject.SetActive (Context.idOnlineMode == 0);
		panelSeason.gameObject.SetActive (Context.idOnlineMode == 0);
		panelChallenge.SetActive (Context.idOnlineMode == 2);

		// Stops a negative stored count from reaching the medal display and the rank lookup.
		if (LWDataManager.numberMedal < 0) {
			LWDataManager.numberMedal = 0;
		}

		panelMedalController.SetNumberMedal (LWDataManager.numberMedal);

		// The rank-reward popup takes precedence, so at most one of these panels opens on each
		// enable.
		if(!CheckFirstReward()){
            if (!LWDataManager.isShowFreeItem)
            {
                panelFreeItem.SetActive(true);
                LWDataManager.isShowFreeItem = true;
            }
            else if (Context.canShowComment && LWDataManager.CanShowComment)
            {
                panelCommnent.SetActive(true);
                LWDataManager.CanShowComment = false;
            }
        }
	}

	void Update(){
		// Turns the coin text red when gold falls below quickPlayFee, the same threshold Battle
		// checks.
		textCoin.color = LWDataManager.GetGolds () >= Context.quickPlayFee ? Color.white : Color.red;
	}

	public void Battle(){
		// The mode is set before the checks, so it stays 0 even when the fee or network check
		// fails.
		Context.idOnlineMode = 0;
		if (LWDataManager.GetGolds () >= Context.quickPlayFee) {
			if (Context.isNetwork ()) {
				Context.battleFee = Context.quickPlayFee;
				SetPlayerData ();
				connecting.gameObject.SetActive (true);
				FirebaseAnalystic.LogClickPlayPvp();
			} else {
				Context.Confirm.AddOkMessage ("No connection!\nCheck your network and try again", null, null, "OK");
			}
		} else {
			Context.Confirm.AddMessageYesWithClose ("Not enough coins.\nVisit shop to get some more!", delegate {
				OpenShop ();
			}, null, "Go to Shop");
		}
	}

	public void CreateRoom(){
		Context.idOnlineMode = 1;
		// coopType is what tells a created room apart from QuickPlayCoop. Both use mode 1, but
		// this one charges createRoomFee.
		Context.coopType = Context.COOP_TYPE.CREATE_ROOM;
		if (LWDataManager.GetGolds () >= Context.createRoomFee) {
			if (Context.isNetwork ()) {
				Context.battleFee = Context.createRoomFee;
				SetPlayerData ();
				connecting.gameObject.SetActive (true);
				FirebaseAnalystic.LogClickPlayCoop (true);
			} else {
				Context.Confirm.AddOkMessage ("No connection!\nCheck your network and try again", null, null, "OK");
			}
		} else {
			Context.Confirm.AddMessageYesWithClose ("Not enough coins.\nVisit shop to get some more!", delegate {
				OpenShop ();
			}, null, "Go to Shop");
		}
	}

	public void QuickPlayCoop(){
		Context.idOnlineMode = 1;
		Context.coopType = Context.COOP_TYPE.QUICK_PLAY;
		if (LWDataManager.GetGolds () >= Context.quickPlayFee) {
			if (Context.isNetwork ()) {
				Context.battleFee = Context.quickPlayFee;
				SetPlayerData ();
				connecting.gameObject.SetActive (true);
				FirebaseAnalystic.LogClickPlayCoop (false);
			} else {
				Context.Confirm.AddOkMessage ("No connection!\nCheck your network and try again", null, null, "OK");
			}
		} else {
			Context.Confirm.AddMessageYesWithClose ("Not enough coins.\nVisit shop to get some more!", delegate {
				OpenShop ();
			}, null, "Go to Shop");
		}
	}
		
	/// <summary>
	/// Challenge mode has no coin check and no fee.
	/// </summary>
	public void PlayChallenge(){
		Context.idOnlineMode = 2;
		if (Context.isNetwork ()) {
			Context.battleFee = 0;
			SetPlayerData ();
			connecting.gameObject.SetActive (true);
			FirebaseAnalystic.LogClickPlayCoop (false);
		} else {
			Context.Confirm.AddOkMessage ("No connection!\nCheck your network and try again", null, null, "OK");
		}
	}
		
	/// <summary>
	/// Computes hero life and weapon level, stores them in Context, and sends them with the avatar
	/// link, medals, version, maps and boosts to the connecting panel.
	/// </summary>
	public void SetPlayerData(){

        
        int idHero = LWDataManager.currentCharacter;

		int idWeapon = Context.pvpWeaponID;

		int heroLife = LWDataManager.WeaponLevel (idHero, "-1") + 4;
		if (LWDataManager.currentCharacter == 1 || LWDataManager.currentCharacter == 12) {
			heroLife ++;
		}
		int weaponLevel = LWDataManager.WeaponLevel (idHero, idWeapon + string.Empty);

		int idAvatar = LWDataManager.IdAvatar;

		string name = LWDataManager.PlayerName;

		string idFB = LWDataManager.FBId;

		string url = LWDataManager.AvatarLink;

		int numberMedal = LWDataManager.numberMedal;

		int onlineVersion = int.Parse(Config._gameVersion);

        if (Context.idOnlineMode == 2)
        {
            // Example: life 7 and weapon level 4 become 6 and 2 in challenge. The Context values
            // below keep the capped numbers, so local and published stats match.
            heroLife = heroLife > 6 ? 6 : heroLife;
            weaponLevel = weaponLevel > 2 ? 2 : weaponLevel;
        }

		Context.pvpHeroId = idHero;
		Context.pvpWeaponID = idWeapon;
		Context.pvpWeaponLevel = weaponLevel;
		Context.pvpHealth = heroLife;
		Context.pvpIdAvatar = idAvatar;
		Context.pvpIdFb = idFB;
		Context.pvpName = name;
		Context.pvpPlayerAvatar = avatar.sprite;

        connecting.SetPlayerProperties (idHero, heroLife, idWeapon, weaponLevel, name, idFB, idAvatar, url, numberMedal, onlineVersion, Context.GetMapAvailableString(), Context.percentBoostDmg, Context.percentBoostFirerate, Context.percentBoostCritical);


	}

	public void OpenPlayerInfo(){
		profileObj.SetActive (true);
	}
	
	public void UpdatePlayerInfo(){
		// IdAvatar must be a valid index into avatarSprite. When the player is logged in,
		// OnFBLogin then starts a download that replaces this sprite.
		avatar.sprite = panelProfile.avatarSprite [LWDataManager.IdAvatar];
		avatarInfo.sprite = avatar.sprite;
		if (fbManager.IsLogin) {
			OnFBLogin ();
		}
		playerName.text = LWDataManager.PlayerName.ToUpper ();
		playerNameInfo.text = LWDataManager.PlayerName.ToUpper ();

		Context.pvpPlayerAvatar = avatar.sprite;
		Context.pvpPlayerName = LWDataManager.PlayerName;
	}

    /// <summary>
    /// Rewards are marked as claimed here, before the panel shows them. The loop runs up to
    /// rankCurrent inclusive, so reaching rank 2 from nothing grants ranks 0, 1 and 2. Ranks whose
    /// firstReward is 0 are neither granted nor marked.
    /// </summary>
    public bool CheckFirstReward()
    {
        int medal = LWDataManager.numberMedal;
        int rankCurrent = 0;
        for (int i = 0; i < Context.medalRank.Length; i++)
        {
            // Thresholds assumed ascending: with medalRank {0, 100, 300}, 100 medals gives rank 1
            // and 101 gives rank 1 too, while 0 medals stays at rank 0.
            if (medal >= Context.medalRank[i])
            {
                rankCurrent = i;
            }
        }

        List<int> listReward = new List<int>();
        for (int i = 0; i <= rankCurrent; i++)
        {
            if (!LWDataManager.IsGetFirstReward(i) && Context.firstReward[i] > 0)
            {
                LWDataManager.SetFirstReward(i);
                listReward.Add(i);
            }
        }

        if (listReward.Count > 0)
        {
            panelRewardSeason.SetActive(true);
            panelRewardSeason.GetComponent<OL_FirstRewardController>().SetData(listReward);
        }
        // True means the reward panel opened, so OnEnable skips its other popups.
        return listReward.Count > 0;
    }

	public void LoginFB(){
		fbManager.FirstLogin ();
	}

	public void LogoutFB(){
		fbManager.Logout ();
		UpdatePlayerInfo ();
	}

	public void GetAvatarFB(){
		if (Context.isNetwork ()) {
			if (fbManager.IsLogin) {
				OnFBLogin ();
			}
		} else if (!string.IsNullOrEmpty (LWDataManager.FBId) && File.Exists (filePath + LWDataManager.FBId)) {
			StartCoroutine (GetAvatarFbFromLink ("file://" + filePath + LWDataManager.FBId));
			// The download finishes later, so this sets the sprite from an earlier successful load
			// straight away.
			if (Context.isGetAvatarFB && fbManager.IsLogin) {
				avatar.sprite = Context.avatarFB;
			}
		}
	}

	private void OnFBLogin(){
		// Reads the current token's user id. Every caller shown reaches here only after a
		// successful login or an IsLogin check.
		LWDataManager.FBId = AccessToken.CurrentAccessToken.UserId;
		Context.pvpIdFb = LWDataManager.FBId;
		Context.pvpLinkAvatar = "https://graph.facebook.com/" + LWDataManager.FBId + "/picture?type=square";
		LWDataManager.AvatarLink = Context.pvpLinkAvatar;

		StartCoroutine (GetAvatarFbFromLink ("https://graph.facebook.com/" + LWDataManager.FBId + "/picture?type=square"));

		FB.API("/me?fields=id,name",HttpMethod.GET,OnGetInfo);

		// The first-login flag makes the 500-coin bonus a one-time grant. The published
		// CoinMessage lets MessageBroker subscribers refresh their coin displays.
		if(LWDataManager.isFirstLogin()){
			LWDataManager.SetFirstLogin ();
			LWDataManager.AddGolds (500, null);
			MessageBroker.Default.Publish (new ShopMessages.CoinMessage ());
			Context.Confirm.AddOkMessage ("You got 500 coins for first login", null, null, "OK");
		}
	}

	private void OnGetInfo(IResult result){
		// The name from the social profile overwrites the locally chosen player name; a failed
		// request leaves it.
		if (!string.IsNullOrEmpty (result.Error)) {
			return;
		}
		var dict = SimpleJSON.JSON.Parse (result.RawResult);
		string id = (string)dict ["id"];
		string name = (string)dict ["name"];
		LWDataManager.PlayerName = name;
		Context.pvpPlayerName = name;
		playerName.text = name;
		playerNameInfo.text = name;
	}

	/// <summary>
	/// Waits for the download to finish. On error the avatar stays as it was. On success the full
	/// texture becomes a centred sprite, which is shown only if the user is still logged in when
	/// the download ends.
	/// </summary>
	IEnumerator GetAvatarFbFromLink(string url){
		WWW www = new WWW (url);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Context.isGetAvatarFB = true;
			Texture2D texture = www.texture;
			Context.avatarFB = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));

			if(fbManager.IsLogin){
				avatar.sprite = Context.avatarFB;
				avatarInfo.sprite = Context.avatarFB;
			}
		}
		www.Dispose ();
	}

	public void OnClickJoinRoom(){
		panelEnterRoom.gameObject.SetActive (true);
	}

	public void OpenShop(){
        Context.isShowTabCoin = true;
        var panel = FindObjectOfType<PanelOnlineController>();
        panel.ShowInApp();
	}
}
