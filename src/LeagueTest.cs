/*
 * Keeps an anonymous Firebase session and three realtime database listeners, and turns their
 * snapshots into plain strings for subscribers. After sign-in, it watches the account's users
 * node. When that node holds a leagueId, listeners attach to that league's node and to the
 * account's reward node, and later user-data changes re-point them. League snapshots become a text
 * ranking for onLeagueDataChange, and reward snapshots reach onRewardChange as raw JSON. Play
 * writes the player's name and score to the account's gameInbox entry. Relogin drops the session
 * and repeats the whole chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using Firebase;
using Firebase.Auth;
using Firebase.Database;

public class LeagueTest : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake; later instances only log an error.
    /// </summary>
    public static LeagueTest Instance;

    /// <summary>
    /// onUserAuth, onLeagueIdChange and onLeagueDataChange are invoked without null checks, so each
    /// must be assigned before its event fires. onRewardChange is checked for null.
    /// </summary>
    public Action<FirebaseUser> onUserAuth;
    public Action<string> onLeagueIdChange;
    public Action<string> onLeagueDataChange;
    public Action<string> onRewardChange;

    public FirebaseUser user;
    string leagueId;

    FirebaseAuth auth;

    DatabaseReference userRef;
    DatabaseReference leagueRef;
    DatabaseReference rewardRef;

    /// <summary>
    /// Reused for every Play call; only its name and score entries are overwritten.
    /// </summary>
    Dictionary<string, object> playPayload;

    // Use this for initialization
    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("More than one instance of League");
        }
        else Instance = this;

        auth = FirebaseAuth.DefaultInstance;

        playPayload = new Dictionary<string, object>();

    }

    // Use this for initialization
    void Start()
    {
        auth.SignInAnonymouslyAsync().ContinueWith(SignInCallBack);
    }

    /// <summary>
    /// Cancellation or failure only logs and leaves user null, so Play and the register methods do
    /// nothing.
    /// </summary>
    void SignInCallBack(System.Threading.Tasks.Task<FirebaseUser> task)
    {
        if (task.IsCanceled)
        {
            Debug.LogError("SignInAnonymouslyAsync was canceled.");
            return;
        }
        if (task.IsFaulted)
        {
            Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
            return;
        }

        user = task.Result;
        onUserAuth(user);
        Debug.LogFormat("User signed in successfully: {0} ({1})",
                user.DisplayName, user.UserId);

        RegisterUserDataCallback();
    }


    internal void Play(int score)
    {
        // Ignored until sign-in has succeeded.
        if (user == null)
            return;

        playPayload["name"] = Interface.playerName;
        playPayload["score"] = score;

        var dataRef = FirebaseDatabase.DefaultInstance.RootReference;
        // SetValueAsync replaces the account's inbox entry, so only the latest play is stored
        // there.
        dataRef.Child("gameInbox").Child(user.UserId).SetValueAsync(playPayload);

        Debug.Log("Play click");
    }

    void RegisterLeagueCallback()
    {
        if (user == null || leagueId == null)
        {
            Debug.LogError("League callback: Not logged in, or no leagueId");
            return;
        }

        // Detaching first keeps a single handler on the listener when the league changes.
        if (leagueRef != null)
            leagueRef.ValueChanged -= OnLeagueUpdate;

        leagueRef = FirebaseDatabase.DefaultInstance
                                .GetReference("leagues")
                                .Child(leagueId);

        leagueRef.ValueChanged += OnLeagueUpdate;

    }

    void OnLeagueUpdate(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        // A missing league node reads as null, which gives an empty dictionary and an empty
        // ranking string.
        var rankingDataNew = (Dictionary<string, object>)args.Snapshot.Value ?? new Dictionary<string, object>();

        Dictionary<string, ScoreName> scoreBoard = new Dictionary<string, ScoreName>();
        string userName;
        foreach (string key in rankingDataNew.Keys)
        {
            var userData = (Dictionary<string, object>)rankingDataNew[key];

            if (userData.ContainsKey("name"))
                userName = userData["name"].ToString();
            else
                userName = string.Empty;

            // Scores go through ToString and int.Parse, so each member needs a numeric score
            // entry.
            scoreBoard.Add(key, new ScoreName(userName, key, int.Parse(userData["score"].ToString())));

        }

        StringBuilder builder = new StringBuilder();

        // orderby is stable, so tied scores keep the dictionary's enumeration order.
        foreach (var kvp in
                                    from entry in scoreBoard
                                    orderby entry.Value.score descending
                                    select entry)
        {
            // Marks the signed-in user's line with an arrow, for example "-->name: 120".
            if (kvp.Key == (user.UserId))
            {
                builder.Append("-->");
            }


            // Falls back to the user id when no name was stored.
            if (kvp.Value.userName != string.Empty)
                builder.Append(kvp.Value.userName);
            else
                builder.Append(kvp.Key);

            builder.Append(": ");
            builder.Append(kvp.Value.score);
            builder.Append("\n");
        }

        onLeagueDataChange(builder.ToString());
    }

    void RegisterUserDataCallback()
    {
        if (user == null)
        {
            Debug.LogError("League callback: Not logged in");
            return;
        }

        if (userRef != null)
            userRef.ValueChanged -= OnUserDataChange;

        userRef = FirebaseDatabase.DefaultInstance
                                .GetReference("users")
                                .Child(user.UserId);

        userRef.ValueChanged += OnUserDataChange;

    }

    void OnUserDataChange(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        // Do something with the data in args.Snapshot
        if (args.Snapshot.Exists)
        {
            var data = (Dictionary<string, object>)args.Snapshot.Value;

            // The users node must contain a leagueId string; an absent key throws
            // KeyNotFoundException.
            leagueId = (string)data["leagueId"];

            onLeagueIdChange(leagueId);

            // Registering again on every user-data change moves the league listener to the new
            // league and subscribes to rewards again.
            RegisterLeagueCallback();
            RegisterRewardCallback();
        }
    }

    void RegisterRewardCallback()
    {
        if (user == null)
        {
            Debug.LogError("League callback: Not logged in");
            return;
        }

        if (rewardRef != null)
            rewardRef.ValueChanged -= OnRewardChange;

        rewardRef = FirebaseDatabase.DefaultInstance
                                .GetReference("reward")
                                .Child(user.UserId);

        rewardRef.ValueChanged += OnRewardChange;


    }

    void OnRewardChange(object sender, ValueChangedEventArgs args)
    {
        if (hasDBError(args))
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        if (isSnapshoeExists(args))
        {
            Debug.Log("League - reward snapshot exists");
            InvokeOnReward(args);
        }
    }

    private void InvokeOnReward(ValueChangedEventArgs args)
    {
        // Passes the snapshot as raw JSON text; parsing is left to subscribers.
        var rawContent = args.Snapshot.GetRawJsonValue();
        Debug.Log("RewardData " + rawContent);
        if (onRewardChange != null)
            onRewardChange(rawContent);
    }

    static bool isSnapshoeExists(ValueChangedEventArgs args)
    {
        return args != null && args.Snapshot.Exists;
    }

    static bool hasDBError(ValueChangedEventArgs args)
    {
        return args.DatabaseError != null;
    }

    public void Relogin()
    {
        // Detaches the league listener and clears the league id and the user before signing in
        // again, so Play and the register methods stop until the new sign-in completes.
        FirebaseAuth.DefaultInstance.SignOut();
        if (leagueRef != null)
            leagueRef.ValueChanged -= OnLeagueUpdate;
        leagueId = null;
        user = null;
        auth.SignInAnonymouslyAsync().ContinueWith(SignInCallBack);
    }
}
