/*
 * Shows the player's daily league summary: a three-row slice of the sorted scoreboard around the
 * player, an arrow for the latest rank change, and the challenge number with a countdown.
 * OnListUpdate and OnTimeStampUpdate receive pushed data. Update refreshes the countdown once a
 * second. Once the stamp is overdue, Update reports a zero-score game only once, until a new stamp
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeagueDataUI : MonoBehaviour {
    public Text placeText;
    public Text timeText;
    public Text timeLeftText;
    public Text dayNumText;
    public Text listDayNumText;

    public RectTransform indicatorRoot;
    public GameObject upIndicator;
    public GameObject downIndicator;
    public GameObject noChangeIndicator;

    TimeConverter timeConverter;
    /// <summary>
    /// Limits the overdue report to one per timestamp; OnTimeStampUpdate clears it.
    /// </summary>
    bool reportedTsOverdue;

    /// <summary>
    /// Row widgets for the slice; OnListUpdate writes up to three of them, so at least three must
    /// be assigned.
    /// </summary>
    public LeagueListItem[] miniLeagueList;
    
    // Use this for initialization
    void Start () {
        timeConverter = new TimeConverter();
        reportedTsOverdue = false;
    }

    void SetIndicator(int itemIndex, int upDown) {
        // indicator
        upIndicator.SetActive(upDown == 1);
        downIndicator.SetActive(upDown == -1);
        noChangeIndicator.SetActive(upDown == 0);

        // move it there
        Vector2 indicatorPos = indicatorRoot.anchoredPosition;
        // Lines the arrow up vertically with the player's row and keeps its horizontal position.
        indicatorPos.y = miniLeagueList[itemIndex].GetComponent<RectTransform>().anchoredPosition.y;
        indicatorRoot.anchoredPosition = indicatorPos;
    }

    void SetItemData(int itemIndex,int place, string name, int score, bool isPlayer) 
    {
        var item = miniLeagueList[itemIndex];
        item.SetData(place + 1, score, name, isPlayer);
        item.SetVisible(true);        
    }

    void HideListItems() {
        for (int i = 0; i < miniLeagueList.Length; i++) {
            miniLeagueList[i].SetVisible(false);
        }
    }


    public void OnListUpdate(int playerIndex, int updownStatus, List<ScoreName> scoreList) {
        

        // A window of at most three entries that ends on the player unless the player is near the
        // top. For example, playerIndex 5 gives rows 3 to 5 (places 4 to 6), and playerIndex 1
        // gives rows 0 to 2. A missing player (-1) also gives rows 0 to 2, with no highlight and
        // no arrow move.
        int start = Mathf.Max(playerIndex-2, 0);
        int end = Mathf.Min(start + 3,scoreList.Count);

        int j = 0;
        HideListItems();
        for (int i = start; i < end; i++) {
            var scoreName = scoreList[i];

            SetItemData(j, i, scoreName.userName, scoreName.score, playerIndex == i);

            if (playerIndex == i) {
                SetIndicator(j,updownStatus);
            }

            j++;
        }
    }

    public void OnTimeStampUpdate(long timeStamp) {
        reportedTsOverdue = false;
        timeConverter.setTimeStamp(timeStamp);
        var dayText = "# " + timeConverter.ChallengeNumber();
        dayNumText.text = dayText;
        listDayNumText.text = dayText;
        timeLeftText.text = timeConverter.TimeLeft();
    }

    // Update is called once per frame
    float lastUpdate;
    void Update () {
        // lastUpdate starts at 0, so the first refresh happens once Time.time passes one second.
        if (lastUpdate+1.0f < Time.time) {
            timeLeftText.text = timeConverter.TimeLeft();
            lastUpdate = Time.time;

            if (timeConverter.stampOverdue && !reportedTsOverdue) {
                LeagueManager.Instance.ReportGame(0);
                reportedTsOverdue = true;
            }
        }
    }
}
