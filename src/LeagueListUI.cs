/*
 * Keeps the full league scoreboard as a pooled column of entry rows under listRoot, with
 * reward-tier separator rows at the positions listed in rewardList. OnListUpdate runs four steps
 * in a required order. SyncCount grows the pools, SetVisibility hides rows past the current count,
 * SyncData fills the visible rows, and SetListLength resizes the container for the layout group.
 * Rows are never destroyed, so a shorter list only hides the extra rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeagueListUI : MonoBehaviour
{


    public GameObject listItemPrefab;
    public GameObject rewardItemPrefab;
    public RectTransform listRoot;

    public Text medalDisplay;

    VerticalLayoutGroup layoutGroup;
    List<RewardListItem> rewardItems;

    /// <summary>
    /// The list position before which the next separator is inserted while the pool grows; -1 once
    /// every tier has a separator.
    /// </summary>
    int nextRewardIndex;
    int rewardCount;

    public struct Reward
    {
        public int coins;
        public int medals;
        /// <summary>
        /// The entry position where this tier's separator sits. Values ascend across rewardList,
        /// and the first tier, at 0, acts as a header.
        /// </summary>
        public int index;
        public Reward(int coins, int medals, int index)
        {
            this.coins = coins;
            this.medals = medals;
            this.index = index;
        }
    }

    List<Reward> rewardList = new List<Reward>
    {
        new Reward(2000,2,0),
        new Reward(500,1,3), 
        new Reward(200,0,10), 
        new Reward(50,0,20),
        new Reward(0,0,100), 
    };

    float itemHeight;
    List<LeagueListItem> list;

    int lastCount = -1;

    // Use this for initialization
    void Start()
    {
        layoutGroup = listRoot.GetComponent<VerticalLayoutGroup>();
        list = new List<LeagueListItem>();
        rewardItems = new List<RewardListItem>();

        itemHeight = listItemPrefab.GetComponent<RectTransform>().rect.height;

        // initial state;
        AddRewardItem();
        UpdateMedalDisplay();
    }

    void AddRewardItem()
    {
        // Instantiating under listRoot appends the separator after the existing rows, which puts
        // it in sequence.
        GameObject rewardItem = Instantiate(rewardItemPrefab, listRoot);
        var rewardListItem = rewardItem.GetComponent<RewardListItem>();
        rewardListItem.SetReward(rewardList[rewardCount]);
        rewardItems.Add(rewardListItem);

        rewardCount++;
        if (rewardCount < rewardList.Count)
            nextRewardIndex = rewardList[rewardCount].index;
        else
            nextRewardIndex = -1;        
    }

    public void OnListUpdate(int playerIndex, int updownStatus, List<ScoreName> scoreList)
    {      
        SyncCount(scoreList.Count);
        SetVisibility(scoreList.Count);
        SyncData(scoreList, playerIndex);
        SetListLength(scoreList.Count);
    }

    void SyncCount(int inCount)
    {
        int curCount = list.Count;
        if (inCount > curCount)
        {
            for (int i = 0; i < inCount - curCount; i++)
            {
                // Growing from 0 to 12 rows adds tier 1's separator before row 3 and tier 2's
                // before row 10, because each new separator advances nextRewardIndex.
                if (curCount + i == nextRewardIndex)
                    AddRewardItem();

                var item = Instantiate(listItemPrefab, listRoot);
                list.Add(item.GetComponent<LeagueListItem>());
            }
        }
    }

    void SetListLength(int listCount)
    {
        int panelCount = TallyPanels(listCount);

        if (panelCount == lastCount)
            return;

        var spacing = layoutGroup.spacing;
        // Every panel, separators included, is sized as an entry row. For example, 15 panels of
        // height 100 with spacing 10 and padding 20 + 20 give 110 * 15 + 40 = 1690.
        float heightInPx = (itemHeight + spacing) * panelCount + (layoutGroup.padding.top + layoutGroup.padding.bottom);

        lastCount = panelCount;

        Vector2 listSizeDelta = listRoot.sizeDelta;
        listSizeDelta.Set(listSizeDelta.x, heightInPx);
        listRoot.sizeDelta = listSizeDelta;
    }

    /// <summary>
    /// Counts the rows SetListLength must fit. With 12 entries, it adds the header and the
    /// separators at 3 and 10, then stops at 20, giving 15.
    /// </summary>
    int TallyPanels(int listCount)
    {
        int count = listCount;
        for (int i = 0; i< rewardList.Count; i++ )
        {
            // Tier indices are ascending, and a separator shows only before a listed entry, so the
            // first tier at or past the count ends the tally; the header tier always counts.
            if (i == 0 || listCount > rewardList[i].index)
                count++;
            else
                break;
        }

        return count;
    }

    int ActiveChildren(Transform parent)
    {
        int count = 0;
        foreach (Transform t in parent)
        {
            if (t.gameObject.activeSelf)
            {
                count++;
            }
        }

        return count;
    }

    void SetVisibility(int inCount)
    {
        Debug.LogFormat("SetVisibility inC: {0}, lC: {1}", inCount, list.Count);
        int listCount = list.Count;
        int rewardNum = 1; 
        // Starts from the second tier because the header separator always stays visible.
        // rewardItems[rewardNum] exists because SyncCount created it once the pool reached that
        // index.
        int rewardIndex = rewardList[rewardNum].index;
        for (int i = 0; i < listCount; i++)
        {
            // With 5 entries and 12 pooled rows, rows 0 to 4 and the separator at 3 are shown,
            // while rows 5 to 11 and the separator at 10 are hidden.
            list[i].SetVisible(i < inCount);

            if (i == rewardIndex)
            {                
                rewardItems[rewardNum].SetVisible(i < inCount);
                rewardNum++;

                if (rewardNum < rewardList.Count)
                    rewardIndex = rewardList[rewardNum].index;
            }
        }
    }



    void SyncData(List<ScoreName> scoreList, int playerIndex)
    {
        Debug.Log("Data");
        for (int i = 0; i < scoreList.Count; i++)
        {
            var s = scoreList[i];

            // Relies on SyncCount having made at least as many rows as entries; places are
            // one-based.
            list[i].SetData(i + 1, s.score, s.userName, i == playerIndex);
        }
    }

    public void UpdateMedalDisplay()
    {
        medalDisplay.text = AchvManager.Instance.GetCount(AchvType.MedalsCount).ToString();
    }
}
