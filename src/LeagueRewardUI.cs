/*
 * Handles a granted league reward. It credits the coins through the Soomla store inventory, adds
 * any medals to the medal achievement count, fills the reward popup texts and marks the popup
 * pending. The popup opens at once unless a game is running; otherwise needToShow waits for
 * LeagueManager.ShowRewardPopUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueRewardUI : MonoBehaviour
{
    public Text rewardCoinsText;
    public Text rewardMedalsText;
    public Text rewardPlaceText;

    MenuManager menuManager;
    LeagueListUI leagueListUI;

    public bool needToShow { get; set; }

    // Use this for initialization
    void Start()
    {
        menuManager = GetComponent<MenuManager>();
        leagueListUI = GetComponent<LeagueListUI>();
    }

    public void RewardUpdate(int coins, int medals, int place)
    {
        UpdateData(coins, medals);

        rewardCoinsText.text = coins.ToString();
        rewardMedalsText.text = medals.ToString();
        rewardPlaceText.text = place.ToString();
        needToShow = true;
        if (!menuManager.isGameRunning)
            LeagueManager.Instance.ShowRewardPopUp();
    }

    void UpdateData(int coins, int medals)
    {        
        Soomla.Store.StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, coins);
        if (medals > 0)
        {
            AchvManager.Instance.IncAchv(AchvType.MedalsCount, medals);
            leagueListUI.UpdateMedalDisplay();
        }
    }

}
