/*
 * Drives the car selection screen. Initialise builds one pane per car from the CarArray resource,
 * and the snap component reports each selection to OnCarSelect, which shows that car's stats,
 * features and the buttons for getting it. Purchase buttons start store or ad purchases with a
 * payload string. When a store purchase completes, onItemPurchased routes that payload to
 * AfterPurchace, which refreshes the buttons, counts an achievement and logs analytics. The play
 * button saves the chosen index and then invokes onPlayButtonPress.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class CarSelector : MonoBehaviour {
	public GameObject carHolder;
	public GameObject panelObj;
	/// <summary>
	/// Car i is placed at basePosition + i * diffPosition inside its pane; with diffPosition
	/// (100,0,0), the third car (i = 2) is shifted 200 on x.
	/// </summary>
	public Vector3 basePosition;
	public Vector3 diffPosition;

	public GameObject buyForCoinsButton;
	public GameObject buyForMoney;
	public GameObject buyForAd;
	public GameObject playButton;
	public GameObject buyForInstall;

	public GameObject aсquireDiscr;
	public GameObject progressDiscr;
	public GameObject secretDiscr;
	public GameObject secretTwoDiscrObj;
	public GameObject secretChristmasDiscrObj;
	public Text discrText;

	public GameObject doubleCoins;
	public GameObject noAds;
	public GameObject medal;

	public GameObject[] dashDisplays;

	public Image brakeImage;
	public Image accelImage;
	public Image speedImage;

	/// <summary>
	/// blockCount is the denominator for the stat bars, and statColors is indexed by the raw stat
	/// value, so it needs an entry for every stat value a car uses.
	/// </summary>
	public int blockCount;
	public Color[] statColors;
	public UnityEvent onPlayButtonPress;

	/// <summary>
	/// Keeps the panes from being built a second time.
	/// </summary>
	private bool isInitialised = false;
	private CarInfo carInfo;
	private int carIndex;

	private CarInfo[] carInfoArr;

	private void Awake(){
		// The selection callback is hooked up before the panes exist; selection indices match
		// carInfoArr positions.
		GetComponent<SaneHorizontalSnap>().selectionChanged = OnCarSelect;
		if(!isInitialised){
			Initialise();
		}
	}

	private void Initialise(){
		// The order of the CarList array sets each car's index, which is used both for selection
		// and for the stored current car.
		CarList carList = Resources.Load<CarList>("CarArray");
		carInfoArr = carList.carArray;

		for (int i = 0; i < carInfoArr.Length; i++) {
			CreateCarPane(carInfoArr[i].displayModel, 
				basePosition + i * diffPosition);
		}

		isInitialised = true;
	}

	private void CreateCarPane(GameObject displayModel, Vector3 position){
		// Each pane is a new panel parented to carHolder at local z 210 with unit scale and no
		// rotation. The car model is then placed inside that pane.
		GameObject carPainelObj = Instantiate(panelObj);
		RectTransform rectTransform = carPainelObj.GetComponent<RectTransform>();

		rectTransform.SetParent(carHolder.GetComponent<RectTransform>());
		rectTransform.localPosition = new Vector3(0f, 0f, 210f);
		rectTransform.localScale = new Vector3(1f, 1f, 1f);
		rectTransform.localRotation = Quaternion.identity;

		GameObject car = Instantiate(displayModel);
		car.transform.SetParent(carPainelObj.transform);
		car.transform.localPosition = position;
		car.transform.localScale = new Vector3(30f, 30f, 30f);
		// The prefab's own rotation becomes the local rotation, and the model is scaled up 30
		// times.
		car.transform.localRotation = displayModel.transform.rotation;
	}
	
	private void OnCarSelect(int i){
		// The selected car and its index are cached because every button handler acts on them.
		carInfo = carInfoArr[i];
		carIndex = i;
		DisplayCarStats();
		DisplayFeatures();
		DisplayButtons();
	}

	private void DisplayFeatures(){
		noAds.SetActive(carInfo.isNoAds);
		doubleCoins.SetActive(carInfo.isDoubleCoin);
		discrText.text = carInfo.Discr;
	}

	/// <summary>
	/// showAnyway skips the ownership check and forces the owned layout, so the play button shows
	/// right after a grant or purchase.
	/// </summary>
	private void DisplayButtons(bool showAnyway = false){
		if(hasCurCar() || showAnyway){
			buyForCoinsButton.SetActive(false);
			buyForMoney.SetActive(false);
			buyForAd.SetActive(false);
			buyForInstall.SetActive(false);
			aсquireDiscr.SetActive(false);
			progressDiscr.SetActive(false);
			secretDiscr.SetActive(false);
			secretTwoDiscrObj.SetActive(false);
			secretChristmasDiscrObj.SetActive(false);
			medal.SetActive(false);
			playButton.SetActive(true);
		}else {
			// For a car the player does not own, every acquisition widget is hidden first, and the
			// switch then turns on only those that fit carInfo.currency. A currency with no case
			// leaves them all hidden.
			playButton.SetActive(false);
			buyForCoinsButton.SetActive(false);
			buyForMoney.SetActive(false);
			buyForAd.SetActive(false);
			buyForInstall.SetActive(false);
			aсquireDiscr.SetActive(false);
			progressDiscr.SetActive(false);
			secretDiscr.SetActive(false);
			secretTwoDiscrObj.SetActive(false);
			secretChristmasDiscrObj.SetActive(false);
			medal.SetActive(false);

			switch (carInfo.currency) {
				case Currency.Coins:
					buyForCoinsButton.SetActive(true);
					buyForCoinsButton.GetComponentInChildren<Text>().text = carInfo.cost.ToString();
					// When the coin balance is below the cost, the coins button stays visible but
					// cannot be pressed.
					buyForCoinsButton.GetComponent<Button>().interactable = canAffordCurCar();
					break;
				case Currency.Money:
					buyForMoney.SetActive(true);
					buyForMoney.GetComponentInChildren<Text>().text = GetPrice(carInfo.storeId);
					break;
				case Currency.Ads:
					buyForAd.SetActive(true);
					buyForAd.GetComponent<Button>().interactable = canBuyCarForAd();
					break;
				case Currency.Daily:
					aсquireDiscr.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Complete 5 daily quests";
					break;
				case Currency.DistanceSum:
					aсquireDiscr.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Drive 2500 meters in total";
					// The progress text reads the running achievement count against the goal, for
					// example "1200 / 2500".
					progressDiscr.GetComponent<Text>().text = AchvManager.Instance.GetCount(AchvType.DistanceSumReward).ToString() + " / 2500";
					progressDiscr.SetActive(true);
					break;
				case Currency.Distance:
					aсquireDiscr.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Drive 500 meters in single game";
					break;
				case Currency.ChangeLane:
					aсquireDiscr.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Change lane 7 times in single game";
					break;
				case Currency.Secret:
					secretDiscr.SetActive(true);
					break;
				case Currency.InstallBrake:
					buyForInstall.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Install Brake To Die";
					break;
				case Currency.DoubleSecret:
					secretTwoDiscrObj.SetActive(true);
					break;
				case Currency.HolidaySecret:
					secretChristmasDiscrObj.SetActive(true);
					break;
				case Currency.Medals:
					// For medal cars, cost is used as the number of medals needed. With 3 of 5
					// medals, the medal icon shows and the progress text reads "3 / 5". Once the
					// count reaches 5, the icon is hidden.
					int medalCount = AchvManager.Instance.GetCount(AchvType.MedalsCount);
					int neededMedals = carInfo.cost;

					medal.SetActive(neededMedals > medalCount);

					aсquireDiscr.SetActive(true);
					aсquireDiscr.GetComponent<Text>().text = "Earn Medals in Daily Challange";
					progressDiscr.GetComponent<Text>().text = medalCount.ToString() + " / " + neededMedals.ToString();
					progressDiscr.SetActive(true);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Returns the store's localized price string. If that is null or empty, it falls back to Price
	/// with two decimals, for example 0.99 becomes "0.99". The cast expects an item sold through
	/// the market, which holds for the Money case that calls this method.
	/// </summary>
	private string GetPrice(string itemId){
		PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(itemId);
		MarketItem marketItem = ((PurchaseWithMarket)item.PurchaseType).MarketItem;
		string marketPriceAndCurrency = marketItem.MarketPriceAndCurrency;
		
		if (marketPriceAndCurrency == null || marketPriceAndCurrency == string.Empty)
		{
			marketPriceAndCurrency = marketItem.Price.ToString("f2");
		}
		
		return marketPriceAndCurrency;
	}

	private bool canAffordCurCar(){
		int coins = StoreInventory.GetItemBalance(TrafficAssets.COIN_CURRENCY.ItemId);
		// A balance exactly equal to the cost counts as affordable.
		return coins >= carInfo.cost;
	}

	private bool canBuyCarForAd(){
		return AdProvider.Instance.CanShowRewardedAd();
	}

	private bool hasCurCar(){
		return StoreInventory.GetItemBalance(carInfo.storeId) > 0;
	}

	private void DisplayCarStats(){
		// Each bar fills by stat / blockCount; a stat of 3 with blockCount 5 gives 0.6.
		brakeImage.fillAmount = (float)carInfo.breaksStats / blockCount;
		accelImage.fillAmount = (float)carInfo.accelerationStats / blockCount;
		speedImage.fillAmount = (float)carInfo.speedStats / blockCount;

		brakeImage.color = statColors[carInfo.breaksStats];
		accelImage.color = statColors[carInfo.accelerationStats];
		speedImage.color = statColors[carInfo.speedStats];
	}

	/// <summary>
	/// Opens the store page and logs a Firebase event only when Firebase is usable. It then grants
	/// the car at once and switches to the owned layout.
	/// </summary>
	public void BuyForInstallButton () {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.braketodie");

		if (FirebaseCheckDependencies.canUse) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent("carForInstall");
		}

		StoreInventory.GiveItem(carInfo.storeId, 1);
		DisplayButtons(true);
	}
	
	public void BuyForCoinsButton () {
		// Ownership and funds are checked again at press time. The payload chooses which
		// onItemPurchased branch runs once the purchase completes.
		if (!hasCurCar() && canAffordCurCar()){
			if (carInfo.isNoAds) {
				StoreInventory.BuyItem(carInfo.storeId, "carNoAds");
			}else {
				StoreInventory.BuyItem(carInfo.storeId, "car");
			}
		}
	}
	
	/// <summary>
	/// Real-money purchases use the same payloads. Market completion reaches onMarketPurchased,
	/// which only logs analytics with Currency.Money.
	/// </summary>
	public void BuyForMoneyButton () {
		if(carInfo.isNoAds){
			StoreInfo.GetPurchasableItemWithProductId(carInfo.storeId).PurchaseType.Buy("carNoAds");
		}else {
			StoreInfo.GetPurchasableItemWithProductId(carInfo.storeId).PurchaseType.Buy("car");
		}
	}
		
	public void BuyForAdButton () {
		// onItemPurchased has a "carForAd" branch that records a purchase as paid with Ads.
		AdProvider.Instance.ShowRewardedAd(RewardEnum.Car, carInfo.storeId);
	}

	public void PlayButtonClick () {
		// The index is saved before listeners are invoked, so they already see the new current
		// car.
		SetCurrentCar();
		onPlayButtonPress.Invoke();
	}

	private void SetCurrentCar(){
		string eventName = "CarSelect";
		var carSelectParam = new Dictionary<string, object>
		{
			{ "CarName", carInfo.Name.ToString() },
			{ "Index", carIndex}
		};
		Analytics.CustomEvent(eventName, carSelectParam);

		// Persists the selected index as the current car.
		Storage.SetCurCarInd(carIndex);
	}

	/// <summary>
	/// Paired with OnDisable, so a disabled selector gets no store callbacks.
	/// </summary>
	private void OnEnable(){
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnMarketPurchase += onMarketPurchased;
	}
	
	private void OnDisable(){
		StoreEvents.OnItemPurchased -= onItemPurchased;
		StoreEvents.OnMarketPurchase -= onMarketPurchased;
	}

	public void onMarketPurchased(PurchasableVirtualItem pvi, string payload, Dictionary<string,string> data){
		Currency cur = Currency.Money;
		string eventName = "BuyCar";
		var carParams = new Dictionary<string, object>
		{
			{ "CarName",   ((CarNames)pvi.Name).ToString() },
			{ "Currency",  cur.ToString()}
		};
		Analytics.CustomEvent(eventName, carParams);
	}

	/// <summary>
	/// Shared purchase follow-up: refreshes the buttons, adds one BuyCar achievement and logs the
	/// car name with its currency.
	/// </summary>
	private void AfterPurchace(PurchasableVirtualItem pvi, Currency cur){
		DisplayButtons(true);

		AchvManager.Instance.IncAchv(AchvType.BuyCar, 1);

		string eventName = "BuyCar";
		var carParams = new Dictionary<string, object>
		{
			{ "CarName",   ((CarNames)pvi.Name).ToString() },
			{ "Currency",  cur.ToString()}
		};
		Analytics.CustomEvent(eventName, carParams);
	}
	
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload){
		// "carNoAds" counts as a coin purchase and also gives one NO_ADS item. Payloads not listed
		// here are ignored.
		switch(payload){
			case "car":
				AfterPurchace(pvi, Currency.Coins);
				break;
			case "carForAd":
				AfterPurchace(pvi, Currency.Ads);
				break;
			case "carNoAds":
				AfterPurchace(pvi, Currency.Coins);
				Debug.Log("Giving NoAds");
				StoreInfo.GetItemByItemId(TrafficAssets.NO_ADS.ItemId).Give(1);
			break;
		}
	}
}
