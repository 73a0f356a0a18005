using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Menu popups shown on top of each other; GoBack hides the top one.
/// </summary>
public class MenuPopUpManager : MonoBehaviour {
    public GameObject howToPlay;
    public GameObject leagueReward;
    public GameObject thankYou;
    Stack<GameObject> popUps = new Stack<GameObject>();
    public void ShowHowToPlay() {
        Show(howToPlay);
    }
    public void ShowLeagueReward() {
        Show(leagueReward);
    }
    public void ShowThankYou() {
        Show(thankYou);
    }
    public void GoBack() {
        popUps.Pop().SetActive(false);
    }
    void Show(GameObject popUp) {
        popUp.SetActive(true);
        popUps.Push(popUp);
    }
}
