/*
 * Finds league rewards not yet received on this device and passes each one's coins, medals and
 * place to the callback. Received reward ids are stored as persistent flags and mirrored in
 * rewardCache. The first Update on a device takes a different path: it marks every existing reward
 * as received and grants only the newest, if it is zero to three days old. The main loop then
 * finds nothing new.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueRewards
{
    System.Action<int, int, int> OnNewReward;
    /// <summary>
    /// A persistent flag that records whether the first-run pass has happened.
    /// </summary>
    static string hasLocalRewardCache = "Local_Reward_Cache";
    Dictionary<string, bool> rewardCache;

    public LeagueRewards(System.Action<int, int, int> OnNewReward)
    {
        this.OnNewReward = OnNewReward;
        rewardCache = new Dictionary<string, bool>();
    }

    public void Update(Dictionary<string, object> snap)
    {
        if (!StorageProvider.GetBool(hasLocalRewardCache, false))
        {            
            SaveToLocalCache(snap);
            StorageProvider.SetBool(hasLocalRewardCache, true);
        }

        foreach (string key in snap.Keys)
        {
            // The reward is saved before notifying, so a reward with missing fields is still
            // marked and not offered again.
            if (!hasSavedRewad(key))
            {
                Debug.LogFormat("League:: New reward, key {0}", key);
                SaveReward(key);
                Debug.Log(snap[key].GetType());
                NotifyNewReward((Dictionary<string, object>)snap[key]);
            }
        }
    }

    void SaveToLocalCache(Dictionary<string, object> snap)
    {
        var maxStampReward = new System.Tuple<string, long>(string.Empty, 0L);

        foreach (var key in snap.Keys)
        {
            if (!hasSavedRewad(key))
            {
                Debug.LogFormat("League:: Saving reward to local, key {0}", key);
                SaveReward(key);

                maxStampReward = GetMaxTimestamp((Dictionary<string, object>)snap[key], key, maxStampReward);
            }
        }
        // Item2 stays 0 when no reward had a positive timestamp, and then nothing is granted.
        // Otherwise, a reward stamped two days ago is granted, while one stamped five days ago is
        // only marked.
        int dayDiff = TimeConverter.DaysPassed(maxStampReward.Item2);
        Debug.Log("League:: Days from last reward: " + dayDiff);
        // we want the last (three days old at most) not yet received reward
        if (maxStampReward.Item2 != 0L && dayDiff <= 3 && dayDiff >= 0)
            NotifyNewReward((Dictionary<string, object>)snap[maxStampReward.Item1]);

    }

    System.Tuple<string, long> GetMaxTimestamp(Dictionary<string, object> reward, string newKey, System.Tuple<string, long> lastStamp)
    {
        var newestStamp = (long)reward["timestamp"];
        // The strict comparison keeps the earlier key on equal timestamps. The (long) unboxing
        // throws unless the stored timestamp is a boxed long.
        if (newestStamp > lastStamp.Item2)
        {
            return new System.Tuple<string, long>(newKey, newestStamp);
        }

        return lastStamp;
    }

    bool hasSavedRewad(string id)
    {
        // Memoizes the stored flag so each id is read from storage at most once.
        if (rewardCache.ContainsKey(id))
            return rewardCache[id];

        bool has = StorageProvider.GetBool(id, false);
        rewardCache[id] = has;
        return has;
    }
    void SaveReward(string id)
    {
        rewardCache[id] = true;
        StorageProvider.SetBool(id, true);
    }

    void NotifyNewReward(Dictionary<string, object> rewardDict)
    {
        if (!rewardDict.ContainsKey("coins") || !rewardDict.ContainsKey("medals"))
        {
            Debug.Log("Error:Malformed reward dict!");
            return;
        }
        Debug.Log("Notify new Reward");
        Debug.Log(rewardDict["coins"].ToString());
        Debug.Log(rewardDict["coins"].GetType());

        // Apparently we need to cast them to long first before casting to int!
        long coins = (long)rewardDict["coins"];
        // Unboxing needs the exact stored type, which is why the values are read as long and
        // narrowed to int afterwards.
        long medals = (long)rewardDict["medals"];
        long place = (long)rewardDict["place"];
        Debug.LogFormat("League:: New reward, coins: {0}, medals: {1}, place: {2}", coins, medals, place);

        if (OnNewReward != null)
        {
            OnNewReward((int)coins, (int)medals, (int)place);
        }
    }

}
