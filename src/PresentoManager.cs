/*
 * Offers either a free coin gift or a rewarded-ad button each time the menu object is enabled. A
 * gift is due when the stored game count reaches the stored next-gift index. That due state is
 * latched in Storage until claimed. Claiming credits coins through StoreInventory and schedules
 * the next gift from the current game count. When no gift is due, the ad button appears only if a
 * rewarded ad can be shown.
 */
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PresentoManager : MonoBehaviour {

    public GameObject presentButton;
    public GameObject adButton;

    private Animator presentAnim;
    private Animator adAnim;
    public Text presentCoinText;
    public Text adCoinText;

    public Animator minikAnim;
    


    private int maxCoinPresent = 100;
    private int minCoinPresent = 20;

    private int nextPresentIndexMax = 5;
    private int nextPresentIndexMin = 20;

    // Use this for initialization
    void Start () {

        presentAnim = presentButton.GetComponent<Animator>();
        adAnim = adButton.GetComponent<Animator>();
		
	}
	
    /// <summary>
    /// The gift takes priority over the ad, and at most one of the two buttons is active after this
    /// runs.
    /// </summary>
    private void OnEnable()
    {
        ShowMinik();
        if (hasPresent())
        {
            presentButton.GetComponent<Button>().interactable = true;
            presentButton.SetActive(true);
            adButton.SetActive(false);
        }
        else if (hasAd())
        {
            adButton.GetComponent<Button>().interactable = true;
            adButton.SetActive(true);
            presentButton.SetActive(false);
        }
        else
        {
            presentButton.SetActive(false);
            adButton.SetActive(false);
        }
    }

    private void ShowMinik()
    {
        minikAnim.SetTrigger("Activ");
    }

    public void PresentButtonClick()
    {
        // Int Random.Range excludes its upper bound, so the draw is 20 to 99. Integer division
        // then truncates it to a multiple of ten, so 57 becomes 50, giving 20 to 90 coins.
        int coin = UnityEngine.Random.Range(minCoinPresent,maxCoinPresent);
        coin = (coin / 10) * 10;

        presentCoinText.text = coin.ToString();
        presentAnim.SetTrigger("present");

        // Disabling the button blocks repeat clicks until the next OnEnable re-evaluates the gift.
        presentButton.GetComponent<Button>().interactable = false;

        ClaimPresent(coin);      
    }

    public void AdButtonClick()
    {
        AdProvider.Instance.ShowRewardedAd(RewardEnum.MoneyReward, string.Empty);
        // The coin text shows CoinForAdReward.rewardAmount as soon as the ad is requested; this
        // method credits no coins itself.
        adCoinText.text = CoinForAdReward.rewardAmount.ToString();
        adAnim.SetTrigger("present");

        adButton.GetComponent<Button>().interactable = false;

        Analytics.CustomEvent("WathAdForMoney", new Dictionary<string, object>
        {
            { "buttonPlace", "presento"}
        });
    }

    void ClaimPresent(int coins)
    {
        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, coins);
        Storage.setUnclamedPresent(false);
        // The next gift index is the current game count plus a Random.Range offset. The offset is
        // drawn with nextPresentIndexMin as the first argument and nextPresentIndexMax as the
        // second.
        int nextPresentIndex = Storage.GetGameIndex() + UnityEngine.Random.Range(nextPresentIndexMin, nextPresentIndexMax);
        Storage.SetNextPresentIndex(nextPresentIndex);
    }

    /// <summary>
    /// Once the game count reaches the scheduled index, the unclaimed flag is saved. The gift then
    /// stays available on later visits until ClaimPresent clears it.
    /// </summary>
    private bool hasPresent()
    {
        if (Storage.hasUnclamedPresent())
            return true;

        if (Storage.GetGameIndex() >= Storage.GetNextPresentIndex())
        {
            Storage.setUnclamedPresent(true);
            return true;
        }
        else
            return false;
    }

    bool hasAd()
    {
        return AdProvider.Instance.CanShowRewardedAd();
    }

}
