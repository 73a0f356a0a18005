using UnityEngine;
/// <summary>
/// Raises MissionTrigger with its mission index when the player's car drives into it, unless it
/// was disabled.
/// </summary>
public class MissionCompleteTrigger : MonoBehaviour {
    public int missionIndex;
    bool isDisabled;
    public void DisableSelf() {
        isDisabled = true;
    }
    void OnTriggerEnter(Collider other) {
        if (!isDisabled && other.CompareTag("Player")) {
            EventManager.TriggerEvent<int>(Events.MissionTrigger, missionIndex);
        }
    }
}
