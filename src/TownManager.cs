/*
 * Selects the content for the current town. On Start and on SoftRestart it reloads the stored town
 * index and the town goods, logs Firebase play events when Firebase is usable, and reinitialises
 * RoadCreator. Other components read prefabs and missions through its getters, and MissionManager
 * asks it to grant towns.
 */
using UnityEngine;
using System;
using Soomla.Store;

public class TownManager : MonoBehaviourEvent {
	private int curTown;
	private Town[] townArr;
	private VirtualGood[] townGoods;

	private RoadCreator roadCreator;

	private void Awake(){
		RegisterEvents(new KGEvent(Events.SoftRestart, OnRestart));
		roadCreator = GetComponent<RoadCreator>();
		// Town components on this GameObject are indexed by their order, and townGoods is indexed
		// by the same town numbers.
		townArr = GetComponents<Town>();
	}

	void Start () {
		OnRestart();
	}

	private void OnRestart(){
		curTown = Storage.GetCurTownInd();
		townGoods = TrafficAssets.GetTowns();

		if (FirebaseCheckDependencies.canUse) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent("gameStartInTown", "town_index", curTown);
		}

		// Besides the general start event, town 3 logs playWrongTurn, town 4 logs playTwoWay, and
		// every other town logs playNormal.
		if (curTown == 3) {
			if (FirebaseCheckDependencies.canUse) {
				Firebase.Analytics.FirebaseAnalytics.LogEvent("playWrongTurn");
			}
		}
		else if(curTown == 4){
			if (FirebaseCheckDependencies.canUse) {
				Firebase.Analytics.FirebaseAnalytics.LogEvent("playTwoWay");
			}
		}
		else {
			if (FirebaseCheckDependencies.canUse) {
				Firebase.Analytics.FirebaseAnalytics.LogEvent("playNormal");
			}
		}

		roadCreator.Initialise();
	}

	public GameObject GetBaseBlock(){
		GameObject[] baseBlocks = townArr[curTown].baseBlockPrefabs;
		int randomIndex = UnityEngine.Random.Range(0, baseBlocks.Length);
		return baseBlocks[randomIndex];
	}

	public GameObject[] GetRoadPrefabs(){
		return townArr[curTown].roadPrefabs;
	}

	public Mission[] GetMissions(){
		return townArr[curTown].missions;
	}

	public int OpenNextTownIndex(){
		return townArr[curTown].openNextTown;
	}

	public int OpenTownIndex(int town){
		if(town < townArr.Length){
			return townArr[town].openNextTown;
		}

		// A town index past the end returns 100, so TryOpenTown grants nothing unless that town's
		// stored mission index reaches 100.
		return 100;
	}

	public void GiveNextTown(){
		GiveTown(curTown);
	}

	public void GiveTown(int town){
		// Grants the town after the given one. Nothing happens if that town does not exist or is
		// already owned, so repeated calls neither duplicate the good nor raise the alert again.
		int nextTownInd = town + 1;

		if(nextTownInd < townArr.Length && !hasTown(nextTownInd)){
			StoreInventory.GiveItem(townGoods[nextTownInd].ItemId, 1);
			Storage.ChangeNewTownAlert(true);
		}
	}

	private bool hasTown(int townIndex){
		return StoreInventory.GetItemBalance(townGoods[townIndex].ItemId) > 0;
	}
}
