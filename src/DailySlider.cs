using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// The daily quest panel: description, a stamp for each day reached, and the button.
/// </summary>
public class DailySlider : MonoBehaviour {
    public Text discriptionText;
    public GameObject[] stamps;
    public Button button;
    public void SetDiscription(string text) {
        discriptionText.text = text;
    }
    public void SetCurrentStamp(int day) {
        for (int i = 0; i < stamps.Length; i++) {
            stamps[i].SetActive(i < day);
        }
    }
    public void SetButtonText(string text, bool interactable) {
        button.GetComponentInChildren<Text>().text = text;
        button.interactable = interactable;
    }
}
