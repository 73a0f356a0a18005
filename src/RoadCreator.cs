/*
 * Builds an endless road ahead of the player by chaining prefab pieces, each placed at the
 * previous piece's "NextPosition" child. Initialise must run first: it clears old pieces, loads
 * the current town's prefabs and places the base block. On each PlayerMove event, a new piece is
 * added when the player comes within spawnDistance of the last piece's end. When the piece count
 * reaches the next mission's placeIndex, a mission piece is spawned with its trigger and billboard
 * set up. Otherwise a random road piece is chosen that differs from the one just before it
 * whenever more than one exists.
 */
using UnityEngine;

public class RoadCreator : MonoBehaviourEvent
{
    public float spawnDistance;
    public Transform baseBlockPos;

    Mission[] missionPrefabs;
    GameObject[] randomPrefabs;
    GameObject basePrefab;

    /// <summary>
    /// Counts pieces spawned since the base block; compared with nextMissionAtIndex to decide when
    /// a mission piece is due.
    /// </summary>
    int curIndex;

    int nextMissionPrefabNum;
    int nextMissionAtIndex;

    GameObject lastSpawnedPrefab;
    Vector3 lastPrefabPosition;

    TownManager townManager;
    MissionManager missionManager;

    int lastRnd;


    private void Awake()
    {
        RegisterEvents(new KGBase[] { new KGEvent<float>(Events.PlayerMove, OnPlayerMove) });

        townManager = GetComponent<TownManager>();
        missionManager = GetComponent<MissionManager>();
    }
    void Start()
    {

    }

    public void Initialise()
    {
        foreach (Transform t in baseBlockPos)
        {
            Destroy(t.gameObject);
        }

        basePrefab = townManager.GetBaseBlock();
        randomPrefabs = townManager.GetRoadPrefabs();
        missionPrefabs = townManager.GetMissions();
        curIndex = 0;
        
        nextMissionPrefabNum = 0;

        // With a single mission, -1 turns off scheduled placement, and that mission's prefab is
        // used only by the town-specific repeating branches in SpawnNextPrefab.
        if (missionPrefabs.Length > 1)
            nextMissionAtIndex = missionPrefabs[nextMissionPrefabNum].placeIndex;
        else
            nextMissionAtIndex = -1;

        InitBaseBlock();
    }

    private void InitBaseBlockStatic()
    {
        lastSpawnedPrefab = Instantiate(basePrefab, baseBlockPos.position, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
        lastPrefabPosition = lastSpawnedPrefab.transform.position;
    }

    void InitBaseBlock()
    {
        // Seeds the value that the first random pick is compared against in NonRepeatingRandm.
        lastRnd = Random.Range(0, randomPrefabs.Length);

        lastSpawnedPrefab = Instantiate(basePrefab, baseBlockPos.position, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
        lastPrefabPosition = lastSpawnedPrefab.transform.position;

    }

    void OnPlayerMove(float playerPos)
    {
        //if the player is close enough to the last prefab spawn a new one
        if (lastPrefabPosition.x - playerPos < spawnDistance)
        {
            SpawnNextPrefab();
        }

    }

    void SpawnNextPrefab()
    {
        // Matches at most once per mission, because curIndex only increases.
        if (curIndex == nextMissionAtIndex)
        {
            SpawnMissionPrefab();
        }
        else if(nextMissionAtIndex == -1 && (curIndex + 1) % 5 == 0 && Storage.GetCurTownInd() == 3)
        {
            InstantiatePrefab(missionPrefabs[0].prefab);
        }
        else if (nextMissionAtIndex == -1 && (curIndex + 1) % 3 == 0 && Storage.GetCurTownInd() == 4)
        {
            InstantiatePrefab(missionPrefabs[0].prefab);
        }
        else
        {
            InstantiatePrefab(randomPrefabs[NonRepeatingRandm(randomPrefabs.Length)]);
        }

        curIndex++;
    }

    int NonRepeatingRandm(int len)
    {
        int rnd = Random.Range(0, len);

        // A repeated pick moves to the next index, wrapping around: for example, with len 4 and
        // lastRnd 3, a roll of 3 gives 0.
        if (rnd == lastRnd)
        {
            lastRnd = (rnd + 1) % len;
        }
        else
        {
            lastRnd = rnd;
        }

        return lastRnd;
    }

    void InstantiatePrefab(GameObject prefab)
    {
        Vector3 spawnPos = GetSpawnPosition();
        lastSpawnedPrefab = Instantiate(prefab, spawnPos, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
    }

    void SpawnMissionPrefab()
    {
        Mission mission = missionPrefabs[nextMissionPrefabNum];
        InstantiatePrefab(mission.prefab);
        MissionCompleteTrigger trigger = lastSpawnedPrefab.GetComponentInChildren<MissionCompleteTrigger>();
        Bilboard billboard = lastSpawnedPrefab.GetComponentInChildren<Bilboard>();
        trigger.missionIndex = nextMissionPrefabNum;

        // Missions with an index below the manager's current one are already done, so their
        // trigger is switched off.
        if (nextMissionPrefabNum < missionManager.curMission)
        {
            trigger.DisableSelf();
        }

        billboard.OnNextMission(new MissionData(missionManager.curMissionText, missionManager.curMissionReward));

        SetNextMissionIndex();
    }

    void SetNextMissionIndex()
    {
        // After the last mission, nextMissionAtIndex stays at a value curIndex has already passed,
        // so no further mission pieces appear.
        if (nextMissionPrefabNum + 1 < missionPrefabs.Length)
        {
            nextMissionPrefabNum++;
            nextMissionAtIndex = missionPrefabs[nextMissionPrefabNum].placeIndex;
        }
    }

    Vector3 GetSpawnPosition()
    {
        // Reads the previous piece, so it must run before the new one is instantiated; it also
        // updates the distance that OnPlayerMove checks.
        Vector3 pos =  lastSpawnedPrefab.transform.Find("NextPosition").position;
        lastPrefabPosition = pos;
        return pos;

    }


}
