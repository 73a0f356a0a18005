using Ads;
using Soomla.Store;

public class AdProvider {
    public static readonly AdProvider Instance = new AdProvider();

    public bool CanShowRewardedAd() {
        return RewardedAds.IsReady();
    }

    /// <summary>
    /// The reward is given only when the ad was watched: coins, or the car itemId with the
    /// purchase payload "carForAd".
    /// </summary>
    public void ShowRewardedAd(RewardEnum reward, string itemId) {
        RewardedAds.Show(watched => {
            if (!watched) {
                return;
            }
            if (reward == RewardEnum.MoneyReward) {
                StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, CoinForAdReward.rewardAmount);
            } else {
                StoreInventory.GiveItem(itemId, 1);
                StoreEvents.OnItemPurchased((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId), "carForAd");
            }
        });
    }
}
