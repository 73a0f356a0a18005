using UnityEngine.UI;
/// <summary>
/// Shows the current mission's text and reward, and follows each NextMission.
/// </summary>
public class Bilboard : MonoBehaviourEvent {
    public Text missionText;
    public Text rewardText;
    void Awake() {
        RegisterEvents(new KGEvent<MissionData>(Events.NextMission, OnNextMission));
    }
    public void OnNextMission(MissionData data) {
        missionText.text = data.text;
        rewardText.text = data.reward.ToString();
    }
}
