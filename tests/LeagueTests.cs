/*
 * Drives the league feature against the stub Firebase and Unity host. Each test either builds the
 * league scene by hand or calls LeagueRewards directly. It then writes values into the database
 * with Put and checks the panels, rows, texts and coin balance that result. Messages the manager
 * sends to the user's inbox are caught by Listen and compared with Msg output. Time comes from
 * Host.Step and Host.Run for frame-bound work. League stamps are set relative to the real clock,
 * so the countdown and day texts can be checked exactly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Firebase.Auth;
using Firebase.Database;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeagueTests : SceneTest {
    const string U = "anon-user-1";
    /// <summary>
    /// Milliseconds in one day; stamps and day counts are in Unix milliseconds.
    /// </summary>
    const long Day = 86400000;
    /// <summary>
    /// Real wall-clock time, so stamps written by the tests are offsets from the actual present.
    /// </summary>
    static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    LeagueManager m;
    LeagueUI ui;
    LeagueDataUI data;
    LeagueListUI full;
    GlobalListUI global;
    LeagueRewardUI reward;
    MenuPopUpManager pop;
    string sent;

    /// <summary>
    /// Builds a dictionary from alternating keys and values, e.g. D("a", 1, "b", 2) gives {a: 1, b:
    /// 2}; an odd trailing item is dropped by the integer division.
    /// </summary>
    static Dictionary<string, object> D(params object[] kv) => Enumerable.Range(0, kv.Length / 2).ToDictionary(i => (string)kv[2 * i], i => kv[2 * i + 1]);

    /// <summary>
    /// Wraps each name/score pair as name -&gt; {name, score}: Rank("a", 60) keeps "a" at even
    /// index 0, maps index 1 to D("name", "a", "score", 60), then D pairs them.
    /// </summary>
    static Dictionary<string, object> Rank(params object[] kv) => D(kv.Select((v, i) => i % 2 == 0 ? v : D("name", kv[i - 1], "score", v)).ToArray());

    /// <summary>
    /// The returned task is dropped, so callers continue straight after issuing the write.
    /// </summary>
    static void Put(string path, object value) => FirebaseDatabase.DefaultInstance.GetReference(path).SetValueAsync(value);

    void Listen() {
        // Records the raw JSON of every change under the user's inbox, so tests can compare what
        // the manager sent.
        FirebaseDatabase.DefaultInstance.GetReference("gameInbox/" + U).ValueChanged += (s, a) => sent = a.Snapshot.GetRawJsonValue();
    }

    /// <summary>
    /// Expected inbox JSON, e.g. Msg("Bob", 0) gives {"name":"Bob","score":0}.
    /// </summary>
    static string Msg(string name, int score) => "{\"name\":\"" + name + "\",\"score\":" + score + "}";

    static Text T() => Add<Text>("t");

    static RectTransform R(string name) => (RectTransform)new GameObject(name).transform;

    static LeagueListItem Row(GameObject go) {
        var row = go.AddComponent<LeagueListItem>();
        row.placeText = Child<Text>(go, "place");
        row.scoreText = Child<Text>(go, "score");
        row.nameText = Child<Text>(go, "name");
        return row;
    }

    /// <summary>
    /// n separate row objects, each with its own place, score and name texts.
    /// </summary>
    static LeagueListItem[] Rows(int n) => Enumerable.Range(0, n).Select(i => Row(new GameObject())).ToArray();

    /// <summary>
    /// Takes IEnumerable so it accepts both a row array and a Transform, whose children enumerate
    /// as components. Only active rows count. A player row reads place then name, so "2b" is place
    /// 2, player b; any other row is taken as a reward tier and shown as "$" plus its coins.
    /// </summary>
    static string Show(IEnumerable rows) {
        return string.Join(" ", rows.Cast<Component>().Where(t => t.gameObject.activeSelf).Select(t => {
            var r = t.GetComponent<LeagueListItem>();
            return r == null ? "$" + t.GetComponent<RewardListItem>().coinsText.text : r.placeText.text + r.nameText.text;
        }));
    }

    /// <summary>
    /// Names of the active panels, comma-joined; the tests expect exactly one.
    /// </summary>
    string Panel() => string.Join(",", new[] { ui.noEnter, ui.noInet, ui.results, ui.loading }.Where(p => p.activeSelf).Select(p => p.name));

    /// <summary>
    /// Every field is wired while the root is inactive, so the scripts' activation callbacks run
    /// only after all references are set. Host.Step then runs Start, and Listen comes last.
    /// </summary>
    void Build() {
        GameObject go = Inactive("League");
        ui = go.AddComponent<LeagueUI>();
        ui.noEnter = Inactive("noEnter");
        ui.noInet = Inactive("noInet");
        ui.results = Inactive("results");
        ui.loading = Inactive("loading");
        ui.loadingListIndicator = Inactive("spinner");
        ui.mainMenuPosition = ui.loseMenuPosition = R("a");
        data = go.AddComponent<LeagueDataUI>();
        data.timeLeftText = T();
        data.dayNumText = T();
        data.listDayNumText = T();
        data.indicatorRoot = R("i");
        data.upIndicator = Inactive("up");
        data.downIndicator = Inactive("down");
        data.noChangeIndicator = Inactive("same");
        data.miniLeagueList = Rows(3);
        full = go.AddComponent<LeagueListUI>();
        full.listItemPrefab = Host.Prefab("row");
        // Each list row is 10 high, which is what the list height checks below count in.
        Row(full.listItemPrefab).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 10);
        full.rewardItemPrefab = Host.Prefab("tier");
        var tier = full.rewardItemPrefab.AddComponent<RewardListItem>();
        tier.coinsText = Child<Text>(full.rewardItemPrefab, "coins");
        tier.medalsText = Child<Text>(full.rewardItemPrefab, "medals");
        full.listRoot = Add<VerticalLayoutGroup>("list").GetComponent<RectTransform>();
        full.medalDisplay = T();
        global = go.AddComponent<GlobalListUI>();
        global.rows = Rows(4);
        global.placeText = T();
        reward = go.AddComponent<LeagueRewardUI>();
        reward.rewardCoinsText = T();
        reward.rewardMedalsText = T();
        reward.rewardPlaceText = T();
        go.AddComponent<NavigationManager>();
        pop = go.AddComponent<MenuPopUpManager>();
        pop.leagueReward = Inactive("reward popup");
        go.AddComponent<MenuManager>();
        m = go.AddComponent<LeagueManager>();
        go.SetActive(true);
        Host.Step();
        Listen();
    }

    [Fact]
    public void AcceptedLeagueShowsRankingsAndPaysRewards() {
        // User holds place 4 of 5; the mini list shows the user with the two above. The full list
        // has 5 players plus 2 reward tiers, so 7 rows × 10 = 70.
        Build();
        m.AcceptLeague("Bob");
        Assert.Equal("loading", Panel());
        Assert.Equal(Msg("Bob", 0), sent);
        // 5430000 ms is 1h 30.5m ago, so 24h minus that leaves 22h 29.5m, shown as "22h 29m".
        long stamp = Now - 5430000;
        Put("users/" + U, D("leagueId", "L1", "timestamp", stamp));
        Put("leagues/L1", Rank("a", 60, "b", 50, "c", 40, U, 30, "d", 20));
        Assert.Equal("results", Panel());
        Assert.Equal("2b 3c 4" + U + "", Show(data.miniLeagueList));
        Assert.True(data.noChangeIndicator.activeSelf);
        Assert.Equal("$2000 1a 2b 3c $500 4" + U + " 5d", Show(full.listRoot));
        Assert.Equal(70, full.listRoot.sizeDelta.y);
        // Raising the score to 55 lifts the user from 4th to 2nd, so the up indicator shows.
        Put("leagues/L1/" + U + "/score", 55);
        Assert.Equal("1a 2" + U + " 3b", Show(data.miniLeagueList));
        Assert.True(data.upIndicator.activeSelf);
        // With c and d removed the user stays 2nd, so the indicator returns to no change. The list
        // shrinks to one tier plus 3 players, 4 × 10 = 40.
        Put("leagues/L1/c", null);
        Put("leagues/L1/d", null);
        Assert.True(data.noChangeIndicator.activeSelf);
        Assert.Equal("$2000 1a 2" + U + " 3b", Show(full.listRoot));
        Assert.Equal(40, full.listRoot.sizeDelta.y);
        Put("global", Rank("a", 900, U, 500, "z", 100));
        Assert.Equal("1a 2" + U + " 3z", Show(global.rows));
        Assert.Equal("2", global.placeText.text);
        // Whole days from that constant to the league stamp, counted from 1.
        Assert.Equal("# " + ((stamp - 1514764800000) / Day + 1), data.dayNumText.text);
        Assert.Equal("22h 29m", data.timeLeftText.text);
        m.ChangeName("Zed");
        m.ReportGame(77);
        // Run(1.1f) is 55 frames of 0.02; the report is checked only after them, carrying the new
        // name.
        Host.Run(1.1f);
        Assert.Equal(Msg("Zed", 77), sent);

        Put("reward/" + U + "/r1", D("coins", 500, "medals", 1, "place", 2, "timestamp", Now));
        Assert.True(pop.leagueReward.activeSelf);
        Assert.Equal("2", reward.rewardPlaceText.text);
        Assert.Equal("1", full.medalDisplay.text);
        pop.GoBack();
        EventManager.TriggerEvent(Events.StartGame);
        // A reward arriving during a game shows no popup but still credits coins: 500 + 200 = 700.
        Put("reward/" + U + "/r2", D("coins", 200, "medals", 0, "place", 5, "timestamp", Now));
        Assert.False(pop.leagueReward.activeSelf);
        Assert.Equal(700, StoreInventory.GetItemBalance(TrafficAssets.COIN_CURRENCY.ItemId));
        EventManager.TriggerEvent(Events.PlayerDeath);
        // After the game ends the held reward is shown once; a second call after closing it shows
        // nothing.
        m.ShowRewardPopUp();
        Assert.True(pop.leagueReward.activeSelf);
        pop.GoBack();
        m.ShowRewardPopUp();
        Assert.False(pop.leagueReward.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SignInOrDatabaseFailureShowsError(bool offline) {
        Build();
        // Offline fails the sign-in itself; online, the read of the user's record is failed
        // instead. Both must end on the noInet panel.
        FirebaseAuth.DefaultInstance.offline = offline;
        m.AcceptLeague("Bob");
        if (!offline) {
            FirebaseDatabase.DefaultInstance.RaiseError("users/" + U, "denied");
        }
        Assert.Equal("noInet", Panel());
        FirebaseAuth.DefaultInstance.offline = false;
        m.Relogin();
        Assert.Equal("loading", Panel());
        Assert.Equal(Msg("Bob", 0), sent);
    }

    [Fact]
    public void AcceptedBeforeStartsAndReportsZeroOncePerOverdueStamp() {
        // A name stored before the scene starts lets the manager join by itself, yet nothing is
        // sent until a game is reported.
        Storage.SetLeagueName("Bob");
        Build();
        Assert.Null(sent);
        // Every call plays a 40; the argument is only the score expected in the sent message.
        void Report(int score) {
            m.ReportGame(40);
            Host.Run(1.1f);
            Assert.Equal(Msg("Bob", score), sent);
        }
        Report(40);
        // A stamp more than a day old makes the next report send 0 and the countdown read "0h 0m".
        // The report after that sends the real score again.
        Put("users/" + U, D("leagueId", "L1", "timestamp", Now - Day - 60000));
        Report(0);
        Assert.Equal("0h 0m", data.timeLeftText.text);
        Report(40);
        // A new overdue stamp triggers one more zero report.
        Put("users/" + U + "/timestamp", Now - Day - 1000);
        Report(0);
    }

    /// <summary>
    /// A reward dated the given number of days in the past; negative days put it in the future.
    /// </summary>
    static object Prize(long coins, double days) => D("coins", coins, "medals", 0L, "place", 1L, "timestamp", Now - (long)(days * Day));

    [Theory]
    [InlineData(3.5, true)]
    [InlineData(4.5, false)]
    [InlineData(-2.5, false)]
    public void FirstRunPaysTheNewestRecentRewardAndNoneTwice(double days, bool paid) {
        var got = new List<long>();
        // Of a (6 days), b (days) and c (10 days), a first run pays only b, and only at 3.5 days
        // old. Neither 4.5 days nor a future stamp is paid.
        var rewards = D("a", Prize(100, 6), "b", Prize(200, days), "c", Prize(300, 10));
        new LeagueRewards((c, m, p) => got.Add(c)).Update(rewards);
        Assert.Equal(paid ? new long[] { 200 } : new long[0], got);
        rewards["d"] = Prize(400, 20);
        // A fresh instance seeing the same set plus d pays only d, despite its 20-day age. The
        // expectation is that already-seen rewards are never paid again, even across instances.
        new LeagueRewards((c, m, p) => got.Add(c)).Update(rewards);
        Assert.Equal(paid ? new long[] { 200, 400 } : new long[] { 400 }, got);
    }

    [Fact]
    public void LeagueTestScreenShowsTheLeague() {
        Put("users/" + U, D("leagueId", "L7", "timestamp", Now));
        Put("leagues/L7", Rank("a", 9, U, 4));
        Put("reward/" + U + "/r1", D("coins", 50));
        GameObject go = Inactive("Test");
        go.AddComponent<LeagueTest>();
        var screen = go.AddComponent<Interface>();
        screen.userIdText = T();
        screen.leagueIdText = T();
        screen.leagueDataText = T();
        screen.rewardText = T();
        go.SetActive(true);
        // Steps up to 500 frames with 10 ms real sleeps, stopping once the reward text is filled.
        for (int i = 0; i < 500 && string.IsNullOrEmpty(screen.rewardText.text); i++) {
            Host.Step();
            Thread.Sleep(10);
        }
        Assert.Equal(U + " L7", screen.userIdText.text + " " + screen.leagueIdText.text);
        // Entries are listed as name: score, with the user's entry marked by an arrow.
        Assert.Equal("a: 9\n-->" + U + ": 4\n", screen.leagueDataText.text);
        Assert.Equal("{\"r1\":{\"coins\":50}}", screen.rewardText.text);
        Listen();
        screen.PlayClick(25);
        // No league name was ever set here, so the click is sent under the name Player.
        Assert.Equal(Msg("Player", 25), sent);
    }
}
