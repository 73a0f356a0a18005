/*
 * Works like the three-lane spawner, but with two lanes at z offsets 4 and 8 from the stall and an
 * even three-way choice of lane B, lane A or both. Release timing, respawn placement, forward
 * pushing and stopping on death follow the same rules. Spawned cars go under a "BackwardsCars"
 * object that this component creates for itself.
 */
using System; using System.Collections.Generic;
using UnityEngine;
using System.Collections;
public class CarStallDouble : MonoBehaviourEvent {
    public float spawnDistance;
    public float minSpawnDistance;
    public float spawnDistanceCoeff;
    public float minDistance;
    public float minDiffTime;
    public float maxDiffTime;
    Transform parentTransform;
    Vector3 laneA = new Vector3(0,0,4);
    Vector3 laneB = new Vector3(0,0,8);
    bool enableSpawning;
    float curSpeed = 0;
    float privPos = 0;
    float privTime = 0;
    RandomPattern rndGen;
    void Awake() {
        RegisterEvents(new KGEvent(Events.StartGame, StartGame),
            new KGEvent<float>(Events.PlayerMove, OnPlayerMove),
            new KGEvent(Events.PlayerDeath, OnPlayerDeath));
        parentTransform = new GameObject() {
            name = "BackwardsCars"
        }.transform;
        rndGen = new RandomPattern();
    }
    void StartGame() {
        enableSpawning = true;
        StartCoroutine(CarSpawner());
        privTime = Time.time;
        privPos = transform.position.x;
    }
    IEnumerator CarSpawner() {
        float lastReleaseTime = Time.time;
        float lastReleasePos = transform.position.x;
        float minCarSpeed = 9;
        float timeDiff = 0;
        float posDiff = 0;
        float posX = 0;
        while (enableSpawning) {
            float curSpawnDistance = spawnDistance;
            yield return new WaitForSeconds(0.1f);
            timeDiff = Time.time - lastReleaseTime;
            posX = transform.position.x;
            posDiff = posX - lastReleasePos;
            // The required gap shrinks with x and is clamped to [minSpawnDistance, 100]; a release
            // fires once the stall's travel plus 9 per elapsed second exceeds it.
            curSpawnDistance = Mathf.Clamp(spawnDistance - posX * spawnDistanceCoeff, minSpawnDistance, 100);

            if (posDiff + minCarSpeed * timeDiff > curSpawnDistance) {
                ReleaseRandomPattern();
                lastReleaseTime = Time.time;
                lastReleasePos = transform.position.x;
            }
        }
    }
    void ReleaseRandomPattern() {
        // Random is qualified because both System and UnityEngine declare it; Range(0,3) gives 0,
        // 1 or 2 with equal chance.
        switch (UnityEngine.Random.Range(0,3)) {
            case 0: {
                StartCoroutine(DiffTimeRelease(laneB));
                break;
            }
            case 1: {
                StartCoroutine(DiffTimeRelease(laneA));
                break;
            }
            case 2: {
                StartCoroutine(DiffTimeRelease(laneA));
                StartCoroutine(DiffTimeRelease(laneB));
                break;
            }
            default: return;
        }
    }

    IEnumerator DiffTimeRelease(Vector3 position) {
        float diffTime = UnityEngine.Random.Range(minDiffTime, maxDiffTime);
        yield return new WaitForSeconds(diffTime);
        ReleaseCar(transform.position + position);
    }
    void ReleaseCar(Vector3 position) {
        GameObject car = CarRepository.CreateBackwardCar(position, parentTransform);
        car.GetComponent<CarStateMachine>().OnGameStart();
    }
    public void OnPlayerCarCreate(RebornStruct reborn) {
        DestroyCars();
        Vector3 pos = transform.position;
        pos.x = reborn.position.x + minDistance + 5;
        transform.position = pos;
    }
    void OnPlayerDeath() {
        enableSpawning = false;
    }
 
    void OnPlayerMove(float posX) {
        // Pushes the stall 2 units forward per event while the player is within minDistance of it.
        if (posX > transform.position.x - minDistance) {
            transform.Translate(2, 0, 0);
        }
    }
	public void DestroyCars () {
        if (parentTransform != null) {
            // Destroy takes effect only at the end of the frame, so childCount stays fixed while
            // this loop runs.
            for (int i = 0; i < parentTransform.childCount; i++) {
                Destroy(parentTransform.GetChild(i).gameObject);
            }
        }
	}
}
