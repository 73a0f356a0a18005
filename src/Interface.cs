using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// League test screen: shows what LeagueTest receives and sends a score to the league.
/// </summary>
public class Interface : MonoBehaviour
{
    /// <summary>
    /// The name LeagueTest.Play sends with a score.
    /// </summary>
    public static string playerName = "Player";

    public Text userIdText;
    public Text leagueIdText;
    public Text leagueDataText;
    public Text rewardText;

    // LeagueTest may call back on a thread-pool thread, so the values are kept here and written to
    // the texts in Update, on the main thread.
    volatile string userId = "";
    volatile string leagueId = "";
    volatile string leagueData = "";
    volatile string reward = "";

    void Awake()
    {
        // Subscribes before LeagueTest.Start signs in; LeagueTest must wake first (it sets
        // Instance in its Awake).
        LeagueTest.Instance.onUserAuth += user => userId = user.UserId;
        LeagueTest.Instance.onLeagueIdChange += id => leagueId = id;
        LeagueTest.Instance.onLeagueDataChange += data => leagueData = data;
        LeagueTest.Instance.onRewardChange += json => reward = json;
    }

    void Update()
    {
        userIdText.text = userId;
        leagueIdText.text = leagueId;
        leagueDataText.text = leagueData;
        rewardText.text = reward;
    }

    public void PlayClick(int score)
    {
        LeagueTest.Instance.Play(score);
    }
}
