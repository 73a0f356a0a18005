/*
 * Spawns oncoming cars ahead of the player in three lanes while a game runs. On StartGame a
 * coroutine checks every 0.1 s whether enough distance has built up since the last release,
 * counting the stall's own travel plus an assumed car speed of 9 per second. When it has, a
 * pattern of one or two lanes is chosen, and each lane's car spawns after its own random delay.
 * PlayerMove events push the stall forward so it stays at least minDistance ahead of the player, a
 * player respawn destroys the spawned cars and moves the stall ahead again, and PlayerDeath ends
 * the spawning loop.
 */
using UnityEngine;
using System.Collections;
public class CarStall : MonoBehaviourEvent {
    public float spawnDistance;
    public float minSpawnDistance;
    public float spawnDistanceCoeff;
    public float minDistance;
    public float minDiffTime;
    public float maxDiffTime;
    Transform parentTransform;
    Vector3 leftPosition = new Vector3 (0,0,-4);
    Vector3 rightPosition = new Vector3 (0, 0, 4);
    Vector3 centerPosition = new Vector3 (0, 0, 0);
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
        // enableSpawning is read once per 0.1 s tick, so the loop ends on the tick after
        // PlayerDeath; delayed releases that have already started still spawn.
        while (enableSpawning) {
            float curSpawnDistance = spawnDistance;
            yield return new WaitForSeconds(0.1f);
            timeDiff = Time.time - lastReleaseTime;
            posX = transform.position.x;
            posDiff = posX - lastReleasePos;
            // The required gap shrinks as the stall travels along x, clamped to [minSpawnDistance,
            // 100]; e.g. spawnDistance 50, coeff 0.01 and x = 1000 give 40, so with the stall
            // standing still a release comes after about 40 / 9 = 4.4 s.
            curSpawnDistance = Mathf.Clamp(spawnDistance - posX * spawnDistanceCoeff, minSpawnDistance, 100);

            if (posDiff + minCarSpeed * timeDiff > curSpawnDistance) {
                ReleaseRandomPattern();
                lastReleaseTime = Time.time;
                lastReleasePos = transform.position.x;
            }
        }
    }
    void ReleaseRandomPattern() {
        // Case numbers combine as bits, 1 right, 2 center and 4 left, so 3, 5 and 6 are two-lane
        // pairs; any other value releases nothing.
        switch (rndGen.GenerateRandom()) {
            case 1: {
                StartCoroutine(DiffTimeRelease(rightPosition));
                break;
            }
            case 2: {
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;
            }
            case 3: {
                StartCoroutine(DiffTimeRelease(rightPosition));
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;
            }
            case 4: {
                StartCoroutine(DiffTimeRelease(leftPosition));
                break;
            }
            case 5: {
                StartCoroutine(DiffTimeRelease(leftPosition));
                StartCoroutine(DiffTimeRelease(rightPosition));
                break;
            }
            case 6: {
                StartCoroutine(DiffTimeRelease(leftPosition));
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;
            }
            default: return;
        }
    }
    IEnumerator DiffTimeRelease(Vector3 position) {
        // Each lane draws its own delay, so the two cars of a pair arrive staggered.
        float diffTime = Random.Range(minDiffTime, maxDiffTime);
        yield return new WaitForSeconds(diffTime);
        // The position is read after the wait, so the car appears relative to where the stall is
        // at that moment.
        ReleaseCar(transform.position + position);
    }
    void ReleaseCar(Vector3 position) {
        GameObject car = CarRepository.CreateBackwardCar(position, parentTransform);
        car.GetComponent<CarStateMachine>().OnGameStart();
    }
    public void OnPlayerCarCreate(RebornStruct reborn) {
        DestroyCars();
        Vector3 pos = transform.position;
        // Puts the stall minDistance + 5 ahead of the respawned player on x, keeping its y and z.
        pos.x = reborn.position.x + minDistance + 5;
        transform.position = pos;
    }
    void OnPlayerDeath() {
        enableSpawning = false;
    }
 
    void OnPlayerMove(float posX) {
        // Each PlayerMove event while the player is within minDistance shifts the stall 2 units
        // along its own x axis; nothing here moves it back.
        if (posX > transform.position.x - minDistance) {
            transform.Translate(2, 0, 0);
        }
    }
	public void DestroyCars () {
        if (parentTransform != null) {
            for (int i = 0; i < parentTransform.childCount; i++) {
                Destroy(parentTransform.GetChild(i).gameObject);
            }
        }
	}
}
