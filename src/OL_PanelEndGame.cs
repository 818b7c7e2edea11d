/*
 * End-of-match results screen for online modes. Setup is given both sides' outcomes and first
 * updates saved stats by mode: mode 0 the Pvp counters, 1 the Coop counters and 2 the challenge
 * record. It then starts a coroutine that fills names, avatars and Spine characters, shows the
 * match time, picks the coop cube tier and plays the result animation. StartCountScore then lets
 * Update count both scores up in unscaled time. When both scores reach their totals,
 * FinishScoreCounting shows the close button and rewards and pays out gold or cubes. Results are 1
 * for a win, 0 for a draw and -1 for a loss.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class OL_PanelEndGame : MonoBehaviour
{
    public Animator animator;
    public SkeletonGraphic playerSkeletonGraphic;
    public SkeletonGraphic opponentSkeletonGraphic;
    public SkeletonDataAsset[] dataAssets;
    public Text textPlayerScore;
    public Text textOpponentScore;
    public Image playerAvatar;
    public Image opponentAvatar;
    public Text playerName;
    public Text opponentName;
    public GameObject buttonClose;

    public int playerScore;
    public int opponentScore;

    float shownPlayerScore;
    float shownOpponentScore;
    /// <summary>
    /// Count-up rate in points per second. Setup replaces it with the larger of 100 and a quarter
    /// of the higher score.
    /// </summary>
    float speedAddScore = 100f;
    int pResult;
    int oResult;
    bool isPlayerDead;
    bool isOpponentDead;
    bool isOpponentDisconnect;

    public Text textTime;

    public GameObject playerPvpReward;
    public GameObject playerCoopReward;
    public GameObject opponentPvpReward;
    public GameObject opponentCoopReward;
    public GameObject playerMedalReward;
    public GameObject opponentMedalReward;

    public Text textRewardPlayer;
    public Text textRewardOpponent;
    public Text textPlayerMedal;
    public Text textOpponentMedal;

    public Image[] imageCoopCubes;
    public Sprite[] spriteCubes;

    public GameObject textPlayerDead;
    public GameObject textOpponentDead;

    public Image imageIcon;
    public Sprite[] spriteModes;

    public AudioClip soundWin;
    public AudioClip soundLose;
    bool isStartCountScore;

    public GameObject buttonFreeCoin;

    /// <summary>
    /// Coop cube tier, 0 to 2, set from the match time in Setup. It keeps its current value when
    /// the time is 60 seconds or less.
    /// </summary>
    int indexCube;

    void Start()
    {
        // spriteModes is indexed by the mode id, so it needs a sprite for each mode used.
        imageIcon.sprite = spriteModes[Context.idOnlineMode];
    }

    void Update()
    {
        // Counting uses unscaledDeltaTime because IESetupResult sets timeScale to 0 after filling
        // the screen.
        if (isStartCountScore)
        {
            if (shownPlayerScore < playerScore)
            {
                shownPlayerScore += speedAddScore * Time.unscaledDeltaTime;
            }
            else
            {
                // Overshoot is snapped back to the exact total, which is what lets the equality
                // check below end the count.
                shownPlayerScore = playerScore;
            }

            textPlayerScore.text = scoreToText((int)shownPlayerScore);

            if (shownOpponentScore < opponentScore)
            {
                shownOpponentScore += speedAddScore * Time.unscaledDeltaTime;
            }
            else
            {
                shownOpponentScore = opponentScore;
            }
            textOpponentScore.text = scoreToText((int)shownOpponentScore);

            // Both counters must have landed on their totals. FinishScoreCounting clears
            // isStartCountScore, so it runs once.
            if (shownPlayerScore == playerScore && shownOpponentScore == opponentScore)
            {
                FinishScoreCounting();
            }
        }
    }

    private void FinishScoreCounting()
    {
        isStartCountScore = false;
        buttonClose.SetActive(true);
        playerMedalReward.SetActive(Context.idOnlineMode == 0);
        opponentMedalReward.SetActive(Context.idOnlineMode == 0);
        // The free coin button appears only after a draw, and only when a rewarded ad is ready.
        buttonFreeCoin.SetActive(pResult == 0 && AdmobAds.Instance.IsRewardReady());
        if (pResult != -1)
        {
            playerPvpReward.SetActive(Context.idOnlineMode == 0);
            playerCoopReward.SetActive(Context.idOnlineMode == 1);
            // A win pays PvpRewardWin and a draw pays PvpRewardDraw. The medal text shows
            // numberMedalWin on a win and 0 on a draw.
            int reward = pResult == 1 ? Context.PvpRewardWin : Context.PvpRewardDraw;
            int medal = pResult == 1 ? Context.numberMedalWin : 0;

            textRewardPlayer.text = "+ " + reward;
            textPlayerMedal.color = pResult == 1 ? Color.green : Color.white;
            textPlayerMedal.text = "+ " + medal;

            // Gold is paid only in mode 0. In mode 1 a win adds 3 cubes of type indexCube + 2,
            // which maps tiers 0 to 2 onto the cube ids 2 to 4 that OL_PanelEndSeason uses for
            // normal, rare and epic.
            if (Context.idOnlineMode == 0)
            {
                LWDataManager.AddGolds(reward);
                UniRx.MessageBroker.Default.Publish(new ShopMessages.CoinMessage());
            }
            else if (Context.idOnlineMode == 1 && pResult == 1)
            {
                LWDataManager.AddNumberCube(indexCube + 2, 3);
            }
        }
        else
        {
            Debug.Log("Show Lose");
            textPlayerMedal.color = Color.red;
            textPlayerMedal.text = "- " + Context.numberMedalLose;
        }

        // The opponent side is display only; no gold or stats are changed for it here.
        if (oResult != -1)
        {
            opponentPvpReward.SetActive(Context.idOnlineMode == 0);
            opponentCoopReward.SetActive(Context.idOnlineMode == 1);


            if (Context.idOnlineMode == 0)
            {
                int medal = oResult == 1 ? Context.numberMedalLose : 0;
                textOpponentMedal.color = oResult == 1 ? Color.green : Color.white;
                textOpponentMedal.text = "+ " + medal;
            }


            // A disconnected opponent has the coop reward hidden even when not losing.
            if (isOpponentDisconnect)
            {
                opponentCoopReward.SetActive(false);
            }

            textRewardOpponent.text = "+ " + (oResult == 1 ? Context.PvpRewardWin : Context.PvpRewardDraw);
        }
        else if (Context.idOnlineMode == 0)
        {
            textOpponentMedal.color = Color.red;
            textOpponentMedal.text = "- " + Context.numberMedalWin;
        }
    }

    /// <summary>
    /// Left-pads to four digits: 7 gives "0007", 123 gives "0123", and 12345 stays "12345".
    /// </summary>
    public string scoreToText(int sc)
    {
        string text = string.Empty;
        text += sc < 1000 ? "0" : string.Empty;
        text += sc < 100 ? "0" : string.Empty;
        text += sc < 10 ? "0" : string.Empty;
        text += sc;
        return text;
    }

    public void Setup(int playerResult, bool isPlayerDead, bool isPlayerDisconnect, int playerScore, int opponentResult, bool isOpponentDead, bool isOpponentDisconnect, int opponentScore, float time)
    {
        switch (Context.idOnlineMode)
        {
            // PvpLose is lowered first and raised back only on a loss. numberMedal gets
            // numberMedalLose added up front and taken back only on a loss. Net effect: a win
            // lowers PvpLose by 1, raises PvpWin by 1 and adds numberMedalLose plus
            // numberMedalWin. A draw lowers PvpLose by 1 and adds numberMedalLose. A loss leaves
            // both unchanged before the clamp at zero.
            case 0:
                {
                    LWDataManager.PvpLose--;
                    LWDataManager.numberMedal += Context.numberMedalLose;

                    if (playerResult == 1)
                    {
                        LWDataManager.PvpWin++;
                        LWDataManager.numberMedal += Context.numberMedalWin;
                        // highestMedal is compared and raised only on a win.
                        if (LWDataManager.numberMedal > LWDataManager.highestMedal)
                        {
                            LWDataManager.highestMedal = LWDataManager.numberMedal;
                        }
                    }
                    else if (playerResult == -1)
                    {
                        LWDataManager.PvpLose++;
                        LWDataManager.numberMedal -= Context.numberMedalLose;
                        if (LWDataManager.numberMedal < 0)
                        {
                            LWDataManager.numberMedal = 0;
                        }
                    }
                }
                break;
            case 1:
                {
                    // Coop follows the same pattern: CoopLose goes down by one and back up only on
                    // a loss. Wins and losses are logged with the match time in whole seconds.
                    LWDataManager.CoopLose--;
                    if (playerResult == 1)
                    {
                        LWDataManager.CoopWin++;
                        FirebaseAnalystic.LogCoopWin((int)time);
                    }
                    else if (playerResult == -1)
                    {
                        LWDataManager.CoopLose++;
                        FirebaseAnalystic.LogCoopLose((int)time);
                    }
                }
                break;
            case 2:
                {
                    // The challenge record uses the same lower-then-restore step on numberLose and
                    // is saved at once, so GoToMenu and OL_PanelChallengeResult read the updated
                    // counts.
                    ChallengeData challengeData = OL_ChallengeDataController.GetChallengeData(Context.idChallenge);
                    challengeData.numberLose--;

                    if (playerResult == 1)
                    {
                        challengeData.numberWin++;
                    }
                    else if (playerResult == -1)
                    {
                        challengeData.numberLose++;
                    }
                    OL_ChallengeDataController.SaveData(challengeData);
                }
                break;
        }

        this.isPlayerDead = isPlayerDead;
        this.isOpponentDead = isOpponentDead;
        int maxScore = playerScore > opponentScore ? playerScore : opponentScore;
        // Example: scores of 2000 and 800 give a rate of 500 per second, about 4 seconds of
        // counting. Any top score of 400 or less uses 100.
        speedAddScore = maxScore / 4f > 100f ? maxScore / 4f : 100f;

        // The coroutine receives everything it needs as arguments, so it does not depend on the
        // fields assigned below.
        StartCoroutine(IESetupResult(playerResult, isPlayerDead, playerScore, opponentResult, isOpponentDead, opponentScore, time));


        // Example: 125.4 seconds shows "02:05"; a negative time shows "00:00".
        if (time < 0) time = 0;
        int min = Mathf.FloorToInt(time / 60);
        int sec = (int)(time % 60);
        textTime.text = (min < 10 ? "0" : string.Empty) + min + ":" + (sec < 10 ? "0" : string.Empty) + sec;

        // The tier comes from the share of 150 seconds: over 105 seconds gives tier 2 and over 60
        // gives tier 1. Example: 90 seconds is 0.6, tier 1.
        float percent = time / 150;
        if (percent > 0.7f)
        {
            indexCube = 2;
        }
        else if (percent > 0.4f)
        {
            indexCube = 1;
        }

        // spriteCubes needs at least three entries, one per tier.
        for (int i = 0; i < imageCoopCubes.Length; i++)
        {
            imageCoopCubes[i].sprite = spriteCubes[indexCube];
        }

        pResult = playerResult;
        oResult = opponentResult;

        this.isOpponentDisconnect = isOpponentDisconnect;
        // Only a win or a loss plays a sound; a draw plays just its animation.
        switch (playerResult)
        {
            case -1:                
                animator.Play("Lose", 0);
                PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundLose, 1f);
                break;
            case 0:
                animator.Play("Draw", 0);
                break;
            case 1:
                animator.Play("Win", 0);
                PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundWin, 1f);
                break;
        }

        // Only a win sets canShowComment; other results leave it as it was.
        if (playerResult == 1)
        {
            Context.canShowComment = true;
        }
    }

    IEnumerator IESetupResult(int playerResult, bool isPlayerDead, int playerScore, int opponentResult, bool isOpponentDead, int opponentScore, float time)
    {
        // The game runs at normal speed while the screen fills over two frames, then timeScale 0
        // freezes it. The panel's own count-up keeps running on unscaled time.
        Time.timeScale = 1f;
        yield return new WaitForEndOfFrame();
        // Names, avatars, hero ids and weapon ids come from Context rather than from Setup's
        // arguments.
        SetInfoPlayer(Context.pvpPlayerName, Context.pvpPlayerAvatar, Context.pvpHeroId, Context.pvpWeaponID, playerResult, playerScore, isPlayerDead);
        SetInfoOpponent(Context.pvpOpponentName, Context.pvpOpponentAvatar, Context.pvpOpponentHeroId, Context.pvpOpponentWeaponId, opponentResult, opponentScore, isOpponentDead);
        yield return new WaitForEndOfFrame();
        Time.timeScale = 0f;
    }

    private void SetInfoPlayer(string name, Sprite avatar, int idHero, int idWeapon, int result, int score, bool isDead)
    {
        Debug.Log("Player dead: "+isDead);
        playerName.text = name.ToUpper();
        playerAvatar.sprite = avatar;
        this.playerScore = score;
        // idHero indexes dataAssets, and the skin name is "gun" plus the weapon id, so that skin
        // must exist in the chosen asset.
        playerSkeletonGraphic.skeletonDataAsset = dataAssets[idHero];

        playerSkeletonGraphic.initialSkinName = "gun" + idWeapon;
        // After the new asset and skin are set, a looping animation goes on track 1 and
        // Initialize(true) rebuilds the graphic. The extra Update applies the animation, and
        // toggling enabled off and on runs the component's disable and enable handling again.
        playerSkeletonGraphic.Clear();
        if (isDead)
        {
            playerSkeletonGraphic.startingAnimation = "die2";
            playerSkeletonGraphic.AnimationState.SetAnimation(1, "die2", true);
        }
        else
        {
            playerSkeletonGraphic.startingAnimation = "idle";
            playerSkeletonGraphic.AnimationState.SetAnimation(1, "idle", true);
        }
        playerSkeletonGraphic.Initialize(true);
        playerSkeletonGraphic.Update();
        playerSkeletonGraphic.enabled = false;
        playerSkeletonGraphic.enabled = true;
    }

    /// <summary>
    /// Mirrors SetInfoPlayer using the opponent's widgets and score field.
    /// </summary>
    private void SetInfoOpponent(string name, Sprite avatar, int idHero, int idWeapon, int result, int score, bool isDead)
    {
        Debug.Log("Opponenent dead: " + isDead);
        opponentAvatar.sprite = avatar;
        opponentName.text = name.ToUpper();
        this.opponentScore = score;
        opponentSkeletonGraphic.skeletonDataAsset = dataAssets[idHero];

        opponentSkeletonGraphic.initialSkinName = "gun" + idWeapon;
        opponentSkeletonGraphic.Clear();
        if (isDead)
        {
            opponentSkeletonGraphic.startingAnimation = "die2";
            opponentSkeletonGraphic.AnimationState.SetAnimation(1, "die2", true);
        }
        else
        {
            opponentSkeletonGraphic.startingAnimation = "idle";
            opponentSkeletonGraphic.AnimationState.SetAnimation(1, "idle", true);
        }
        opponentSkeletonGraphic.Initialize(true);
        opponentSkeletonGraphic.Update();
        opponentSkeletonGraphic.enabled = false;
        opponentSkeletonGraphic.enabled = true;
    }

    /// <summary>
    /// Starts the count-up in Update and shows the dead labels stored by Setup. Nothing counts
    /// until this is called.
    /// </summary>
    public void StartCountScore()
    {
        isStartCountScore = true;
        textPlayerDead.SetActive(isPlayerDead);
        textOpponentDead.SetActive(isOpponentDead);
    }

    public void GoToMenu()
    {
        if (Context.idOnlineMode == 2)
        {
            ChallengeData challengeData = OL_ChallengeDataController.GetChallengeData(Context.idChallenge);
            // A challenge ends at 2 losses or 5 wins. In that case the menu opens on the challenge
            // view instead of the online view.
            if(challengeData.numberLose == 2 ||  challengeData.numberWin == 5)
            {
                Context.isShowLevel = true;
                Context.isShowOnline = false;
                Context.isShowChallengeMode = true;
            }
            else
            {
                Context.isShowOnline = true;
            }
        }
        else
        {
            Context.isShowOnline = true;
        }

        // An interstitial is shown once every LWDataManager.numberMatchAds matches, and the
        // counter restarts at 0 after each one.
        Context.numberMatchShowAd++;
        if(Context.numberMatchShowAd >= LWDataManager.numberMatchAds)
        {
            Context.REASON_ADMOB = "END_ONLINE";
            AdmobAds.Instance.ShowInterstitial();
            Context.numberMatchShowAd = 0;
        }
        LoadingSceneManager.LoadScene("Contra_MainMenu");
    }
}
