/*
 * Switches the league area between four mutually exclusive state panels (no entry, no connection,
 * results, loading). It places the chosen panel at the main-menu or lose-menu anchor before
 * showing it. It also toggles the list loading indicator with the loading and results states, and
 * shows or hides the daily and global tabs.
 */
using UnityEngine;

public class LeagueUI : MonoBehaviour
{
    public GameObject noEnter;
    public GameObject noInet;
    public GameObject results;
    public GameObject loading;

    public GameObject leagueList;
    public GameObject loadingListIndicator;

    public RectTransform mainMenuPosition;
    public RectTransform loseMenuPosition;

    public GameObject dailyTab;
    public GameObject globalTab;

    /// <summary>
    /// Cached in Awake so Show can move panels without repeated component lookups.
    /// </summary>
    private RectTransform noEnterRT;
    private RectTransform noInetRT;
    private RectTransform resultsRT;
    private RectTransform loadingRT;
    // Use this for initialization
    void Awake()
    {
        noEnterRT = noEnter.GetComponent<RectTransform>();
        noInetRT = noInet.GetComponent<RectTransform>();
        resultsRT = results.GetComponent<RectTransform>();
        loadingRT = loading.GetComponent<RectTransform>();
    }

    public void ShowNoEnter(bool isMainMenu)
    {
        Show(noEnter, noEnterRT, isMainMenu);
    }

    public void ShowNoInet(bool isMainMenu)
    {
        Show(noInet, noInetRT, isMainMenu);
    }

    public void ShowResults(bool isMainMenu)
    {
        Show(results, resultsRT, isMainMenu);
        loadingListIndicator.SetActive(false);
    }

    public void ShowLoading(bool isMainMenu)
    {
        Show(loading, loadingRT, isMainMenu);
        loadingListIndicator.SetActive(true);
    }

    void Show(GameObject panel, RectTransform panelRT, bool isMainMenu)
    {
        // Copies the anchor's world position, so the panel lands on the anchor whatever its parent
        // is.
        Vector3 position = isMainMenu ? mainMenuPosition.position : loseMenuPosition.position;
        panelRT.position = position;
        // Hiding after moving still leaves exactly one of the four panels active.
        HideAll();
        panel.SetActive(true);
    }

    /// <summary>
    /// Leaves leagueList, the list loading indicator and the tabs untouched.
    /// </summary>
    public void HideAll()
    {
        noEnter.SetActive(false);
        noInet.SetActive(false);
        results.SetActive(false);
        loading.SetActive(false);
    }

    public void LeagueDailySelect(bool isEnabled)
    {
        if (isEnabled)
            dailyTab.SetActive(true);
        else
            dailyTab.SetActive(false);
    }

    public void LeagueGlobalSelect(bool isEnabled)
    {
        if (isEnabled)
            globalTab.SetActive(true);
        else
            globalTab.SetActive(false);
    }

}
