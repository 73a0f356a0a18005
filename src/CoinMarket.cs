/*
 * Backs the coin shop screen. Start fills the price labels for the 1k, 5k and 50k coin packs, and
 * OnEnable makes the watch-ad button pressable only when a rewarded ad can be shown. The Buy
 * methods pass a payload naming the pack, and WathAd requests a money reward ad and logs where it
 * was requested from.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class CoinMarket : MonoBehaviour {
	public Button coinForAdButton;
	
	public Text price1kText;

	public Text price5kText;

	public Text price50kText;

	private void Start(){
		price1kText.text = GetPrice(TrafficAssets.COIN_PACK_1K.ItemId);
		price5kText.text = GetPrice(TrafficAssets.COIN_PACK_5K.ItemId);
		price50kText.text = GetPrice(TrafficAssets.COIN_PACK_50K.ItemId);
	}
	
	/// <summary>
	/// Prefers the localized price string and falls back to Price formatted with two decimals when
	/// that string is null or empty.
	/// </summary>
	private string GetPrice(string itemId){
		VirtualCurrencyPack item = (VirtualCurrencyPack)StoreInfo.GetItemByItemId(itemId);
		MarketItem marketItem = ((PurchaseWithMarket)item.PurchaseType).MarketItem;
		string marketPriceAndCurrency = marketItem.MarketPriceAndCurrency;
		
		if (marketPriceAndCurrency == null || marketPriceAndCurrency == string.Empty)
		{
			marketPriceAndCurrency = marketItem.Price.ToString("f2");
		}
		
		return marketPriceAndCurrency;
	}

	private void OnEnable(){
		coinForAdButton.interactable = AdProvider.Instance.CanShowRewardedAd();
	}

	public void WathAd(){
		// The money reward needs no item id, so an empty string is passed; the analytics event
		// records that the request came from the Market screen.
		AdProvider.Instance.ShowRewardedAd(RewardEnum.MoneyReward, string.Empty);
		string eventName = "WathAdForMoney";
		var carParams = new Dictionary<string, object>
		{
			{ "buttonPlace",   "Market" }
		};
		Analytics.CustomEvent(eventName, carParams);
	}

	private VirtualCurrencyPack GetCurrencyPack(string itemId){
		// The cast expects the id to belong to a VirtualCurrencyPack.
		return (VirtualCurrencyPack)StoreInfo.GetItemByItemId(itemId);
	}

	public void Buy1k () {
		VirtualCurrencyPack buyMoney = GetCurrencyPack(TrafficAssets.COIN_PACK_1K.ItemId);

		buyMoney.Buy("1k");
	}
	
	public void Buy5k () {
		VirtualCurrencyPack buyMoney = GetCurrencyPack(TrafficAssets.COIN_PACK_5K.ItemId);

		buyMoney.Buy("5k");
	}
	
	public void Buy50k () {
		VirtualCurrencyPack buyMoney = GetCurrencyPack(TrafficAssets.COIN_PACK_50K.ItemId);

		buyMoney.Buy("50k");
	}
}
