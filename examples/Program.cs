// The start: the engine's part of loading a scene. It builds the objects the scene would hold, with
// blank placeholder prefabs and art, runs frames and prints what the scripts show.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program {
    /// <summary>
    /// Objects that take scripts start inactive so their fields can be filled first: the GameObject
    /// stub hands a new MonoBehaviour to Host only when its object is already active, and
    /// SetActive(true) then passes them all at once.
    /// </summary>
    static GameObject Inactive(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Car types differ only by name and DistanceCache half size (2 for the Hatchback, 4 for the
    /// Lorry); all get the Car tag and speed 10.
    /// </summary>
    static GameObject CarPrefab(string name, float halfSize) {
        GameObject car = Host.Prefab(name);
        car.tag = "Car";
        car.AddComponent<DistanceCache>().halfSize = halfSize;
        car.AddComponent<CarStateMachine>().speed = 10;
        return car;
    }

    /// <summary>
    /// Every road section, the mission one included, gets a child named NextPosition at local x =
    /// 30.
    /// </summary>
    static GameObject Section(string name) {
        GameObject section = Host.Prefab(name);
        GameObject next = new GameObject("NextPosition");
        next.transform.SetParent(section.transform);
        next.transform.localPosition = new Vector3(30, 0, 0);
        return section;
    }

    static Text Label(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<Text>();
    }

    static void Main() {
        // Menu: sounds, the continue popup and the program's start (the store's catalogue).
        GameObject menu = Inactive("Menu");
        SoundManager sound = menu.AddComponent<SoundManager>();
        sound.coinSound = menu.AddComponent<AudioSource>();
        sound.buttonSound = menu.AddComponent<AudioSource>();
        sound.music = menu.AddComponent<AudioSource>();
        MenuManager menuManager = menu.AddComponent<MenuManager>();
        menuManager.popUpsManager = menu.AddComponent<PopUpsManager>();
        // Switched on last, so SoundManager, MenuManager and PopUpsManager are enabled together,
        // with their audio sources and popup manager already assigned.
        menu.SetActive(true);

        GameObject coins = Inactive("Coins");
        CoinsDisplay coinsDisplay = coins.AddComponent<CoinsDisplay>();
        coinsDisplay.textDisplay = Label(coins, "Coins text");
        coins.SetActive(true);

        // The road of the first town, with one billboard mission after two sections.
        GameObject missionPrefab = Section("Mission section");
        // Trigger and billboard are children of the mission section, so any copy of the section
        // carries its own pair; the lookups after the drive search for them under the road blocks.
        GameObject trigger = new GameObject("Trigger");
        trigger.transform.SetParent(missionPrefab.transform);
        trigger.AddComponent<MissionCompleteTrigger>();
        GameObject board = new GameObject("Billboard");
        board.transform.SetParent(missionPrefab.transform);
        Bilboard billboard = board.AddComponent<Bilboard>();
        billboard.missionText = Label(board, "Mission");
        billboard.rewardText = Label(board, "Reward");

        GameObject road = Inactive("Road");
        Town town = road.AddComponent<Town>();
        town.baseBlockPrefabs = new[] { Section("Base block") };
        town.roadPrefabs = new[] { Section("Straight"), Section("Crossing") };
        town.missions = new[] {
            new Mission { prefab = missionPrefab, placeIndex = 2, reward = 50, Disc = "Reach the billboard" },
            new Mission { prefab = missionPrefab, placeIndex = 5, reward = 80, Disc = "Reach the next billboard" },
        };
        town.openNextTown = 2;
        RoadCreator roadCreator = road.AddComponent<RoadCreator>();
        roadCreator.spawnDistance = 100;
        // Placed sections are read back from this transform: its childCount, and the first
        // Bilboard and MissionCompleteTrigger below it.
        roadCreator.baseBlockPos = new GameObject("Road blocks").transform;
        road.AddComponent<TownManager>();
        road.AddComponent<MissionManager>();
        road.SetActive(true);

        // Traffic: the player's lane.
        GameObject traffic = Inactive("Traffic");
        CarRepository repository = traffic.AddComponent<CarRepository>();
        repository.carTypes = new[] { CarPrefab("Hatchback", 2), CarPrefab("Lorry", 4) };
        // Backward traffic reuses the same array; carProbabilities pairs with carTypes index by
        // index, 70 and 30 out of 100.
        repository.backwardCarTypes = repository.carTypes;
        repository.carProbabilities = new[] { 70, 30 };
        CarLaneCreator lane = traffic.AddComponent<CarLaneCreator>();
        traffic.AddComponent<DistanceMaintainer>();
        traffic.SetActive(true);

        GameObject tapParent = new GameObject("HUD");
        GameObject tap = Inactive("Tap to start");
        tap.transform.SetParent(tapParent.transform);
        TapToStart tapToStart = tap.AddComponent<TapToStart>();
        tapToStart.tapToStartButton = new GameObject("Tap button");
        tap.SetActive(true);

        Host.Step();
        Console.WriteLine("Coins: " + coinsDisplay.textDisplay.text);

        // What the missing player car raises: it is created, controls come on, the player taps.
        lane.OnPlayerCarCreate(new RebornStruct { position = Vector3.zero });
        EventManager.TriggerEvent<RebornStruct>(Events.PlayerCarCreate, new RebornStruct { position = Vector3.zero });
        EventManager.TriggerEvent(Events.EnableControls);
        Console.WriteLine("Tap to start shown: " + tapToStart.tapToStartButton.activeSelf);
        tapToStart.TapToStartClick();
        Console.WriteLine("Game running: " + menuManager.isGameRunning);
        Host.Step(20);

        // The player's x goes 0, 5, ... 150, giving 31 PlayerMove events, each followed by one
        // frame.
        for (float x = 0; x <= 150; x += 5) {
            EventManager.TriggerEvent<float>(Events.PlayerMove, x);
            Host.Step();
        }
        // The search is depth first, so this is the billboard of the first mission section under
        // the road blocks; it is kept so it can be printed again after the mission.
        Bilboard shown = roadCreator.baseBlockPos.GetComponentInChildren<Bilboard>();
        Console.WriteLine("Road sections: " + roadCreator.baseBlockPos.childCount);
        Console.WriteLine("Billboard: " + shown.missionText.text + " (" + shown.rewardText.text + " coins)");
        Console.WriteLine("Lane spawner ahead at x = " + lane.transform.position.x);

        // The player's car drives into the mission's trigger.
        GameObject player = new GameObject("Player car") { tag = "Player" };
        MissionCompleteTrigger missionTrigger = roadCreator.baseBlockPos.GetComponentInChildren<MissionCompleteTrigger>();
        // OnTriggerEnter reaches every script on the trigger's object through SendMessage, with
        // the Player-tagged object's collider as its argument.
        missionTrigger.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<Collider>());
        Host.Step(10);
        Console.WriteLine("Mission done, coins: " + coinsDisplay.textDisplay.text);
        // The same billboard object is printed again to show its texts after the mission is done.
        Console.WriteLine("Billboard: " + shown.missionText.text + " (" + shown.rewardText.text + " coins)");
    }
}
