/*
 * Each time the panel is enabled, it reads the current challenge's saved record. It shows the win
 * count, tints the first numberWin win images and shows the first numberLose loss markers.
 * Example: 3 wins over five images tints images 0 to 2 with colorWin and the rest with
 * colorNormal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OL_PanelChallengeResult : MonoBehaviour
{
    public TextMeshProUGUI textWin;
    public Image[] imageWins;
    public GameObject[] objectLoses;
    public Color colorWin;
    public Color colorNormal;

    void Start()
    {
    }

    /// <summary>
    /// Using OnEnable rather than Start refreshes the display every time the panel is shown.
    /// </summary>
    void OnEnable()
    {
        ChallengeData challengeData = OL_ChallengeDataController.GetChallengeData(Context.idChallenge);
        textWin.text = challengeData.numberWin + string.Empty;
        for (int i = 0; i < imageWins.Length; i++)
        {
            imageWins[i].color = i < challengeData.numberWin ? colorWin : colorNormal;
        }

        for (int i = 0; i < objectLoses.Length; i++)
        {
            objectLoses[i].SetActive(i <  challengeData.numberLose);
        }
    }

    void Update()
    {
    }
}
