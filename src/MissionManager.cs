/*
 * Tracks mission progress in the current town. SetUp reads that town's missions and its stored
 * mission index on Start and on SoftRestart, then publishes the current mission. A MissionTrigger
 * for the current index starts CompleteCurMission, which gives the coin reward, counts an
 * achievement, advances and saves the index, publishes the next mission and may unlock the next
 * town. isCompleting stays set until the index advances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;

public class MissionManager : MonoBehaviourEvent {
	private Mission[] missionArr;
	[HideInInspector]
	public int curTown;
	[HideInInspector]
	public int curMission;
	[HideInInspector]
	public string curMissionText;
	[HideInInspector]
	public int curMissionReward;

	private TownManager townManager;
	private bool isCompleting;

	private void Awake(){
		RegisterEvents(new KGEvent<int>(Events.MissionTrigger, OnMissionComplete), new KGEvent(Events.SoftRestart, OnRestart));
		townManager = GetComponent<TownManager>();
	}

	void Start () {
		SetUp();
	}

	private void SetUp(){
		missionArr = townManager.GetMissions();

		curTown = Storage.GetCurTownInd();
		curMission = Storage.GetCurMissionInTown(curTown);

		SetNewMissionText();
	}

	private void OnRestart(){
		SetUp();
	}

	private void OnMissionComplete(int missionIndex){
		// Triggers for any mission other than the current one, or for it again while it completes,
		// are ignored, so missions complete strictly in order and once.
		if (missionIndex == curMission && !isCompleting) {
			isCompleting = true;
			StartCoroutine(CompleteCurMission()); 
		}
	}

	private IEnumerator CompleteCurMission(){
		// Each step is spread over its own frame by a yield.
		yield return null;
		StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, missionArr[curMission].reward);
		yield return null;
		AchvManager.Instance.IncAchv(AchvType.Missions, 1);
		yield return null;
		// The index is advanced and saved before the text is refreshed, so the published text is
		// for the next mission.
		curMission ++;
		isCompleting = false;
		Storage.SetCurMissionInTown(curTown, curMission);
		yield return null;
		SetNewMissionText();
		yield return null;
		TryOpenNextTown();
	}

	private void TryOpenNextTown(){
		// With openNextTown 3, GiveNextTown runs once curMission reaches 3. Later completions call
		// it again, but GiveTown skips a town that is already owned.
		if (curMission >= townManager.OpenNextTownIndex()) {
			townManager.GiveNextTown();
		}
	}

	public void TryOpenTown(int town){
		// Uses the stored progress of the given town, not of the current one.
		int curMissionInThatTown = Storage.GetCurMissionInTown(town);

		if (curMissionInThatTown >= townManager.OpenTownIndex(town)) {
			townManager.GiveTown(town);
		}
	}

	private void SetNewMissionText(){
		// Past the last mission, a completion message is published with a reward of 0.
		if(curMission < missionArr.Length){
			curMissionText = missionArr[curMission].Disc;
			curMissionReward = missionArr[curMission].reward;
		} else {
			curMissionText = "You've completed all missions!";
			curMissionReward = 0;
		}
		EventManager.TriggerEvent<MissionData>(Events.NextMission, new MissionData(curMissionText, curMissionReward));
	}
}
