using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's score during an online match.
/// </summary>
public class OL_PanelScore : MonoBehaviour
{
    public Text textScore;
    int score;

    public int getScore()
    {
        return score;
    }

    public void SetScore(int value)
    {
        score = value;
        textScore.text = score + string.Empty;
    }
}
