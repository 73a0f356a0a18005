/*
 * Debug panel that logs the device's reported resolutions, shows the current one in a label,
 * toggles two lights, and cycles fullscreen portrait resolutions.
 */
using UnityEngine; using UnityEngine.UI;

public class Cheats : MonoBehaviour {
    public Text text;
    public GameObject light1;
    public GameObject light2;

    int resIndex;
    void Start () {
        Debug.Log("Found Resolutions: " + Screen.resolutions.Length);
        foreach (Resolution res in Screen.resolutions) {
            Debug.Log(res);
        }
        text.text = Screen.currentResolution.ToString();
    }
    public void ToogleLight1() {
        light1.SetActive(!light1.activeSelf);
    }
    public void ToogleLight2() {
        light2.SetActive(!light2.activeSelf);
    }
    public void CycleResolutions() {
        // resIndex walks 0 → 1 → 2 → 0, setting 1080×1920, 720×1280 and 540×960 in turn.
        if (resIndex == 0) {
            Screen.SetResolution(1080, 1920, true);
            resIndex = 1;
        } else if (resIndex == 1) {
            Screen.SetResolution(720, 1280, true);
            resIndex = 2;
        } else if (resIndex == 2) {
            Screen.SetResolution(540, 960, true);
            resIndex = 0;
        }
        text.text = Screen.currentResolution.ToString();
    }

	void Update () {
	
	}
}
