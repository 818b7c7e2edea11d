using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Runs the online match scene.
/// </summary>
public class OL_GameController : MonoBehaviour
{
    /// <summary>
    /// Starts the match: takes the entry fee the lobby stored, and books the loss in advance.
    /// OL_PanelEndGame.Setup undoes the booked loss for a result that is not a loss; a quit match
    /// keeps it.
    /// </summary>
    void Start()
    {
        LWDataManager.AddGolds(-Context.battleFee);
        UniRx.MessageBroker.Default.Publish(new ShopMessages.CoinMessage());
        switch (Context.idOnlineMode)
        {
            case 0:
                LWDataManager.PvpLose++;
                // Medals may go below 0 here; the lobby clamps them when it opens.
                LWDataManager.numberMedal -= Context.numberMedalLose;
                break;
            case 1:
                LWDataManager.CoopLose++;
                break;
            case 2:
                ChallengeData challengeData = OL_ChallengeDataController.GetChallengeData(Context.idChallenge);
                challengeData.numberLose++;
                OL_ChallengeDataController.SaveData(challengeData);
                break;
        }
    }

    /// <summary>Leaves the Photon room and goes back to the main menu.</summary>
    public void QuitGame()
    {
        PhotonNetwork.LeaveRoom();
        LoadingSceneManager.LoadScene("Contra_MainMenu");
    }
}
