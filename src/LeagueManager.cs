/*
 * Central controller for the league feature. Awake publishes this object as the static instance
 * and collects the sibling UI components. Start creates the league only if a league name was saved
 * earlier. InitLeague builds a League, routes its list, timestamp, global-list and status events
 * to the UI components, and signs in. Status changes arrive through OnStatusChange, which picks
 * the panel and shows it at the menu position last recorded by ShowUI.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class LeagueManager : MonoBehaviour
{
    NavigationManager navigationManager;
    public static LeagueManager Instance;

    League league;

    LeagueUI leagueUI;
    LeagueDataUI leagueDataUI;
    LeagueListUI leagueListUI;
    GlobalListUI globalListUI;
    LeagueRewardUI leagueRewardUI;

    LeagueStatus curStatus;

    MenuPopUpManager popUpsManager;

    /// <summary>
    /// Gates ReportGame and league creation; set from a saved name or by AcceptLeague.
    /// </summary>
    bool isLeagueEnabled;

    /// <summary>
    /// Chooses whether league panels sit at the main-menu anchor or the lose-menu anchor.
    /// </summary>
    bool isCurMainMenu = true;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        leagueUI = GetComponent<LeagueUI>();
        leagueDataUI = GetComponent<LeagueDataUI>();
        leagueListUI = GetComponent<LeagueListUI>();
        globalListUI = GetComponent<GlobalListUI>();
        leagueRewardUI = GetComponent<LeagueRewardUI>();
        navigationManager = GetComponent<NavigationManager>();
        popUpsManager = GetComponent<MenuPopUpManager>();
    }

    // Use this for initialization
    void Start()
    {
        string savedName = Storage.GetLeagueName();
        if (savedName != "")
        {
            isLeagueEnabled = true;
            InitLeague(savedName);
        }
    }

    void InitLeague(string userName, bool firstTime = false)
    {
        if (isLeagueEnabled)
        {
            Debug.Log("League Init,  firstTime: " + firstTime);
            league = new League(userName, firstTime, leagueRewardUI.RewardUpdate);

            league.onStatusChange = OnStatusChange;
            league.onListUpdate = leagueDataUI.OnListUpdate;
            // Both list views receive the same update: the three-row slice and the full list.
            league.onListUpdate += leagueListUI.OnListUpdate;
            league.onGlobalListUpdate += globalListUI.OnListUpdate;
            league.onLeagueTimestampChange = leagueDataUI.OnTimeStampUpdate;
            league.onGlobalPlaceUpdate = globalListUI.OnPlaceUpdate;

            league.SignIn();
        }
        // Only stores the current menu flag again; no panel is shown until a status arrives.
        ShowUI(isCurMainMenu);
    }

    public void AcceptLeague(string userName)
    {
        isLeagueEnabled = true;
        // Saving the name makes Start enable the league again on later launches.
        Storage.SetLeagueName(userName);
        InitLeague(userName, true);
    }

    public void ReportGame(int score)
    {
        if (isLeagueEnabled)
        {
            league.ReportScore(score, false);
        }
    }

    public void ShowRewardPopUp()
    {
        // Shows at most once per pending reward, and leaves the garage screen first.
        if (leagueRewardUI.needToShow)
        {
            if (navigationManager.isInGarageMenu()) {
                navigationManager.GoBack();
            }
            popUpsManager.ShowLeagueReward();
            leagueRewardUI.needToShow = false;
            Analytics.CustomEvent("League_Reward");

        }
    }

    public void ShowUI(bool isMainMenu)
    {
        isCurMainMenu = isMainMenu;
    }

    public void ShowUIWithStatus()
    {
        switch (curStatus)
        {
            // Disabled leaves whatever panel is already shown.
            case LeagueStatus.Disabled:
                break;
            case LeagueStatus.Loading:
                leagueUI.ShowLoading(isCurMainMenu);
                break;
            case LeagueStatus.Ready:
                leagueUI.ShowResults(isCurMainMenu);
                break;
            case LeagueStatus.Error:
                leagueUI.ShowNoInet(isCurMainMenu);
                break;
        }
    }

    public void OnStatusChange(LeagueStatus status)
    {
        curStatus = status;
        ShowUIWithStatus();
    }

    public void HideUI()
    {
        leagueUI.HideAll();
    }

    /// <summary>
    /// Relogin and ChangeName use league, which exists only after Start found a saved name or
    /// AcceptLeague ran.
    /// </summary>
    public void Relogin()
    {

        league.Relogin();
    }

    public void ShowList()
    {
        Analytics.CustomEvent("League_Show_List");
        navigationManager.ShowLeagueList();
    }

    public void HideList()
    {

        navigationManager.GoBack();

    }

    public void ChangeName(string userName)
    {
        Storage.SetLeagueName(userName);
        league.SetName(userName);
    }

}
