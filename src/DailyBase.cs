/*
 * One daily quest: a counter that finishes on reaching maxCount. An integral quest keeps its count
 * across games; any other restarts from 0 at each game start and on InitDaliy. Once finished, it
 * stays finished until InitDaliy clears the flag.
 */
using System; using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class DailyBase
{
    private int curCount;
    private int maxCount;
    /// <summary>
    /// True for quests counted over every game of the day, false for quests counted within a single
    /// game.
    /// </summary>
    private bool isIntegral;
    private bool isFinished;
    private DailyEnum dailyType;
    private string discription;

    public DailyBase (DailyEnum dailyType, string discription, bool isIntegral, int maxCount) {
        this.dailyType = dailyType;
        this.discription = discription;
        this.isIntegral = isIntegral;
        this.maxCount = maxCount;
        this.isFinished = false;
    }
    public void InitDaliy (bool isFinished, int curCount = 0) {
        this.isFinished = isFinished;
        // Only integral quests restore a saved count; others start at 0 whatever is passed.
        if (isIntegral) {
            this.curCount = curCount;
        } else {
            this.curCount = 0;
        }
    }
    /// <summary>
    /// returns TRUE when count finished
    /// </summary>
    public bool IncCount (int amount =1) {
        curCount += amount;
        return CheckFinished();
    }

    public bool CheckFinished () {
        if (isFinished) {
            return true;
        }
        // Example: with maxCount 4, four IncCount(1) calls bring curCount to 4 and finish the
        // quest, and later games don't unset it.
        isFinished = curCount >= maxCount;
        return isFinished;
    }
    public DailyEnum GetDailyType () {
        return dailyType;
    }
    /// <summary>
    /// Call this method when new game called!
    /// </summary>
    public void OnGameStart () {
        if (!isIntegral) {
            curCount = 0;
        }
    }

    public string GetDiscription () {
        return discription;
    }
}
