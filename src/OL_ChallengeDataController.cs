using UnityEngine;

/// <summary>
/// Loads and saves challenge records on PlayerPrefs. A challenge never saved reads as 0 wins and
/// 0 losses.
/// </summary>
public static class OL_ChallengeDataController
{
    public static ChallengeData GetChallengeData(int id)
    {
        return new ChallengeData
        {
            id = id,
            numberWin = PlayerPrefs.GetInt("challenge_" + id + "_win", 0),
            numberLose = PlayerPrefs.GetInt("challenge_" + id + "_lose", 0)
        };
    }

    public static void SaveData(ChallengeData data)
    {
        PlayerPrefs.SetInt("challenge_" + data.id + "_win", data.numberWin);
        PlayerPrefs.SetInt("challenge_" + data.id + "_lose", data.numberLose);
    }
}
