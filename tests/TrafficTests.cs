/*
 * Tests for traffic: car repositories that pick types by weight, lanes of cars kept around the
 * player, oncoming-car stalls, the car remover and the token manager that places a police car.
 * Helpers build tagged car prefabs with a fixed half size and speed, and they attach Made so that
 * every instance lands in one shared list. Live reads that list, drops destroyed cars and sorts
 * the rest rear to front by x. Most tests fire EventManager events and step the host before
 * reading positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Put on prefabs to find their instances.
/// </summary>
public class Made : MonoBehaviour {
    /// <summary>
    /// Static, so it outlives each test. The constructor clears it, and destroyed cars stay in it
    /// until then.
    /// </summary>
    public static List<GameObject> all = new List<GameObject>();

    void Awake() {
        all.Add(gameObject);
    }
}

public class TrafficTests : SceneTest {
    public TrafficTests() {
        Made.all.Clear();
    }

    static List<GameObject> Live() {
        // Destroyed Unity objects compare equal to null, so this filter drops cars removed in
        // earlier frames.
        return Made.all.Where(c => c != null).OrderBy(c => c.transform.position.x).ToList();
    }

    static float X(GameObject car) {
        return car.transform.position.x;
    }

    static float Half(GameObject car) {
        return car.GetComponent<DistanceCache>().halfSize;
    }

    /// <summary>
    /// Every car is tagged "Car", drives at speed 10 and has the given half size, which
    /// AssertSpaced uses to measure the gaps between car bodies.
    /// </summary>
    static GameObject Car(string name, float half) {
        GameObject car = Host.Prefab(name);
        car.tag = "Car";
        car.AddComponent<DistanceCache>().halfSize = half;
        car.AddComponent<CarStateMachine>().speed = 10;
        car.AddComponent<Made>();
        return car;
    }

    /// <summary>
    /// Type A has half size 1 and B has 1.5, while backward types C and D both have 1. The object
    /// stays inactive so the repository reads these fields when it wakes.
    /// </summary>
    static GameObject Traffic(params int[] p) {
        GameObject go = Inactive("Traffic");
        go.transform.position = new Vector3(0, 0, 2);
        CarRepository repo = go.AddComponent<CarRepository>();
        repo.carTypes = new[] { Car("A", 1), Car("B", 1.5f) };
        repo.backwardCarTypes = new[] { Car("C", 1), Car("D", 1) };
        repo.carProbabilities = p;
        return go;
    }

    /// <summary>
    /// Builds a lane with 50/50 weights, places the player at `x` and runs 20 frames so the cars
    /// are spawned.
    /// </summary>
    static CarLaneCreator Lane(float x) {
        CarStateMachine.playerCarSize = 4;
        GameObject go = Traffic(50, 50);
        CarLaneCreator lane = go.AddComponent<CarLaneCreator>();
        go.AddComponent<DistanceMaintainer>();
        go.SetActive(true);
        Host.Step();
        lane.OnPlayerCarCreate(new RebornStruct { position = new Vector3(x, 0, 0) });
        Host.Step(20);
        return lane;
    }

    /// <summary>
    /// Expects 16 cars at z 2. The gap between neighbouring bodies (centre distance minus both half
    /// sizes) must be 1.5 to 3, except before index `zoneAt`, where the player's zone lies. Passing
    /// 0 skips no gap, since the loop starts at 1.
    /// </summary>
    static void AssertSpaced(List<GameObject> cars, int zoneAt) {
        Assert.Equal(16, cars.Count);
        for (int i = 1; i < 16; i++) {
            Assert.Equal(2, cars[i].transform.position.z);
            if (i != zoneAt) {
                Assert.InRange(X(cars[i]) - X(cars[i - 1]) - Half(cars[i]) - Half(cars[i - 1]), 1.5f, 3f);
            }
        }
    }

    // 8 cars behind the zone (82..112), 8 ahead, then cycled rear to front as the player moves.
    [Fact]
    public void LaneIsPlacedAroundThePlayerAndKeptAroundIt() {
        CarLaneCreator lane = Lane(100);
        List<GameObject> cars = Live();
        AssertSpaced(cars, 8);
        // The player at 100 gets a clear zone from 82 to 112. The lane's own position stays 10
        // past the front car's centre.
        Assert.Equal(82f, X(cars[7]) + Half(cars[7]));
        Assert.Equal(112f, X(cars[8]) - Half(cars[8]));
        Assert.Equal(X(cars[15]) + 10, lane.transform.position.x);
        // Moving the player to 300 in steps of 5 recycles rear cars to the front, so no zone
        // remains and the whole lane ends up between 240 and 360.
        for (float p = 105; p <= 300; p += 5) {
            EventManager.TriggerEvent<float>(Events.PlayerMove, p);
        }
        cars = Live();
        AssertSpaced(cars, 0);
        Assert.InRange(X(cars[0]), 240, 300);
        Assert.InRange(X(cars[15]), 300, 360);
        // A new player car re-places the lane around 500, restoring the zone.
        lane.OnPlayerCarCreate(new RebornStruct { position = new Vector3(500, 0, 0) });
        Host.Step(20);
        AssertSpaced(Live(), 8);
        Assert.InRange(X(Live()[0]), 400, 480);
    }

    [Fact]
    public void LaneOrderRunsRearToFront() {
        CarLaneCreator lane = Lane(0);
        GameObject rear = Live()[0];
        // Both calls return the same car: true moves the rear car to the front, and false moves it
        // back.
        Assert.Same(rear, lane.CycleCars(true));
        Assert.Same(rear, lane.CycleCars(false));
        // CreateCar(0) inserts at the rear, so the next forward cycle hands it back.
        GameObject added = lane.CreateCar(0);
        Assert.Same(added, lane.CycleCars(true));
        float x = lane.transform.position.x - 2 * Half(added);
        // The two removals take the added car and the original rear car. Both are destroyed only
        // after the next step, and the lane position ends at the x computed before them.
        lane.RemoveCar(true);
        lane.RemoveCar(false);
        Assert.Same(lane.CreateCar(), lane.CycleCars(false));
        Host.Step();
        Assert.True(added == null && rear == null);
        Assert.Equal(x, lane.transform.position.x);
        Assert.Equal(16, Live().Count);
    }

    // {50,50} gives type 0 the slots 0..49; a weight of 0 gets none.
    [Theory]
    [InlineData(50)]
    [InlineData(0)]
    public void CarTypesAreDrawnFromProbabilitySlots(int weight) {
        Traffic(weight, 100 - weight).SetActive(true);
        Transform parent = new GameObject("Backward").transform;
        // Reseeding before each draw makes Random.Range inside the repository repeat the test's
        // draw. With weight 50, a draw below 50 picks type 0 (A or C). With weight 0 the second
        // type is always chosen.
        for (int s = 0; s < 400; s++) {
            Random.InitState(s);
            bool first = Random.Range(0, 100) < weight;
            Random.InitState(s);
            Assert.Equal(first ? "A(Clone)" : "B(Clone)", CarRepository.CreateCar().name);
            Random.InitState(s);
            GameObject back = CarRepository.CreateBackwardCar(Vector3.zero, parent);
            Assert.Equal(first ? "C(Clone)" : "D(Clone)", back.name);
            Assert.Same(parent, back.transform.parent);
        }
        Assert.Equal("", Log);
    }

    [Theory]
    [InlineData(new[] { 50, 50, 0 }, "carProbabilities.Length != carType.Length")]
    [InlineData(new[] { 60, 60 }, "Sum of probabilities not equal 100. now:120")]
    public void BadProbabilitiesAreLogged(int[] p, string error) {
        Traffic(p).SetActive(true);
        Assert.Equal("Error: " + error, Log.Trim());
    }

    // Oncoming cars in the lanes, driving at the player; none after death; cleared on a new car.
    [Theory]
    [InlineData(false, new[] { -4f, 0, 4 })]
    [InlineData(true, new[] { 4f, 8 })]
    public void OncomingCarsComeInTheirLanesUntilDeath(bool two, float[] lanes) {
        Traffic(50, 50).SetActive(true);
        GameObject go = Inactive("Stall");
        // dynamic lets the same field setup drive both stall types.
        dynamic stall = two ? go.AddComponent<CarStallDouble>() : (MonoBehaviour)go.AddComponent<CarStall>();
        stall.spawnDistance = 2f;
        stall.minSpawnDistance = 1f;
        stall.minDistance = 20f;
        stall.minDiffTime = 0.1f;
        stall.maxDiffTime = 0.5f;
        go.SetActive(true);
        Host.Step();
        stall.OnPlayerCarCreate(new RebornStruct { position = new Vector3(100, 0, 0) });
        EventManager.TriggerEvent(Events.StartGame);
        EventManager.TriggerEvent<float>(Events.PlayerMove, 110f);
        EventManager.TriggerEvent<float>(Events.PlayerMove, 100f);
        // After the two moves the stall sits at 127, 27 ahead of the player's car at 100.
        Assert.Equal(127f, go.transform.position.x);
        Host.Run(3);
        EventManager.TriggerEvent(Events.PlayerDeath);
        Host.Run(1);
        // Counting after death and again two seconds later shows that no car spawns after
        // PlayerDeath.
        int count = Live().Count;
        Host.Run(2);
        List<GameObject> cars = Live();
        Assert.Equal(count, cars.Count);
        // The single stall uses lanes at z -4, 0 and 4, and the double stall uses 4 and 8. All
        // cars stay between x 60 and 107, ahead of the player and moving toward it.
        Assert.Equal(lanes, cars.Select(c => (float)System.Math.Round(c.transform.position.z)).Distinct().OrderBy(z => z));
        Assert.All(cars, c => Assert.InRange(X(c), 60, 107));
        stall.OnPlayerCarCreate(new RebornStruct { position = new Vector3(300, 0, 0) });
        Host.Step();
        Assert.Empty(Live());
        // A new car at 300 clears every oncoming car and moves the stall to 325.
        Assert.Equal(325f, go.transform.position.x);
    }

    [Fact]
    public void RemoverDestroysOnlyCars() {
        CarRemover remover = Add<CarRemover>("Remover");
        Collider car = Add<Collider>("Car");
        car.gameObject.tag = "Car";
        Collider rock = Add<Collider>("Rock");
        // SendMessage calls the trigger handler directly. Destroy takes effect after the step, and
        // only the object tagged "Car" goes.
        remover.gameObject.SendMessage("OnTriggerEnter", car);
        remover.gameObject.SendMessage("OnTriggerEnter", rock);
        Host.Step();
        Assert.True(car == null);
        Assert.False(rock == null);
    }

    // The token at 75 is pruned (85 < 86), so the police car comes at 100; restart clears all,
    // and pruning starts afresh: the token at 94 is pruned (104 < 105), so the next comes at 120.
    [Fact]
    public void PoliceCarComesAtTheNearestLiveToken() {
        GameObject police = Host.Prefab("Police");
        police.AddComponent<Made>();
        GameObject go = Inactive("Tokens");
        go.AddComponent<TokenManager>().policeCar = police;
        go.SetActive(true);
        Add<Token>("T1").transform.position = new Vector3(75, 0, 5);
        Add<Token>("T2").transform.position = new Vector3(100, 0, 5);
        Add<Token>("T3").transform.position = new Vector3(200, 0, 5);
        // The step lets the new tokens reach the manager before the events are fired.
        Host.Step();
        EventManager.TriggerEvent<float>(Events.PlayerMove, 86f);
        EventManager.TriggerEvent(Events.SoftReborn);
        GameObject car = Assert.Single(Made.all);
        Assert.Equal(new Vector3(100, 0, 5), car.transform.position);
        EventManager.TriggerEvent(Events.SoftRestart);
        Host.Step();
        Assert.True(car == null);
        EventManager.TriggerEvent(Events.SoftReborn);
        // The restart also cleared the tokens, so this reborn spawns nothing. The list still holds
        // the destroyed car, which is why the next police car is at index 1.
        Assert.Single(Made.all);
        Add<Token>("T4").transform.position = new Vector3(94, 0, 5);
        Add<Token>("T5").transform.position = new Vector3(120, 0, 5);
        Host.Step();
        EventManager.TriggerEvent<float>(Events.PlayerMove, 105f);
        EventManager.TriggerEvent(Events.SoftReborn);
        Assert.Equal(new Vector3(120, 0, 5), Made.all[1].transform.position);
    }
}
