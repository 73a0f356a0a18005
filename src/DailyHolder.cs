/*
 * Tracks which daily quest is active, its progress and the run of rewarded days, mirroring all of
 * it in Storage. The constructor maps each DailyBase by its type, then restores the saved quest if
 * it was saved on today's day of the month, or else picks a different random type. Progress on the
 * current type is counted both in memory and in Storage. Finishing raises a pending reward that
 * stays until SetRewardGiven, which also advances dailyIndex, the value behind both the day label
 * and the reward tier.
 */
using System; using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class DailyHolder {
    private Dictionary<DailyEnum, DailyBase> holder;
    private int dailyIndex;
    private int currentDay;
    private DailyBase curDaily;
    private bool isPendingReward;

    public DailyHolder (params DailyBase[] arr) {
        holder = new Dictionary <DailyEnum, DailyBase>();
        for (int i = 0; i < arr.Length; i++) {
            // Every DailyEnum value must be passed in, because lookups by a stored or random type
            // use the indexer, which throws on a missing key; a repeated type keeps the last one.
            holder[arr[i].GetDailyType()] = arr[i];
        }
        LoadData();

    }
    void LoadData() {
        currentDay = Storage.GetLastDailyDay();
        dailyIndex = Storage.GetLastDailyIndex();
        DailyEnum type = Storage.GetLastDailyType();
        curDaily = holder[type];
        // Same day of the month as the save: restore the count, the finished flag and the pending
        // reward.
        if (currentDay == CurrentDay()) {
            int count = Storage.GetLastDailyCount();
            bool isFinished = Storage.GetLastDailyFinished();
            curDaily.InitDaliy(isFinished, count);
            isPendingReward = Storage.GetLastDailyPending();
            Debug.Log("Daily: loading daily data, type:" + type+ " index:" + dailyIndex + " isF:" + isFinished);
        } else {
            Debug.Log("Daily: data is too old");
            SetNewDaily();
        }
    }
    public void OnGameStart () {
        curDaily.OnGameStart();
    }
    int NonRepeatRandom(int last) {
        // Picks among all enum values and bumps a repeat to the next value, wrapping: with 5 types
        // and last = 4, a roll of 4 becomes 0.
        int typesCount = Enum.GetNames(typeof(DailyEnum)).Length;
        int rnd = UnityEngine.Random.Range(0, typesCount);
        if (rnd == last) { //if the same index, 
            rnd = (rnd + 1) % typesCount; // gets the next
        }
        return rnd;
    }
    void SetNewDaily() {
        // The outgoing type is the one NonRepeatRandom avoids.
        int curIndex = (int)curDaily.GetDailyType();
        currentDay = CurrentDay();
        isPendingReward = false;
        int rand =NonRepeatRandom(curIndex) ;
        // The cast relies on DailyEnum values running from 0 to count - 1.
        DailyEnum type = (DailyEnum)rand;
        curDaily = holder[type];
        curDaily.InitDaliy(false);

        Storage.SetLastDailyIndex(dailyIndex);
        Storage.SetLastDailyDay(currentDay);
        Storage.SetLastDailyType(type);
        // The new quest starts from 0; IncCount saves its count and flags as they change, so a
        // reload the same day restores them.
        Storage.SetLastDailyCount(0);
        Storage.SetLastDailyFinished(false);
        Storage.SetLastDailyPending(false);
        Debug.Log("Daily: Set new daily("+rand+"): " + curDaily.GetDailyType());
    }

    public void IncCount (DailyEnum dailyType, int amount) {
        // Nothing counts once today's quest is finished, including while its reward is still
        // pending.
        if (curDaily.CheckFinished()) {
            return;
        }
        if ( dailyType == curDaily.GetDailyType() ) {
            Storage.SetLastDailyCount(Storage.GetLastDailyCount() + amount);
            if (curDaily.IncCount(amount)) {
                isPendingReward = true;
                Storage.SetLastDailyFinished(true);
                Storage.SetLastDailyPending(true);
            }
        }
    }

    public bool shouldGiveReward () {
        return isPendingReward;
    }
    public int DailyIndex () {
        return dailyIndex+1;
    }
    public void SetRewardGiven () {
        Analytics.CustomEvent("DailyFinised", new Dictionary<string, object> {
            { "index",dailyIndex.ToString() } });
        isPendingReward = false;
        // dailyIndex counts rewarded days and SetNewDaily doesn't reset it, so the next quest
        // shows the next day number and reward tier.
        dailyIndex++;
        Storage.SetLastDailyIndex(dailyIndex);
        Storage.SetLastDailyPending(false);
    }
    int CurrentDay() {
        // Day of the month from the local clock.
        return System.DateTime.Now.Day;
    }
    /// <summary>
    /// Returns true if new day
    /// </summary>
    public bool CheckNewDay() {
        bool isNew = currentDay != CurrentDay();
        if (isNew) {
            SetNewDaily();
        }
        return isNew;
    }
    public string TimeToNewDaily () {
        if (!curDaily.CheckFinished()) {
            return "Daily quest";
        }
        return TimeToNextDay();
    }
    string TimeToNextDay () { //no correction to timeZones!
        System.DateTime curTime = System.DateTime.Now;
        // Example: at 22:15:30 this gives 1 hour 44 min; during the 23rd hour, hour is 0, so
        // minutes and seconds are shown instead.
        int hour = 23 - curTime.Hour;
        int min = 59 - curTime.Minute;
        int sec = 59 - curTime.Second;

        string r= string.Empty;
        if (hour == 0) {
            // The size tags are Unity rich text that shrink the unit words.
            r = min + " <size=20>min</size> " + sec + " <size=20>sec</size>";
        } else {
            r = hour + " <size=20>hour</size> " + min + " <size=20>min</size> ";
        }
        return r;
    }
    public bool IsFinishedTotay() {
        return curDaily.CheckFinished();
    }
    public string GetCurDiscription () {
        return "<size=34>DAY " + (dailyIndex + 1) + ":</size>  " + curDaily.GetDiscription();
    }
    public DailyReward GetCurrentReward () {
        DailyReward r;
        int indx = dailyIndex + 1;
        // indx starts at 1, so 1 to 4 map through enum order to Reward50 to Reward200, 5 gives
        // RewardTank, and anything later gives Reward200.
        if (indx < 5) {
            r = (DailyReward)indx;
        } else if (indx == 5) {
            r = DailyReward.RewardTank;
        } else {
            r = DailyReward.Reward200;
        }
        Debug.Log("Current reward index " + indx + " level:" + r);
        return r;
    }
}

/// <summary>
/// Member order matters, because GetCurrentReward casts 1 to 4 into this enum.
/// </summary>
public enum DailyReward {
    NoReward,
    Reward50,
    Reward100,
    Reward150,
    Reward200,
    RewardTank,
}
