/*
 * Builds a lane of sixteen traffic cars around the player's spawn point and hands it to
 * DistanceMaintainer. Each player spawn stops the maintainer, destroys the old cars and creates
 * new ones from CarRepository. A coroutine then places the rear half behind a free zone around the
 * player and the front half ahead of it, one car per frame. After placement the creator moves just
 * ahead of the front car and the maintainer is given the carLane list, which runs from the
 * rearmost car at index 0 to the frontmost at the last index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CarLaneCreator : MonoBehaviour {
    /// <summary>
    /// Passed to DistanceMaintainer.MaintainDistance together with margin once placement has
    /// finished.
    /// </summary>
    public float distance = 40;
    /// <summary>
    /// Gap along x between the front car and the spot where MoveSelf puts the creator.
    /// </summary>
    float initialHeadStart = 10;
    /// <summary>
    /// Cars per lane; RecreateCarLane splits them at carCount/2, so 8 go behind the player and 8
    /// ahead.
    /// </summary>
    static int carCount = 16;
    /// <summary>
    /// Upper bound of the random bumper-to-bumper gap; each gap is drawn from [maxSafeDist/2,
    /// maxSafeDist], here 1.5 to 3.
    /// </summary>
    static float maxSafeDist = 3;
    static float margin = 20;
    List<GameObject> carLane;
    Transform parentTransform;
    Vector3 playerPosition;
    Vector3 carBasePosition;
    DistanceMaintainer distanceMantainer;
    /// <summary>
    /// Gate that PlaceCars waits on; RecreateCarLane sets it to true right after DestroyCarLane,
    /// before the coroutine starts.
    /// </summary>
    bool clearComplete = false;
    void Awake() {
        distanceMantainer = GetComponent<DistanceMaintainer>();
        parentTransform = new GameObject() {
            name = "Cars",
        }.transform;
        carLane = new List<GameObject>(25);
        // Captured once here, so cars take this y and z even if the creator moves later.
        carBasePosition = transform.position;
    }
    public void OnPlayerCarCreate(RebornStruct reborn) {
        playerPosition = reborn.position;
        // The maintainer is stopped before the list is destroyed and refilled, and is restarted
        // only at the end of PlaceCars.
        distanceMantainer.Stop();
        RecreateCarLane();
    }
    void RecreateCarLane() {
        clearComplete = false;
        DestroyCarLane();
        clearComplete = true;
        for (int i = 0; i < carCount; i++) {
            CreateCar();
        }
        StartCoroutine(PlaceCars(carCount/2));
    }
    public GameObject CreateCar(int index = -1) {
        GameObject car = CarRepository.CreateCar();
        car.transform.parent = parentTransform;
        if (index == -1) {
            carLane.Add(car);
        } else {
            carLane.Insert(index, car);
        }
        return car;
    }
    /// <summary>
    /// removes Car
    /// </summary>
    public void RemoveCar(bool frontCar) {
        // Front means the last index and rear means index 0. The creator sits ahead of the front
        // car (see MoveSelf), so removing the front car pulls the creator back by that car's full
        // length, halfSize * 2.
        int index = frontCar ? carLane.Count - 1 : 0;
        GameObject car = carLane[index];
        carLane.RemoveAt(index);
        if (frontCar) {
            transform.position -= new Vector3(car.GetComponent<DistanceCache>().halfSize * 2, 0);
        }
        Destroy(car);
    }
    /// <summary>
    /// Takes Car from lane and puts it at position to the otherside ( + -)
    /// </summary>
    /// <param name="toFront">Put car to Lead</param>
    public GameObject CycleCars(bool toFront) {
        // toFront moves the rear car at index 0 to the end; otherwise the last car moves to index
        // 0. Only the list order changes, and the returned car keeps its position.
        GameObject car;
        if (toFront) {
            car = carLane[0];
            carLane.RemoveAt(0);
            carLane.Add(car);
            return car;
        }
        car = carLane[carLane.Count-1];
        carLane.RemoveAt(carLane.Count-1);
        carLane.Insert(0,car);
        return car;
    }
    public void DestroyCarLane() {
        for (int i = 0; i < carLane.Count; i++) {
            Destroy(carLane[i]);
        }
        carLane.Clear();
    }
    IEnumerator PlaceCars(int halfIndex) {
        // Example: with the player at x = 0 and a playerCarSize of 4, the free zone runs from -18
        // to 12; front cars start after 12 and rear cars end before -18.
        float playerZoneEnd = playerPosition.x + 12;
        float playerZoneStart = playerPosition.x + CarStateMachine.playerCarSize / 2 - 20;
        yield return new WaitUntil(() => clearComplete);
        // Front half first, then rear half; each nested coroutine places one car per frame, so the
        // lane fills over several frames before MoveSelf and MaintainDistance run.
        yield return StartCoroutine(PlaceCarsAfter(halfIndex, playerZoneEnd));
        yield return StartCoroutine(PlaceCarsBefore(halfIndex, playerZoneStart));
        MoveSelf();
        distanceMantainer.MaintainDistance(distance, margin, carLane);
    }
    IEnumerator PlaceCarsBefore(int halfIndex, float playerZoneStart) {
        GameObject car;
        float privCarHalfSize;
        float pos;
        car = carLane[halfIndex - 1];
        privCarHalfSize = CarHalfSize(car);
        // The front bumper of the first rear car touches playerZoneStart, and each following car
        // goes further back.
        pos = playerZoneStart - privCarHalfSize;
        PlaceCarAtPosition(car, pos);
        for (int i = halfIndex - 2; i >= 0; i--) {
            car = carLane[i];
            float curCarHalfSize = CarHalfSize(car);
            //position to next car to put
            pos -= Random.Range(maxSafeDist / 2, maxSafeDist) + privCarHalfSize + curCarHalfSize;
            PlaceCarAtPosition(car, pos);
            privCarHalfSize = curCarHalfSize;
            yield return null;
        }
    }
    IEnumerator PlaceCarsAfter(int halfIndex, float playerZoneEnd) {
        GameObject car;
        float privCarHalfSize;
        float pos;
        car = carLane[halfIndex];
        privCarHalfSize = CarHalfSize(car);
        // Example: with playerZoneEnd 12 and a half size of 2, the first centre is 14; a next car
        // of half size 1.5 with a gap of 2 sits at 14 + 2 + 2 + 1.5 = 19.5, leaving 2 between
        // bumpers.
        pos = playerZoneEnd + privCarHalfSize;
        PlaceCarAtPosition(car, pos);
        for (int i = halfIndex + 1; i < carLane.Count; i++) {
            car = carLane[i];
            float curCarHalfSize = CarHalfSize(car);
            //position to next car to put
            pos += Random.Range(maxSafeDist/2, maxSafeDist) + privCarHalfSize + curCarHalfSize;
            PlaceCarAtPosition(car, pos);
            privCarHalfSize = curCarHalfSize;
            yield return null;
        }
    }
    public float CarHalfSize(GameObject car) {
        return car.GetComponent<DistanceCache>().halfSize;
    }
    /// <summary>
    /// Moves creator forward
    /// </summary>
    void MoveSelf() {
        GameObject lastCar = carLane[carLane.Count - 1];
        // Uses the last list entry, which is the frontmost car after placement; the lane must not
        // be empty.
        transform.position = lastCar.transform.position + new Vector3(initialHeadStart, 0);
    }
    public void PlaceCarAtPosition(GameObject car, float posX) {
        Vector3 pos = carBasePosition;
        // Only x changes, and the car is activated here, so each car shows up as it is placed.
        pos.x = posX;
        car.transform.position = pos;
        car.SetActive(true);
    }
}
