/// <summary>
/// The current mission's text and reward, as the billboards show them.
/// </summary>
public class MissionData {
    public string text;
    public int reward;
    public MissionData(string text, int reward) {
        this.text = text;
        this.reward = reward;
    }
}
