/*
 * Scene-side owner of the daily quest: it holds a static Instance for other scripts, the five
 * quest definitions and the DailySlider that shows them. Gameplay code reports progress through
 * IncDaily. TryUnlockDaily returns the reward tier when one is pending, and the caller then calls
 * SetRewardGiven to clear it and advance the day stamp. While the component is enabled and today's
 * quest is done, Update checks for a new day once a second and refreshes the countdown button.
 */
using System; using System.Collections.Generic;
using UnityEngine;

public class DailyManager : MonoBehaviourEvent {
    public DailySlider dailySlider;
    public static DailyManager Instance;
    DailyHolder holder;
    bool isShowing;
    float lastUpdate;
    void Awake () {
        Instance = this;
        InitDaily();
        RegisterEvents(new KGEvent(Events.StartGame, OnGameStart));
    }

    void InitDaily() {
        DailyBase db0 = new DailyBase(DailyEnum.ChangeLane ,"Change lane 4 times in single game", false, 4);
        DailyBase db1 = new DailyBase(DailyEnum.Distance, "Drive 60 meters in single game", false, 60);
        DailyBase db2 = new DailyBase(DailyEnum.DistanceSum, "Drive 200 meters in total", true, 200);
        DailyBase db3 = new DailyBase(DailyEnum.ChangeLaneSum, "Change lane 15 times in total", true, 15);
        DailyBase db4 = new DailyBase(DailyEnum.GameCountSum, "Play 10 games", true, 10);
        // The order here doesn't matter, since the holder keys quests by type.
        holder = new DailyHolder(db1, db2, db0, db3, db4);

        dailySlider.SetDiscription(holder.GetCurDiscription());
        dailySlider.SetCurrentStamp(holder.DailyIndex());
        FinishedCheck();
    }
    public void IncDaily(DailyEnum dailyType,int amount=1) {
        holder.IncCount(dailyType, amount);
    }
    public DailyReward TryUnlockDaily () {
        // When a reward is pending, the new-day check is skipped, so the finished quest's reward
        // is returned before any rollover can clear it.
        bool shouldGive = holder.shouldGiveReward();
        FinishedCheck();
        if (shouldGive) {
            return holder.GetCurrentReward();
        }
        NewDayCheck();
        return DailyReward.NoReward;
    }
    void FinishedCheck() {
        if (holder.IsFinishedTotay()) {
            dailySlider.SetDiscription("Come back later");
        }
    }
    /// <summary>
    /// Sets the reward given.
    /// </summary>
    public void SetRewardGiven() {
        holder.SetRewardGiven();
        NewDayCheck();
        dailySlider.SetCurrentStamp(holder.DailyIndex());
    }
    void NewDayCheck() {
        if (holder.CheckNewDay()) { // if is a new day
            dailySlider.SetDiscription(holder.GetCurDiscription());
        }
    }
    void OnGameStart () {
        holder.OnGameStart();
    }

    public void OnEnable() {
        isShowing = true;
    }
    public void OnDisable() {
        isShowing = false;
    }
    void Update () {
        if (!isShowing) {
            return;
        }
        if (holder.IsFinishedTotay()) { // check for update only when finished for that day
            if (Time.time - lastUpdate > 1) { //once a second
                NewDayCheck();
                // The second argument is true once a new day has brought in a quest that isn't
                // finished yet.
                dailySlider.SetButtonText(holder.TimeToNewDaily(), !holder.IsFinishedTotay());
                lastUpdate = Time.time;
            }
        }
    }
}
