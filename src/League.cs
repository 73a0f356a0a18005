/*
 * Signs the player in anonymously, then listens to three database nodes: the user's own node, the
 * global ranking and the user's reward node. The user node names the current league, and that in
 * turn attaches a listener on that league's ranking. Each ranking snapshot goes into its
 * LeagueList, and listeners get the player's index, the up/down change and the list. Scores go to
 * gameInbox/<userId>. Every field that depends on the user is null until sign-in succeeds, and
 * Relogin detaches everything before signing in again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;

/// <summary>
/// The player's side of the league server: signs in anonymously, follows the user's league and
/// its ranking, the global ranking and the rewards, and reports scores to the game inbox, where
/// the server picks them up.
/// </summary>
public class League
{
    const string globalNode = "global";
    const string scoreKey = "score";

    public Action<LeagueStatus> onStatusChange;
    public Action<int, int, List<ScoreName>> onListUpdate;
    public Action<int, int, List<ScoreName>> onGlobalListUpdate;
    public Action<long> onLeagueTimestampChange;
    public Action<int> onGlobalPlaceUpdate;

    string userName;
    bool firstTime;
    LeagueRewards rewards;

    FirebaseUser user;
    string leagueId;
    LeagueList leagueList;
    LeagueList globalList;

    DatabaseReference userRef;
    DatabaseReference leagueRef;
    DatabaseReference globalRef;
    DatabaseReference rewardRef;

    /// <summary>
    /// onReward is handed to LeagueRewards, which gets every reward snapshot; firstTime makes the
    /// first successful sign-in send a zero score.
    /// </summary>
    public League(string userName, bool firstTime, Action<int, int, int> onReward)
    {
        this.userName = userName;
        this.firstTime = firstTime;
        rewards = new LeagueRewards(onReward);
    }

    public void SignIn()
    {
        if (onStatusChange != null) onStatusChange(LeagueStatus.Loading);
        // With ExecuteSynchronously, OnSignIn and every callback it leads to may run on whichever
        // thread completes the task, not necessarily Unity's main thread.
        FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync()
            .ContinueWith(OnSignIn, TaskContinuationOptions.ExecuteSynchronously);
    }

    void OnSignIn(Task<FirebaseUser> task)
    {
        if (task.IsFaulted || task.IsCanceled)
        {
            Debug.LogError("League:: sign-in failed: " + task.Exception);
            if (onStatusChange != null) onStatusChange(LeagueStatus.Error);
            return;
        }

        user = task.Result;
        // The global list is rebuilt on every sign-in because it is keyed by the new user id.
        globalList = new LeagueList(user.UserId, scoreKey);

        // The zero score carries the name, so the server files the new player into a league.
        if (firstTime)
        {
            // This must follow the assignment of user, because ReportScore does nothing while user
            // is null.
            ReportScore(0, true);
            firstTime = false;
        }

        var database = FirebaseDatabase.DefaultInstance;
        userRef = database.GetReference("users").Child(user.UserId);
        globalRef = database.GetReference(globalNode);
        rewardRef = database.GetReference("reward").Child(user.UserId);
        // A handler is called with the current value as soon as it is attached, so OnUserData may
        // attach the league listener before SignIn returns.
        userRef.ValueChanged += OnUserData;
        globalRef.ValueChanged += OnGlobalData;
        rewardRef.ValueChanged += OnRewardData;
    }

    /// <summary>
    /// Writes the score with the current name to the inbox once signed in. Every report is written,
    /// forced or not: the zero reports (first sign-in, overdue league) must reach the server too.
    /// </summary>
    public void ReportScore(int score, bool force)
    {
        // A report made before sign-in, or during a Relogin, is dropped rather than queued.
        if (user == null)
            return;

        var payload = new Dictionary<string, object> { { "name", userName }, { "score", score } };
        // Each report replaces the previous one at this path; the write task is not awaited.
        FirebaseDatabase.DefaultInstance.RootReference
            .Child("gameInbox").Child(user.UserId).SetValueAsync(payload);
    }

    public void Relogin()
    {
        FirebaseAuth.DefaultInstance.SignOut();
        // With user null, the three references were never attached, or were already detached.
        if (user != null)
        {
            userRef.ValueChanged -= OnUserData;
            globalRef.ValueChanged -= OnGlobalData;
            rewardRef.ValueChanged -= OnRewardData;
        }
        if (leagueRef != null)
            leagueRef.ValueChanged -= OnLeagueData;

        // Clearing leagueId makes the next user snapshot attach a fresh league listener and list,
        // even if the league is unchanged.
        user = null;
        leagueId = null;
        leagueRef = null;
        SignIn();
    }

    public void SetName(string userName)
    {
        this.userName = userName;
    }

    void OnUserData(object sender, ValueChangedEventArgs args)
    {
        if (HasError(args) || !args.Snapshot.Exists)
            return;

        var data = (Dictionary<string, object>)args.Snapshot.Value;
        if (onLeagueTimestampChange != null) onLeagueTimestampChange((long)data["timestamp"]);

        // A new league (a new day) gets a new list, so up/down is not compared across leagues.
        var newLeagueId = (string)data["leagueId"];
        if (newLeagueId != leagueId)
        {
            if (leagueRef != null)
                leagueRef.ValueChanged -= OnLeagueData;
            leagueId = newLeagueId;
            // A fresh list means the first up/down status of a league compares nothing from the
            // previous league.
            leagueList = new LeagueList(user.UserId, scoreKey);
            leagueRef = FirebaseDatabase.DefaultInstance.GetReference("leagues").Child(leagueId);
            leagueRef.ValueChanged += OnLeagueData;
        }
    }

    void OnLeagueData(object sender, ValueChangedEventArgs args)
    {
        // Only a league ranking sets Ready; the global ranking never does.
        if (UpdateList(leagueList, args, onListUpdate))
            if (onStatusChange != null) onStatusChange(LeagueStatus.Ready);
    }

    void OnGlobalData(object sender, ValueChangedEventArgs args)
    {
        if (UpdateList(globalList, args, onGlobalListUpdate))
            if (onGlobalPlaceUpdate != null) onGlobalPlaceUpdate(globalList.GetPlayerIndex() + 1);
    }

    bool UpdateList(LeagueList list, ValueChangedEventArgs args, Action<int, int, List<ScoreName>> listener)
    {
        // A node that does not exist leaves the list untouched and tells no listener.
        if (HasError(args) || !args.Snapshot.Exists)
            return false;

        list.UpdateList((Dictionary<string, object>)args.Snapshot.Value);
        if (listener != null) listener(list.GetPlayerIndex(), list.GetChangeIndexStatus(), list.GetList());
        return true;
    }

    void OnRewardData(object sender, ValueChangedEventArgs args)
    {
        if (!HasError(args) && args.Snapshot.Exists)
            rewards.Update((Dictionary<string, object>)args.Snapshot.Value);
    }

    bool HasError(ValueChangedEventArgs args)
    {
        // Any listener error, including one on the reward node, switches the status to Error.
        if (args.DatabaseError == null)
            return false;

        Debug.LogError("League:: " + args.DatabaseError.Message);
        if (onStatusChange != null) onStatusChange(LeagueStatus.Error);
        return true;
    }
}
