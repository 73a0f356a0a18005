/*
 * Tests the shop side: the garage car selector, the coin market, the coin display, the settings
 * panel and the present manager, all on the Soomla store inventory. The constructor builds a menu
 * object with a SoundManager and a MenuManager once per test, and tests read its audio sources to
 * see which sounds played or were muted. Bal, Coins and Give wrap the inventory calls, and W makes
 * a widget that has a Text, a Button and an Animator so any selector field can be read as text or
 * button. Purchases that need real payment only log that they were not paid, which the tests check
 * in Log.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest {
    readonly SoundManager sound;

    public ShopTests() {
        GameObject menu = Inactive("Menu");
        sound = menu.AddComponent<SoundManager>();
        sound.coinSound = menu.AddComponent<AudioSource>();
        sound.buttonSound = menu.AddComponent<AudioSource>();
        sound.music = menu.AddComponent<AudioSource>();
        menu.AddComponent<MenuManager>();
        menu.SetActive(true);
    }

    static int Bal(string id) {
        return StoreInventory.GetItemBalance(id);
    }

    static int Coins() {
        return Bal(TrafficAssets.COIN_CURRENCY.ItemId);
    }

    static void Give(int n) {
        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, n);
    }

    /// <summary>
    /// Carries both Text and Button, so a test can read a price as text and check whether it is
    /// interactable.
    /// </summary>
    static GameObject W() {
        GameObject go = Add<Text>("UI").gameObject;
        go.AddComponent<Button>();
        go.AddComponent<Animator>();
        return go;
    }

    static void Reenable(Component c) {
        c.gameObject.SetActive(false);
        c.gameObject.SetActive(true);
    }

    static CarSelector Garage() {
        GameObject go = Inactive("Garage");
        CarSelector s = go.AddComponent<CarSelector>();
        go.AddComponent<SaneHorizontalSnap>().isCarScroller = true;
        go.AddComponent<HorizontalLayoutGroup>();
        s.carHolder = new GameObject("Cars");
        go.AddComponent<ScrollRect>().content = s.carHolder.GetComponent<RectTransform>();
        s.panelObj = Host.Prefab("Pane");
        s.buyForCoinsButton = W();
        s.buyForMoney = W();
        s.buyForAd = W();
        s.playButton = W();
        s.buyForInstall = W();
        s.aсquireDiscr = W();
        s.progressDiscr = W();
        s.secretDiscr = W();
        s.secretTwoDiscrObj = W();
        s.secretChristmasDiscrObj = W();
        s.discrText = Add<Text>("Discr");
        s.doubleCoins = W();
        s.noAds = W();
        s.medal = W();
        s.brakeImage = Add<Image>("Brake");
        s.accelImage = Add<Image>("Accel");
        s.speedImage = Add<Image>("Speed");
        // With five blocks each stat fills in fifths: 0.6 is three blocks.
        s.blockCount = 5;
        s.statColors = new Color[6];
        // Only entry 3 is set, so a red speed bar shows that the speed stat picked this entry.
        s.statColors[3] = Color.red;
        s.onPlayButtonPress = new UnityEvent();
        go.SetActive(true);
        Host.Step();
        return s;
    }

    [Fact] // Garage: panes, Taxi's stats/features/price, bought for coins with no-ads, play saves it
    public void GarageBuysTaxiForCoinsAndPlaysIt() {
        Give(1000);
        CarSelector s = Garage();
        bool played = false;
        s.onPlayButtonPress.AddListener(() => played = true);
        // 17 car panes; the first car is owned, so Play shows.
        Assert.Equal(17, s.carHolder.transform.childCount);
        Assert.True(s.playButton.activeSelf);
        s.GetComponent<SaneHorizontalSnap>().NextPane();
        Assert.Equal(0.6f, s.brakeImage.fillAmount, 3);
        Assert.Equal(Color.red, s.speedImage.color);
        Assert.True(s.noAds.activeSelf && !s.doubleCoins.activeSelf);
        Assert.StartsWith("A city cab", s.discrText.text);
        // The taxi is not owned, so Play hides and the coin price of 1000 shows.
        Assert.False(s.playButton.activeSelf);
        Assert.Equal("1000", s.buyForCoinsButton.GetComponent<Text>().text);
        s.BuyForCoinsButton();
        Assert.Equal(0, Coins());
        Assert.Equal(1, Bal("taxi_id"));
        // Buying spends all 1000 coins, grants the taxi and, as one of its features, no-ads.
        Assert.True(TrafficAssets.hasNoAds());
        Assert.True(s.playButton.activeSelf && !s.buyForCoinsButton.activeSelf);
        s.PlayButtonClick();
        Assert.True(played);
        Assert.Equal(1, Storage.GetCurCarInd());
    }

    [Fact] // No car for too few coins, an owned car, an unpaid market buy or no ready ad; ad and install give it; an owned car hides a medal car's progress
    public void GarageGrantsOnlyWhatIsPaid() {
        Give(999);
        CarSelector s = Garage();
        SaneHorizontalSnap snap = s.GetComponent<SaneHorizontalSnap>();
        // Buying the owned first car changes nothing.
        s.BuyForCoinsButton();
        snap.ScrollToPane(1);
        Assert.False(s.buyForCoinsButton.GetComponent<Button>().interactable);
        // 999 is one short of the taxi's 1000, so the button is disabled and the purchase does
        // nothing.
        s.BuyForCoinsButton();
        Assert.Equal(999, Coins());
        Assert.Equal(0, Bal("taxi_id"));
        snap.ScrollToPane(2);
        Assert.Equal("1.99", s.buyForMoney.GetComponent<Text>().text);
        // The market purchase never completes here, so neither the car nor no-ads is granted.
        s.BuyForMoneyButton();
        Assert.Equal(0, Bal("sports_car_id"));
        Assert.False(TrafficAssets.hasNoAds() || s.playButton.activeSelf);
        snap.ScrollToPane(3);
        Assert.False(s.buyForAd.GetComponent<Button>().interactable);
        s.BuyForAdButton();
        Assert.Equal(0, Bal("van_id"));
        Ads.RewardedAds.MakeReady();
        // Without a ready ad nothing is granted; once MakeReady is called the van is granted.
        s.BuyForAdButton();
        Assert.Equal(1, Bal("van_id"));
        Assert.True(s.playButton.activeSelf);
        snap.ScrollToPane(9);
        Assert.True(s.buyForInstall.activeSelf && !s.playButton.activeSelf);
        // The install purchase grants the ambulance at once and logs an OpenURL line for its store
        // page, checked at the end.
        s.BuyForInstallButton();
        Assert.Equal(1, Bal("ambulance_id"));
        Assert.True(s.playButton.activeSelf);
        snap.ScrollToPane(12);
        Assert.True(s.medal.activeSelf && s.progressDiscr.activeSelf);
        snap.ScrollToPane(0);
        // Medal and progress show on the medal car's pane and hide again on an owned car's pane.
        Assert.False(s.medal.activeSelf || s.progressDiscr.activeSelf);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.braketodie", Log);
    }

    [Fact] // Coin market: market or base prices, packs unpaid, ad button by readiness, coins for an ad
    public void CoinMarketPricesPacksAndAd() {
        GameObject go = Inactive("Market");
        CoinMarket m = go.AddComponent<CoinMarket>();
        m.coinForAdButton = Add<Button>("Ad");
        m.price1kText = Add<Text>("1k");
        m.price5kText = Add<Text>("5k");
        m.price50kText = Add<Text>("50k");
        go.SetActive(true);
        MarketItem item = ((PurchaseWithMarket)TrafficAssets.COIN_PACK_5K.PurchaseType).MarketItem;
        // A market price set before the first step is shown in place of the base price; clearing
        // it afterwards keeps the base prices for the other packs.
        item.MarketPriceAndCurrency = "2,29 €";
        Host.Step();
        item.MarketPriceAndCurrency = null;
        Assert.Equal("0.99 2,29 € 4.99", m.price1kText.text + " " + m.price5kText.text + " " + m.price50kText.text);
        Assert.False(m.coinForAdButton.interactable);
        m.Buy1k();
        m.Buy5k();
        m.Buy50k();
        // None of the three packs is paid, so no coins arrive, and each logs that it was not.
        Assert.Equal(0, Coins());
        foreach (string k in new[] { "1k", "5k", "50k" }) {
            Assert.Contains("pack_" + k + "_id was not", Log);
        }
        Ads.RewardedAds.MakeReady();
        // Ad readiness is read when the market is enabled, so it must be re-enabled for the button
        // to turn on.
        Reenable(m);
        Assert.True(m.coinForAdButton.interactable);
        m.WathAd();
        // One watched ad gives 100 coins.
        Assert.Equal(100, Coins());
    }

    [Fact] // Coin balance: shown, refreshed with font by size, coin sound on gains only
    public void CoinsDisplayFollowsBalance() {
        Give(999);
        GameObject go = Inactive("Coins");
        CoinsDisplay d = go.AddComponent<CoinsDisplay>();
        d.textDisplay = Add<Text>("Text");
        go.SetActive(true);
        Host.Step();
        Assert.Equal("999 23", d.textDisplay.text + " " + d.textDisplay.fontSize);
        Assert.False(sound.coinSound.isPlaying);
        Give(1);
        // Three digits use font size 23 and four use 17.
        Assert.Equal("1000 17", d.textDisplay.text + " " + d.textDisplay.fontSize);
        Assert.True(sound.coinSound.isPlaying);
        sound.coinSound.Stop();
        Give(-1);
        Assert.Equal("999 23", d.textDisplay.text + " " + d.textDisplay.fontSize);
        // Losing a coin refreshes the text but plays no sound.
        Assert.False(sound.coinSound.isPlaying);
    }

    OtherButtonsManager Settings() {
        GameObject go = Inactive("Settings");
        OtherButtonsManager o = go.AddComponent<OtherButtonsManager>();
        go.AddComponent<MenuPopUpManager>().thankYou = Inactive("Thanks");
        o.audioButton = Add<Button>("Audio");
        o.musicButton = Add<Button>("Music");
        o.swipeSlider = Add<Slider>("Swipe");
        o.versionText = Add<Text>("Version");
        o.weatherOn = Add<Button>("On");
        o.weatherOff = Add<Button>("Off");
        o.qualityButtons = new[] { Add<Button>("Q0"), Add<Button>("Q1"), Add<Button>("Q2") };
        go.SetActive(true);
        Host.Step();
        return o;
    }

    [Fact] // Settings: stored values applied at start, toggles saved and applied, swipe kept in 11..99
    public void SettingsApplyAndSave() {
        // Music starts on, so this toggle saves it off, which shows as a muted music source at
        // start.
        Storage.ToggleEnableMusic();
        Storage.SetSwipeLength(30);
        Storage.SetWeatherSettings(false);
        Storage.SetQualitySettings(2);
        OtherButtonsManager o = Settings();
        Assert.True(sound.music.mute && !sound.coinSound.mute);
        Assert.Equal(Color.gray, o.musicButton.colors.normalColor);
        Assert.Equal(30f, o.swipeSlider.value);
        Assert.True(o.weatherOn.interactable && !o.weatherOff.interactable);
        // With quality level 2 stored, its own button is disabled and the other two stay enabled.
        Assert.Equal(new[] { true, true, false }, o.qualityButtons.Select(b => b.interactable));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal("v. 1.0", o.versionText.text);
        o.OnMusicToggle();
        o.OnAudioToggle();
        Assert.True(!sound.music.mute && sound.coinSound.mute && sound.buttonSound.mute);
        Assert.True(Storage.isEnableMusic() && !Storage.isEnableAudio());
        foreach (float k in new[] { 10.2f, 10f, 99.5f }) {
            o.SetSwipeKoeff(k);
        }
        // The three values leave 11 stored, while 99 is accepted as given.
        Assert.Equal(11, Storage.GetSwipeLength());
        o.SetSwipeKoeff(99f);
        Assert.Equal(99, Storage.GetSwipeLength());
        o.SetWeatherStatus(true);
        Assert.True(Storage.isWeatherEnabled() && !o.weatherOn.interactable);
        o.SetQuality(0);
        // Both the live quality level and the stored one become 0.
        Assert.Equal(0, QualitySettings.GetQualityLevel() + Storage.GetQualitySettings());
    }

    [Fact] // Settings: no-ads unpaid or thank-you when owned, sales by payload, restore, links, social
    public void SettingsStoreLinksAndAnalytics() {
        OtherButtonsManager o = Settings();
        GameObject thanks = o.GetComponent<MenuPopUpManager>().thankYou;
        o.BuyNoAds();
        Assert.False(TrafficAssets.hasNoAds() || thanks.activeSelf);
        Assert.Contains("no_ads_id was not paid", Log);
        // Completing purchases through billing logs a transaction line for each item.
        Billing.CompletePurchase("no_ads_id", "NoAds", new Dictionary<string, string>());
        Billing.CompletePurchase("coin_pack_1k_id", "1k", new Dictionary<string, string>());
        Assert.Contains("transaction NoAds 1.99 USD", Log);
        Assert.Contains("transaction 3k 0.99 USD", Log);
        o.BuyNoAds();
        // Once no-ads is owned, BuyNoAds opens the thank-you popup instead of buying.
        Assert.True(thanks.activeSelf);
        o.RestorePurchases();
        o.GoToURL("https://example.com/page");
        o.ShowLiderBoard();
        o.ShowAchievements();
        Assert.Contains("no transactions to restore", Log);
        Assert.Contains("OpenURL: https://example.com/page", Log);
        Assert.Contains("Social: leaderboard UI", Log);
        Assert.Contains("Social: achievements UI", Log);
    }

    [Fact] // Presents: due present first (20..90 coins in tens, next 6..20 games on), else ad, else none
    public void PresentThenAdThenNothing() {
        Ads.RewardedAds.MakeReady();
        GameObject go = Inactive("Presents");
        PresentoManager p = go.AddComponent<PresentoManager>();
        p.presentButton = W();
        p.adButton = W();
        p.presentCoinText = Add<Text>("Coins");
        p.adCoinText = Add<Text>("AdCoins");
        p.minikAnim = Add<Animator>("Minik");
        go.SetActive(true);
        Host.Step();
        // A due present comes before the ad: the present button shows and the ad button hides.
        Assert.True(p.presentButton.activeSelf && !p.adButton.activeSelf);
        for (int i = 0; i < 40; i++) {
            int c = -Coins();
            p.PresentButtonClick();
            c += Coins();
            Assert.Equal(c.ToString(), p.presentCoinText.text);
            // Each present gives 20 to 90 coins in steps of ten and moves the next present 6 to 20
            // games ahead.
            Assert.True(c % 10 == 0 && c >= 20 && c <= 90, c + " coins");
            Assert.InRange(Storage.GetNextPresentIndex(), 6, 20);
        }
        Assert.False(p.presentButton.GetComponent<Button>().interactable);
        Reenable(p);
        // The present is no longer due, so re-enabling shows the ready ad instead.
        Assert.True(!p.presentButton.activeSelf && p.adButton.activeSelf);
        int coins = Coins();
        p.AdButtonClick();
        Assert.Equal(coins + 100, Coins());
        Assert.Equal("100", p.adCoinText.text);
        Reenable(p);
        // After the ad has been used, neither button shows.
        Assert.False(p.presentButton.activeSelf || p.adButton.activeSelf);
        while (Storage.GetGameIndex() < Storage.GetNextPresentIndex()) {
            Storage.IncGameIndex();
        }
        // Raising the game index to the next present index makes a present due again.
        Reenable(p);
        Assert.True(p.presentButton.activeSelf);
    }
}
