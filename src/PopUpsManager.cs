/*
 * Prepares the continue popup: enables the ad revive button only when AdProvider can show a
 * rewarded ad and the pay revive button only when the coin balance is at least 299, then shows or
 * hides the popup according to isVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpsManager : MonoBehaviour {

    public GameObject continuePopUp;
    public Button rebornForAdButton;
    public Button rebornForMoneyButton;

    public void ShowContinuePopUp(bool isVisible = true)
    {
        rebornForAdButton.interactable = AdProvider.Instance.CanShowRewardedAd();
        rebornForMoneyButton.interactable = TrafficAssets.COIN_CURRENCY.GetBalance() >= 299;
        continuePopUp.SetActive(isVisible);
    }
}
