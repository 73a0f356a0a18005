/*
 * Keeps shown menu screens on a stack: ShowScreen activates and pushes, GoBack deactivates the top
 * one, and the garage check looks only at the top; HUD elements are switched separately.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Menu screens shown on top of each other; GoBack hides the top one.
/// </summary>
public class NavigationManager : MonoBehaviour {
    public GameObject[] hudElements;
    public GameObject garageMenu;
    public GameObject leagueList;
    Stack<GameObject> screens = new Stack<GameObject>();
    public void ShowScreen(GameObject screen) {
        screen.SetActive(true);
        screens.Push(screen);
    }
    public void ShowLeagueList() {
        ShowScreen(leagueList);
    }
    /// <summary>
    /// An empty stack makes Pop throw InvalidOperationException, so each GoBack needs an earlier
    /// ShowScreen.
    /// </summary>
    public void GoBack() {
        screens.Pop().SetActive(false);
    }
    public bool isInGarageMenu() {
        return screens.Count > 0 && screens.Peek() == garageMenu;
    }
    public void DisplayHUDElements(bool show) {
        foreach (GameObject element in hudElements) {
            element.SetActive(show);
        }
    }
}
