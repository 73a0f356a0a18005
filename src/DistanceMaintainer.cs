using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Keeps CarLaneCreator's lane around the player: as the player moves, a car too far behind goes to
/// the front and one too far ahead goes to the rear, spaced as CarLaneCreator places them.
/// </summary>
public class DistanceMaintainer : MonoBehaviourEvent {
    CarLaneCreator carLaneCreator;
    List<GameObject> carLane;
    float maxDistance;
    bool isMaintaining;
    void Awake() {
        RegisterEvents(new KGEvent<float>(Events.PlayerMove, OnPlayerMove));
        carLaneCreator = GetComponent<CarLaneCreator>();
    }
    public void Stop() {
        isMaintaining = false;
    }
    public void MaintainDistance(float distance, float margin, List<GameObject> carLane) {
        maxDistance = distance + margin;
        this.carLane = carLane;
        isMaintaining = true;
    }
    void OnPlayerMove(float playerX) {
        if (!isMaintaining) {
            return;
        }
        while (playerX - PosX(carLane[0]) > maxDistance) {
            GameObject frontCar = carLane[carLane.Count - 1];
            GameObject car = carLaneCreator.CycleCars(true);
            carLaneCreator.PlaceCarAtPosition(car, PosX(frontCar) + Gap(frontCar, car));
        }
        while (PosX(carLane[carLane.Count - 1]) - playerX > maxDistance) {
            GameObject rearCar = carLane[0];
            GameObject car = carLaneCreator.CycleCars(false);
            carLaneCreator.PlaceCarAtPosition(car, PosX(rearCar) - Gap(rearCar, car));
        }
    }
    float PosX(GameObject car) {
        return car.transform.position.x;
    }
    // The same spacing as CarLaneCreator.PlaceCars: 1.5 to 3 between the cars' edges.
    float Gap(GameObject placedCar, GameObject car) {
        return Random.Range(1.5f, 3f) + carLaneCreator.CarHalfSize(placedCar) + carLaneCreator.CarHalfSize(car);
    }
}
