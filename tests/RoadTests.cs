/*
 * Tests road generation, missions, towns, weather and the SphincterManager transition on a
 * scripted scene. Road builds one mission prefab with a trigger and a billboard, a set of Town
 * components that each have a base block, two road sections and missions at given places, and then
 * RoadCreator, TownManager and MissionManager, and steps once so that startup runs. Move sends
 * PlayerMove events and steps so the road can grow. Enter fakes a car driving into a section's
 * mission trigger. Heard records the payloads of one event, so tests can check what was raised and
 * how often.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoadTests : SceneTest {
    /// <summary>
    /// It registers in Awake, so e must be set while the object is still inactive, which is why Ear
    /// builds it that way.
    /// </summary>
    class Heard<T> : MonoBehaviourEvent {
        public Events e;
        public List<T> got = new List<T>();
        void Awake() {
            RegisterEvents(new KGEvent<T>(e, got.Add));
        }
    }

    static GameObject Section(string name) {
        GameObject s = Host.Prefab(name);
        new GameObject("NextPosition").transform.SetParent(s.transform);
        // Every section ends 10 units ahead, so consecutive sections sit at x = 0, 10, 20 and so
        // on.
        s.transform.Find("NextPosition").localPosition = new Vector3(10, 0, 0);
        return s;
    }

    internal static RoadCreator Road(int towns, int openNext, params int[] places) {
        Add<MenuManager>("Menu");
        GameObject m = Section("Mission");
        Child<MissionCompleteTrigger>(m, "Trigger");
        Bilboard b = Child<Bilboard>(m, "Board");
        b.missionText = Child<Text>(b.gameObject, "Text");
        b.rewardText = Child<Text>(b.gameObject, "Reward");
        GameObject road = Inactive("Road");
        for (int t = 0; t < towns; t++) {
            Town town = road.AddComponent<Town>();
            town.baseBlockPrefabs = new[] { Section("Base") };
            town.roadPrefabs = new[] { Section("A"), Section("B") };
            // Reward and text come from town t and mission i: town 1, mission 1 gives reward 120
            // and text M11.
            town.missions = places.Select((p, i) => new Mission { prefab = m, placeIndex = p, reward = 10 * (i + 1) + 100 * t, Disc = "M" + (10 * t + i) }).ToArray();
            town.openNextTown = openNext;
        }
        RoadCreator rc = road.AddComponent<RoadCreator>();
        rc.spawnDistance = 25;
        rc.baseBlockPos = new GameObject("Blocks").transform;
        road.AddComponent<TownManager>();
        road.AddComponent<MissionManager>();
        road.SetActive(true);
        Host.Step();
        return rc;
    }

    static void Move(float x, int times = 1) {
        for (int i = 0; i < times; i++) {
            EventManager.TriggerEvent<float>(Events.PlayerMove, x);
        }
        Host.Step();
    }

    static void Enter(Transform section, string tag = "Player") {
        GameObject car = new GameObject("Car") { tag = tag };
        // The trigger gets the collider through SendMessage, and six steps let its follow-up
        // frames finish.
        section.GetComponentInChildren<MissionCompleteTrigger>().gameObject.SendMessage("OnTriggerEnter", car.AddComponent<Collider>());
        Host.Step(6);
    }

    static Heard<T> Ear<T>(Events e) {
        Heard<T> h = Inactive("Ear").AddComponent<Heard<T>>();
        h.e = e;
        h.gameObject.SetActive(true);
        return h;
    }

    static Text Board(Transform b, int i) {
        // Reads the mission text of the billboard inside the road child at index i.
        return b.GetChild(i).GetComponentInChildren<Bilboard>().missionText;
    }

    [Fact]
    public void RoadGrowsNearTheEndWithMissionsAtTheirPlace() {
        Transform b = Road(1, 9, 1, 3).baseBlockPos;
        Assert.Equal("Base(Clone)", b.GetChild(0).name);
        Move(0, 5);
        // Base plus three road sections fill the 25-unit spawn distance; moving to 10 adds a
        // fifth.
        Assert.Equal(4, b.childCount);
        Move(10);
        Assert.Equal(5, b.childCount);
        for (int i = 0; i < 5; i++) {
            Assert.Equal(10f * i, b.GetChild(i).position.x);
            // Child 0 is the base, so place p lands at child p + 1: places 1 and 3 become children
            // 2 and 4.
            Assert.Equal(i % 2 == 0 && i > 0, b.GetChild(i).name == "Mission(Clone)");
        }
        Assert.Equal(0, b.GetChild(2).GetComponentInChildren<MissionCompleteTrigger>().missionIndex);
        Assert.Equal(1, b.GetChild(4).GetComponentInChildren<MissionCompleteTrigger>().missionIndex);
        // The second mission's board shows the current mission's text M0 and its reward of 10.
        Assert.Equal("M0", Board(b, 4).text);
        Assert.Equal("10", b.GetChild(4).GetComponentInChildren<Bilboard>().rewardText.text);
        EventManager.TriggerEvent(Events.SoftRestart);
        Host.Step();
        // SoftRestart removes everything but the base block.
        Assert.Equal(1, b.childCount);
    }

    // Starts in the saved town 1, then restarts into town 0: each shows and pays its own mission.
    [Fact]
    public void MissionBelowCurrentIsDisabledInTheSavedTown() {
        Storage.SetCurTownInd(1);
        Storage.SetCurMissionInTown(1, 1);
        Transform b = Road(2, 9, 0, 1).baseBlockPos;
        Heard<int> h = Ear<int>(Events.MissionTrigger);
        Move(0, 2);
        // The saved mission is 1 of town 1, so the first board shows M11.
        Assert.Equal("M11", Board(b, 1).text);
        Enter(b.GetChild(1));
        Enter(b.GetChild(2), "Car");
        // Entering mission 0, which is below the current one, and a car not tagged Player raise
        // nothing; only the current mission fires and pays 120.
        Enter(b.GetChild(2));
        Assert.Equal(new[] { 1 }, h.got);
        Assert.Equal(120, TrafficAssets.COIN_CURRENCY.GetBalance());
        Storage.SetCurTownInd(0);
        EventManager.TriggerEvent(Events.SoftRestart);
        Move(0, 2);
        Assert.Equal("M0", Board(b, 1).text);
        Enter(b.GetChild(1));
        // Back in town 0 the first mission is current again and pays 10, for 130 in all.
        Assert.Equal(130, TrafficAssets.COIN_CURRENCY.GetBalance());
    }

    [Theory]
    [InlineData(3, 5)]
    [InlineData(4, 3)]
    [InlineData(0, 0)]
    public void SingleMissionRepeatsOnlyInTowns3And4(int town, int every) {
        Storage.SetCurTownInd(town);
        Transform b = Road(5, 9, 0).baseBlockPos;
        for (int i = 1; i <= 10; i++) {
            Move(10 * i);
        }
        Assert.Equal(11, b.childCount);
        for (int k = 1; k <= 10; k++) {
            // The lone mission recurs every 5th section in town 3 and every 3rd in town 4, and
            // none of children 1 to 10 is a mission in town 0.
            Assert.Equal(every > 0 && k % every == 0, b.GetChild(k).name == "Mission(Clone)");
        }
    }

    [Fact]
    public void OnlyCurrentMissionPaysAndNextTownIsGrantedOnce() {
        Transform b = Road(2, 1, 0, 1).baseBlockPos;
        Heard<bool> alert = Ear<bool>(Events.ChangeTownAlertStatus);
        Move(0, 2);
        Enter(b.GetChild(2));
        // Mission 1 is not current, so entering it pays nothing.
        Assert.Equal(0, TrafficAssets.COIN_CURRENCY.GetBalance());
        EventManager.TriggerEvent<int>(Events.MissionTrigger, 0);
        Enter(b.GetChild(1));
        Assert.Equal(10, TrafficAssets.COIN_CURRENCY.GetBalance());
        Assert.Equal(1, AchvManager.Instance.GetCount(AchvType.Missions));
        Assert.Equal(1, Storage.GetCurMissionInTown(0));
        Assert.Equal("M1", Board(b, 2).text);
        // openNext is 1, so finishing one mission grants town 1.
        Assert.Equal(1, TrafficAssets.GetTowns()[1].GetBalance());
        Enter(b.GetChild(2));
        Assert.Equal(30, TrafficAssets.COIN_CURRENCY.GetBalance());
        Assert.Equal("You've completed all missions!", Board(b, 1).text);
        Assert.Equal("0", b.GetChild(1).GetComponentInChildren<Bilboard>().rewardText.text);
        // Finishing the last mission pays 20 more but does not grant town 1 again, and the alert
        // is raised only once.
        Assert.Equal(1, TrafficAssets.GetTowns()[1].GetBalance());
        Assert.Equal(new[] { true }, alert.got);
    }
}

public class WeatherTests : SceneTest {
    [Theory]
    [InlineData(5, true, "rain")]
    [InlineData(0, true, "snow")]
    [InlineData(2, true, null)]
    [InlineData(5, false, null)]
    public void OneWeatherOnRainOrSnowByTown(int town, bool enabled, string extra) {
        Storage.SetCurTownInd(town);
        Storage.SetWeatherSettings(enabled);
        // Exactly one of these five objects must be active after each restart.
        GameObject[] all = new[] { "w0", "w1", "w2", "rain", "snow" }.Select(Inactive).ToArray();
        WeatherManager w = Inactive("Weather").AddComponent<WeatherManager>();
        w.weather0 = new[] { all[0] };
        w.weather1 = new[] { all[1] };
        w.weather2 = new[] { all[2] };
        w.rain = new[] { all[3] };
        w.snow = new[] { all[4] };
        w.gameObject.SetActive(true);
        Host.Step();
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 60; i++) {
            seen.Add(Assert.Single(all, g => g.activeSelf).name);
            EventManager.TriggerEvent(Events.SoftRestart);
        }
        string on = Assert.Single(all, g => g.activeSelf).name;
        // Sixty restarts must show w0, w1 and w2, plus rain in town 5 or snow in town 0 when
        // weather is enabled; the sort puts w-names first.
        Assert.Equal(new[] { "w0", "w1", "w2", extra }.Where(n => n != null), seen.OrderBy(n => n[0] == 'w' ? 0 : 1).ThenBy(n => n));
        w.SetNormalWeather();
        Assert.Equal("w0", Assert.Single(all, g => g.activeSelf).name);
        w.ReturnLastWeather();
        // ReturnLastWeather brings back the weather that was active before SetNormalWeather
        // switched to w0.
        Assert.Equal(on, Assert.Single(all, g => g.activeSelf).name);
    }
}

public class SphincterTests : SceneTest {
    [Fact]
    public void CloseOpenShrinksShowsBackgroundThenGrowsAndHides() {
        SphincterManager s = Inactive("Iris").AddComponent<SphincterManager>();
        GameObject img = s.sphincterImage = Inactive("Image");
        GameObject bg = s.bgImage = Inactive("Bg");
        s.gameObject.SetActive(true);
        s.CloseOpen();
        Assert.True(img.activeSelf);
        List<float> scale = new List<float>();
        List<bool> shown = new List<bool>();
        for (int i = 0; i < 150; i++) {
            Host.Step();
            scale.Add(img.transform.localScale.x);
            shown.Add(bg.activeSelf);
        }
        // The scale reaches exactly 0.2 somewhere in steps 18 to 22.
        int low = scale.IndexOf(0.2f);
        Assert.InRange(low, 18, 22);
        // Each pair of neighbouring steps before the low point must shrink; from the low point on,
        // the scale never shrinks.
        Assert.True(scale.Take(low).Zip(scale.Skip(1)).All(p => p.First > p.Second));
        Assert.True(scale.Skip(low).Zip(scale.Skip(low + 1)).All(p => p.First <= p.Second));
        Assert.InRange(shown.Count(x => x), 9, 11);
        // The background shows for about ten steps, and only while the scale is held at 0.2.
        Assert.All(scale.Where((x, i) => shown[i]), x => Assert.Equal(0.2f, x));
        Assert.Equal(5.5f, scale.Last());
        Assert.False(img.activeSelf || bg.activeSelf);
    }
}
