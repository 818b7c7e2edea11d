using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Runs the online match scene.
/// </summary>
public class OL_GameController : MonoBehaviour
{
    /// <summary>Leaves the Photon room and goes back to the main menu.</summary>
    public void QuitGame()
    {
        PhotonNetwork.LeaveRoom();
        LoadingSceneManager.LoadScene("Contra_MainMenu");
    }
}
