/*
 * Counts down from maxTime to 0, once a second, each time it is enabled, then closes the continue
 * pop-up unless it was disabled in the meantime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class ContinueClose : MonoBehaviour {
	public int maxTime;
	public Text timeText;
	
	public MenuManager menuManager;

	bool isEnabled;
	void OnEnable () {
		Debug.Log ("ContinueTimer");
		StartCoroutine (StartTimer ());
		
		isEnabled = true;
	}
	public void OnDisable () {
		isEnabled = false;
	}
	IEnumerator StartTimer () {
		int timeLeft = maxTime;
		
		// The count includes 0, so the close comes maxTime + 1 seconds after enabling.
		while (timeLeft >= 0) {
			timeText.text = timeLeft.ToString ();
			yield return new WaitForSeconds (1); 
			timeLeft--;
		}
		if (isEnabled) {
			menuManager.ContinuePopUpClose();
		}
	}
}
