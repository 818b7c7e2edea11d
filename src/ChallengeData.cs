/// <summary>
/// One challenge's record: wins and losses so far.
/// </summary>
[System.Serializable]
public class ChallengeData
{
    public int id;
    public int numberWin;
    public int numberLose;
}
