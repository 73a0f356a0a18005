/*
 * Keeps alertObject in step with the new-town alert flag: it registers for ChangeTownAlertStatus
 * events in Awake and re-reads the stored flag in onenable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertEnabler : MonoBehaviourEvent {
	public GameObject alertObject;

	private void Awake(){
		RegisterEvents(new KGEvent<bool>(Events.ChangeTownAlertStatus, ChangeAlertStatus));
	}

	// Use this for initialization
	private void Start () {

	}

	protected override void onenable(){
		ChangeAlertStatus(Storage.GetNewTownAlert());
	}

	public void ChangeAlertStatus(bool alertStatus){
		alertObject.SetActive(alertStatus);
	}
}
