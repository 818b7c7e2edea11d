/*
 * Lets a player join a Photon room by typing a code: the first four characters name the room, and
 * the next two digits pick a cloud region. Connect checks the code and connects to that region. If
 * another region is active, it disconnects first and calls itself again. OnConnectedToMaster then
 * asks to join the room. Update gives both the search and the map load thirty seconds before
 * giving up. OnEnable publishes the local hero's stats as custom player properties, and once two
 * players are in the room each side hands the other's properties to the player-info panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class OL_PanelJoinRoom : Photon.PunBehaviour {
    
	public InputField inputField;
	public GameObject panelRoomNotFound;
    public GameObject panelCannotJoinROom;
	public GameObject panelJoining;
	public GameObject buttonJoin;
	public OL_PanelPlayerInfo panelHeroInfo;

	bool isConnect = false;
	/// <summary>
	/// Holds the first four characters of the uppercased code. OnConnectedToMaster reads it later,
	/// inside a Photon callback.
	/// </summary>
	string roomName;
	/// <summary>
	/// Set only when Connect disconnects to switch regions, so that OnDisconnectedFromPhoton knows
	/// to call Connect again.
	/// </summary>
	bool isChangeRegion = false;
	/// <summary>
	/// Set only on the joining client once a two-player room is entered. From then on, Update gives
	/// the map thirty seconds to load.
	/// </summary>
	bool isJoinRoom = false;
	float timeJoin = 0;
	float timeConnect = 0;
	float timeClickJoin = 0f;
	/// <summary>
	/// Set by each Connect call and cleared on every failure path or once a room is joined. While
	/// it stays set, Update gives up after thirty seconds.
	/// </summary>
	bool isClickJoin = false;
	/// <summary>
	/// With the lobby skipped, connecting goes straight to the master server and raises
	/// OnConnectedToMaster. Scene sync makes level loads follow the master client.
	/// </summary>
	void Awake(){
		PhotonNetwork.autoJoinLobby = false;
		PhotonNetwork.automaticallySyncScene = true;
	}

	void Update(){
		// The load timeout takes priority over the search timeout; OnJoinedRoom has already
		// cleared isClickJoin by the time isJoinRoom is set.
		if(isJoinRoom){
			if(Time.time - timeJoin > 30){
				Disconnect ();
				Context.Confirm.AddOkMessage("Sorry! Network Error",null,null,"I see");
				FirebaseAnalystic.LogDisconnect("Cannot load map after join room");
			}
		}else if (isClickJoin) {
			// Example: a click at 10 s with no room joined by 40.1 s leaves any room, shows "Room
			// not found" and brings back the Join button.
			if (Time.time - timeClickJoin > 30) {
				PhotonNetwork.LeaveRoom ();
				isJoinRoom = false;
				isClickJoin = false;
				panelRoomNotFound.SetActive (true);
				panelRoomNotFound.GetComponent<Text> ().text = "Room not found";
				buttonJoin.SetActive (true);
				panelJoining.SetActive (false);
				FirebaseAnalystic.LogDisconnect("Cannot find room to join");
			}
		}
	}

	/// <summary>
	/// Leaves the room but keeps the Photon connection, then hides both panels. Deactivating this
	/// object also runs OnDisable.
	/// </summary>
	public void Disconnect(){
		PhotonNetwork.LeaveRoom ();
		panelHeroInfo.gameObject.SetActive (false);
		gameObject.SetActive (false);
        isJoinRoom = false;
        isClickJoin = false;
	}

	/// <summary>
	/// Builds the same stats as OL_PanelLobby.SetPlayerData, but without the challenge caps or the
	/// avatar link.
	/// </summary>
	void OnEnable(){
		Context.canController = false;
		buttonJoin.SetActive (true);
		panelJoining.SetActive (false);
		Context.battleFee = 0;
		isClickJoin = false;
		int idHero = LWDataManager.currentCharacter;
		int idWeapon = Context.pvpWeaponID;
		// Base life comes from the level stored under the weapon key "-1", plus 4. A level of 2
		// gives 6, or 7 for character 1 or 12.
		int heroLife = LWDataManager.WeaponLevel (idHero, "-1") + 4;
		if (LWDataManager.currentCharacter == 1 || LWDataManager.currentCharacter == 12) {
			heroLife ++;
		}
		int weaponLevel = LWDataManager.WeaponLevel (idHero, idWeapon + string.Empty);
		int idAvatar = LWDataManager.IdAvatar;
		string name = LWDataManager.PlayerName;
		string idFB = LWDataManager.FBId;
        int numberMedal = LWDataManager.numberMedal;
		// int.Parse throws if the configured game version is not an integer string.
		int onlineVersion = int.Parse(Config._gameVersion);

		Context.pvpHeroId = idHero;
		Context.pvpWeaponID = idWeapon;
		Context.pvpWeaponLevel = weaponLevel;
		Context.pvpHealth = heroLife;
		Context.pvpIdAvatar = idAvatar;
		Context.pvpIdFb = idFB;
		Context.pvpName = name;

		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable(){
			{"idHero", idHero},
			{"heroLife", heroLife},
			{"idWeapon", idWeapon},
			{"weaponLevel", weaponLevel},
			{"name", name},
			{"idFB", idFB},
			{"idAvatar", idAvatar},
			{"medal", numberMedal},
			{"online_version", onlineVersion},
			{"map", Context.GetMapAvailableString()},
			{"boost_damage", Context.percentBoostDmg},
			{"boost_critical", Context.percentBoostCritical},
			{"boost_firerate", Context.percentBoostFirerate}
		};

		// The other player reads these properties after the join; the same table is kept on
		// panelHeroInfo as the local side.
		PhotonNetwork.player.SetCustomProperties (properties);
		panelHeroInfo.playerProperties = properties;

	}


	/// <summary>
	/// Also re-entered from OnDisconnectedFromPhoton after a region switch, which restarts both
	/// timers.
	/// </summary>
	public void Connect(){
		timeConnect = Time.time;
		isConnect = true;
		timeClickJoin = Time.time;
		isClickJoin = true;
		if (Context.isNetwork ()) {
			isChangeRegion = false;
			buttonJoin.SetActive (false);
			panelJoining.SetActive (true);
			Context.battleFee = 0;
			string currentRoomName = inputField.text.ToUpper();
			// Example: "abcd03" becomes "ABCD03", giving room "ABCD" and region field "03", which
			// is 3. Characters after the sixth are ignored.
			if (currentRoomName.Length >= 6) {
				roomName = currentRoomName.Substring (0, 4);
			}
			Debug.Log ("Room name: " + roomName);
			if (string.IsNullOrEmpty (currentRoomName) || currentRoomName.Length < 6) {
				panelRoomNotFound.SetActive (true);
				panelRoomNotFound.GetComponent<Text> ().text = "Not valid room code";
				buttonJoin.SetActive (true);
				panelJoining.SetActive (false);
				isConnect = false;
				isClickJoin = false;
			} else {
				string codeRegion = currentRoomName.Substring (4, 2);
				int code = -1;
				if (!int.TryParse (codeRegion, out code)) {
					panelRoomNotFound.SetActive (true);
					panelRoomNotFound.GetComponent<Text> ().text = "Not valid room code";
					buttonJoin.SetActive (true);
					panelJoining.SetActive (false);
					isConnect = false;
					isClickJoin = false;
				} else {
					// A field such as "-1" parses but fails this range check. Only 0 to 10 are
					// cast to CloudRegionCode.
					if (code < 0 || code > 10) {
						panelRoomNotFound.SetActive (true);
						panelRoomNotFound.GetComponent<Text> ().text = "Not valid room code";
						buttonJoin.SetActive (true);
						panelJoining.SetActive (false);
						isConnect = false;
						isClickJoin = false;
					} else {
						if (!PhotonNetwork.connected) {
							Context.Log ("Network not connected. Connect to master server");
							// A true result only means the connection attempt started; the join
							// continues in OnConnectedToMaster.
							if (!PhotonNetwork.ConnectToRegion ((CloudRegionCode)code, Config._onlineGameVersion + string.Empty)) {
								panelRoomNotFound.SetActive (true);
								panelRoomNotFound.GetComponent<Text> ().text = "Cannot connect to server";
								buttonJoin.SetActive (true);
								panelJoining.SetActive (false);
								isConnect = false;
								isClickJoin = false;
							}
						} else {
							// Already on the requested region, so the join goes ahead at once.
							// Otherwise the disconnect leads back into Connect, which then takes
							// the not-connected branch.
							if ((int)PhotonNetwork.CloudRegion == code) {
								OnConnectedToMaster ();
							} else {
								isChangeRegion = true;
								PhotonNetwork.Disconnect ();
							}
						}
					}
				}

			}
		} else {
			Context.Confirm.AddOkMessage("No connection!\nCheck your network and try again",null,null,"OK");
			isConnect = false;
			isClickJoin = false;
		}
	}

	public override void OnConnectedToMaster(){
        Debug.Log("Connect to server");
		// Covers a master-server connection that arrives before any valid code has set roomName.
		if (string.IsNullOrEmpty(roomName)) { 
			panelRoomNotFound.SetActive (true);
			panelRoomNotFound.GetComponent<Text> ().text = "Room not found";
			buttonJoin.SetActive (true);
			panelJoining.SetActive (false);
			isConnect = false;
			isClickJoin = false;
			return;
		}


		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList ();
		
		// A false result means the request could not be sent. A refusal from the server arrives
		// later through OnPhotonJoinRoomFailed.
		if (!PhotonNetwork.JoinRoom (roomName)) {
			panelRoomNotFound.SetActive (true);
			panelRoomNotFound.GetComponent<Text> ().text = "Room not found";
			buttonJoin.SetActive (true);
			panelJoining.SetActive (false);
			isConnect = false;
			isClickJoin = false;
		} 
	}

	public override void OnJoinedRoom(){
		Context.Log ("Joined Room Successfully");
		Context.Log ("Number player in room: " + PhotonNetwork.room.PlayerCount);
		Context.Log ("Master Client : " + PhotonNetwork.player.IsMasterClient);

		// Only the non-master joiner starts the load timeout here. The master sees its opponent
		// through OnPhotonPlayerConnected.
		if(PhotonNetwork.room.PlayerCount == 2 && !PhotonNetwork.isMasterClient){
			isJoinRoom = true;
			timeJoin = Time.time;
			isClickJoin = false;

			var properties = PhotonNetwork.masterClient.CustomProperties;

			panelHeroInfo.opponentProperties = properties;
			panelHeroInfo.gameObject.SetActive (true);
			panelHeroInfo.SetupInfo ();
		}
	}

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Context.Log("A new Player connected");
        if (PhotonNetwork.room.PlayerCount == 2 && PhotonNetwork.isMasterClient)
        {
            var properties = newPlayer.CustomProperties;
            panelHeroInfo.opponentProperties = properties;
            panelHeroInfo.gameObject.SetActive(true);
            panelHeroInfo.SetupInfo();
        }
    }

	public override void OnDisconnectedFromPhoton (){
        base.OnDisconnectedFromPhoton();
		if (isChangeRegion) {
			Connect ();
		}
	}

	public override void OnPhotonJoinRoomFailed (object[] codeAndMsg){
		Debug.Log ("Join room failed: ");
		panelCannotJoinROom.SetActive (true);
		panelRoomNotFound.GetComponent<Text> ().text = "Cannot join this room";
		buttonJoin.SetActive (true);
		panelJoining.SetActive (false);
		isConnect = false;
		isClickJoin = false;
	}

    /// <summary>
    /// Clearing both timers stops a stale timeout from firing when the panel is shown again.
    /// </summary>
    void OnDisable()
    {
        isJoinRoom = false;
        isClickJoin = false;
    }

}
