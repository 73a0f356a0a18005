/*
 * Turns a ranking snapshot keyed by user id into a scoreboard sorted by descending score. It
 * tracks where the configured user sits and whether that place rose or fell since the previous
 * snapshot. Each snapshot must go through UpdateList; the getters then expose the result.
 */
using System.Collections.Generic;

[System.Serializable]
public struct ScoreName
{
    public string userName;
    public string userId;
    public int score;

    public ScoreName(string name, string userId, int score)
    {

        userName = name;
        this.score = score;
        this.userId = userId;
    }
}

public class LeagueList
{
    Dictionary<string, object> newRankingData;

    List<ScoreName> scoreBoard;

    string userId;

    /// <summary>
    /// The comparison is reversed so the highest score comes first. List.Sort is not stable, so
    /// tied scores may come out in any order.
    /// </summary>
    System.Comparison<ScoreName> scoreSorter = (x, y) => y.score.CompareTo(x.score);

    /// <summary>
    /// Starts with no place, so the first update shows no change.
    /// </summary>
    int curPlayerIndex = int.MinValue;
    int lastPlayerIndex = -1;

    int changeIndexStatus;

    string scoreKey;

    public LeagueList(string userId, string scoreKey)
    {
        this.userId = userId;
        this.scoreKey = scoreKey;
        scoreBoard = new List<ScoreName>();
    }

    /// <summary>
    /// Reads from the snapshot, which is held only while UpdateList runs. The score under scoreKey
    /// goes through ToString and int.Parse, so a missing key or a non-integer value throws. A
    /// missing name yields an empty one.
    /// </summary>
    public ScoreName ExtractScoreName(string key)
    {
        string userName = string.Empty;
        var userData = (Dictionary<string, object>)newRankingData[key];

        if (userData.ContainsKey("name"))
            userName = userData["name"].ToString();

        return new ScoreName(userName, key, int.Parse(userData[scoreKey].ToString()));
    }

    public void UpdateList(Dictionary<string, object> newRankingData)
    {
        this.newRankingData = newRankingData;
        scoreBoard.Clear();
        foreach (string key in newRankingData.Keys)
        {
            scoreBoard.Add(ExtractScoreName(key));
        }

        scoreBoard.Sort(scoreSorter);

        SetPlayerIndex();

        this.newRankingData = null;
    }

    void SetPlayerIndex()
    {
        lastPlayerIndex = curPlayerIndex;
        curPlayerIndex = scoreBoard.FindIndex(m => m.userId == userId);
        // 1 means the player moved up and -1 means down: a last index of 4 and a current index of
        // 2 gives 4.CompareTo(2) = 1. FindIndex returns -1 when the user is absent.
        changeIndexStatus = lastPlayerIndex == int.MinValue ? 0 : lastPlayerIndex.CompareTo(curPlayerIndex);
    }

    public int GetPlayerIndex()
    {
        return curPlayerIndex;
    }

    public int GetChangeIndexStatus()
    {
        return changeIndexStatus;
    }

    /// <summary>
    /// Returns the live list, which the next UpdateList clears and refills.
    /// </summary>
    public List<ScoreName> GetList()
    {
        return scoreBoard;
    }

    public override string ToString()
    {
        string logDump = "<LeagueList>: [ ";

        if (scoreBoard != null)
        {
            foreach (ScoreName s in scoreBoard)
            {
                logDump += s.userId + ":" + s.score.ToString() + ", ";
            }
        }
        logDump += "]";

        return logDump;
    }

}
