/*
 * Per-town data: block and road prefabs, missions, and the mission index that unlocks the next
 * town.
 */
using UnityEngine;

[System.Serializable]
public class Town : MonoBehaviour {
	public string townName = "Town";
	public int townIndex;
	public GameObject[] baseBlockPrefabs;
	public GameObject[] roadPrefabs;
	public Mission[] missions;
	public int openNextTown;
}
