/*
 * In-match HUD that holds the score, boss life, end game, dead and popup panels. Each frame it
 * updates the crowns and a throttled ping readout. In modes 0 and 2 the side with the higher score
 * gets the crown, and a tie shows none. The ping is polled from Photon once every timeOutPing
 * seconds and mapped to one of three network sprites. Quitting goes through a confirmation popup
 * whose confirm callback shows an interstitial and hands the quit to the game controller.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class OL_GUIManager : Singleton<OL_GUIManager>
{
    public OL_PanelScore panelPlayerScore;
    public OL_PanelScore panelOpponentScore;
    public BossLifePanel panelBossLife;
    public BossLifePanel panelBossLife2;
    public OL_PanelEndGame panelEndGame;

    public GameObject panelDead;
    public OL_Popup popup;

    public GameObject panelPing;
    public Text textPING;
    public Image imageNetwork;
    public Sprite[] networkSprites;
    public float timeOutPing = 5f;

    public GameObject playerCrown;
    public GameObject opponentCrown;

    int numberBadNetwork;
    float timeOut;

    public GameObject objPlayerCrown;
    public GameObject objOpponentCrown;

    int result;

    void Start()
    {
        panelPing.SetActive(Context.isShowNetwork);
    }

    public void OnClickQuit()
    {
        // QuitGame runs only if the player confirms the popup.
        Singleton<OL_GUIManager>.Instance.popup.Setup("You will <color=red>lose</color> THIS BATTLE\nAre you sure?", true, true, QuitGame);
    }

    void Update()
    {
        if (Context.idOnlineMode == 0 || Context.idOnlineMode == 2)
        {
            // A positive result means the player leads and a negative one means the opponent
            // leads; zero hides both crowns.
            result = panelPlayerScore.getScore() - panelOpponentScore.getScore();
            playerCrown.SetActive(result > 0);
            opponentCrown.SetActive(result < 0);
            if (objPlayerCrown != null)
            {
                objPlayerCrown.SetActive(result > 0);
            }

            if (objOpponentCrown != null)
            {
                objOpponentCrown.SetActive(result < 0);
            }
        }

        // timeOut starts at 0, so the first frame polls at once; after that it counts down with
        // scaled time.
        if (timeOut > 0)
        {
            timeOut -= Time.deltaTime;
        }
        else
        {
            int ping = PhotonNetwork.GetPing();
            if (textPING != null)
            {
                textPING.text = ping + " ms";
            }

            // At least three sprites are needed, since index 2 is used. Example: 45 ms gives
            // sprite 0 and clears numberBadNetwork, 120 ms gives sprite 1, and 200 ms gives sprite
            // 2 and adds one to numberBadNetwork.
            if (imageNetwork != null && networkSprites.Length >= 3)
            {
                if (ping >= 150)
                {
                    numberBadNetwork++;                                       
                    imageNetwork.sprite = networkSprites[2];
                }
                else if (ping >= 80)
                {
                    imageNetwork.sprite = networkSprites[1];
                }
                else if (ping < 80)
                {
                    imageNetwork.sprite = networkSprites[0];
                    numberBadNetwork = 0;                 
                }
            }

            timeOut = timeOutPing;
        }
    }

    void QuitGame()
    {
        Context.REASON_ADMOB = "ONL_QUIT";
        AdmobAds.Instance.ShowInterstitial();
        Context.indexMatch = 0;
        FirebaseAnalystic.LogAdmobOnline();
        // The controller is looked up at quit time, so an active one must be in the scene.
        OL_GameController gameController = FindObjectOfType<OL_GameController>();
        gameController.QuitGame();
    }
}
