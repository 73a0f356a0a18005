/*
 * Drives the main menu's settings and shop buttons. On Start it reads the stored sound, swipe,
 * weather and quality settings from Storage and pushes them onto the UI and SoundManager, and each
 * button handler writes its change back to Storage. Purchases go through the Soomla store; while
 * the component is enabled it listens to store events and reports completed market purchases to
 * Unity Analytics. Link buttons log a menuButtonPress analytics event, play the button sound, then
 * open an external page or the social leaderboard or achievements screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using UnityEngine.Analytics;

public class OtherButtonsManager : MonoBehaviour
{

    public Button audioButton, musicButton;
    public Slider swipeSlider;
    public Text versionText;
    public Button weatherOn, weatherOff;
    public Button[] qualityButtons;

    public PopUpsManager popUpsManager;

    private Color onColor = Color.red;
    private Color offColor = Color.gray;

    void Start()
	{
        InitButtons();
        versionText.text = "v. " + Application.version;

    }

    private void OnEnable()
    {
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnMarketPurchase += onMarketPurchase;
    }

    private void OnDisable()
    {
        StoreEvents.OnItemPurchased -= onItemPurchased;
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
    }

    /// <summary>
    /// Maps the payload string that was passed to Buy onto an analytics transaction with a fixed
    /// product name and USD price. orderId and purchaseToken stay null when the market data lacks
    /// those keys, and payloads other than the four listed are not reported.
    /// </summary>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> data)
    {
        data.TryGetValue("orderId", out var orderId);
        data.TryGetValue("purchaseToken", out var purchaseToken);

        if (payload == "NoAds")
        {
            Analytics.Transaction("NoAds", 1.99M, "USD", orderId, purchaseToken);
        }
        else if (payload == "1k")
        {
            Analytics.Transaction("3k", 0.99M, "USD", orderId, purchaseToken);
        }
        else if (payload == "5k")
        {
            Analytics.Transaction("10k", 1.99M, "USD", orderId, purchaseToken);
        }
        else if (payload == "50k")
        {
            Analytics.Transaction("50k", 4.99M, "USD", orderId, purchaseToken);
        }
    }

    public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
    }


    /// <summary>
    /// Only starts a purchase when the no-ads item isn't owned yet; the "NoAds" payload then comes
    /// back through onMarketPurchase. If it is already owned, the MenuPopUpManager on the same
    /// GameObject shows a thank-you popup instead.
    /// </summary>
    public void BuyNoAds()
    {
        if (!TrafficAssets.hasNoAds())
        {
            string itemId = TrafficAssets.NO_ADS.ItemId;
            LifetimeVG item = (LifetimeVG)StoreInfo.GetItemByItemId(itemId);

            item.Buy("NoAds");
        }
        else
        {
            GetComponent<MenuPopUpManager>().ShowThankYou();
        }

        
    }

    /// <summary>
    /// Called once from Start. Each setter also applies its value, so SetWeatherStatus and
    /// SetQuality write the stored values back to Storage, and SetWeatherStatus logs an analytics
    /// event even at startup.
    /// </summary>
    void InitButtons()
    {
        SetSoundSettings(musicButton, false, Storage.isEnableMusic());

        SetSoundSettings(audioButton, true, Storage.isEnableAudio());

        swipeSlider.value = Storage.GetSwipeLength();

        SetWeatherStatus(Storage.isWeatherEnabled());
        SetQuality(Storage.GetQualitySettings());
    }

    public void RestorePurchases()
    {
        SoomlaStore.RestoreTransactions();
    }

    public void GoToURL(string url)
    {
        // The analytics label is the 10 characters starting at index 7 of the URL. A URL shorter
        // than 17 characters makes Substring throw before the sound plays or the page opens.
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", url.Substring(7, 10) } });
        
        SoundManager.Instance.PlayButtonSound();
        Application.OpenURL(url);
    }

    public void GoToMinik()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "Goto Minik" } });
        SoundManager.Instance.PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.minikrun&referrer=utm_source%3Dtraffic%26utm_medium%3Dapp");
    }   
    
    public void GoToTheDot()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "Goto The Dot" } });
        SoundManager.Instance.PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.thedot&referrer=utm_source%3Dtraffic%26utm_medium%3Dapp");
    }

    public void GoToBrakeToDie()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "Goto BrakeToDie" } });
        SoundManager.Instance.PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.braketodie&referrer=utm_source%3Dtraffic%26utm_medium%3Dapp");
    }

    public void ShowMoreGames()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "moreGames" } });
        SoundManager.Instance.PlayButtonSound();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void ShowLiderBoard()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "liderBoard" } });
        SoundManager.Instance.PlayButtonSound();
        SocialProvider.ShowLeaderboard();

    }

    public void ShowAchievements()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "achievement" } });
        SoundManager.Instance.PlayButtonSound();
        SocialProvider.ShowAchievements();
    }

    /// <summary>
    /// Slider callback. The value is rounded up and stored only when it falls between 11 and 99.
    /// For example, 10.2 becomes 11 and is saved, while 10.0 stays 10 and is ignored, leaving the
    /// previous length in Storage.
    /// </summary>
    public void SetSwipeKoeff(float koeff)
    {
        int swipeValue = Mathf.CeilToInt(koeff);

        if (swipeValue > 10 && swipeValue < 100)
        {
            Storage.SetSwipeLength(swipeValue);
        }
    }

    public void OnMusicToggle()
    {
        // ToggleEnableMusic flips the stored flag and returns the new state. That state then
        // recolours the button and switches SoundManager's music.
        bool isEnableMusic = Storage.ToggleEnableMusic();
        SetSoundSettings(musicButton, false, isEnableMusic);
        SoundManager.Instance.PlayButtonSound();
    }

    public void OnAudioToggle()
    {
        bool isEnableAudio = Storage.ToggleEnableAudio();
        SetSoundSettings(audioButton, true, isEnableAudio);
        SoundManager.Instance.PlayButtonSound();
    }

    /// <summary>
    /// Shared by startup and the toggle handlers. It recolours the button and routes the state to
    /// SoundManager's sound or music switch, depending on isAudio.
    /// </summary>
    private bool SetSoundSettings(Button button, bool isAudio, bool isOn)
    {
        ToggleButton(button, isOn);
        if (isAudio)
            SoundManager.Instance.SetOnSound(isOn);
        else
            SoundManager.Instance.SetOnMusic(isOn);

        return isOn;
    }

    private void ToggleButton(Button button, bool isOn)
    {
        // ColorBlock is a struct, so it is copied out, edited and assigned back. Normal and
        // highlighted colours become red when on and gray when off.
        ColorBlock colors = button.colors;
        colors.normalColor = isOn ? onColor : offColor;
        colors.highlightedColor = isOn ? onColor : offColor;
        button.colors = colors;
    }
    
    /// <summary>
    /// The button for the state already active is made non-interactable, so only the opposite
    /// choice can be pressed. With weather enabled, weatherOn is disabled and weatherOff is
    /// enabled.
    /// </summary>
    public void SetWeatherStatus(bool isWeatherEnabled)
    {
        weatherOn.interactable = !isWeatherEnabled;
        weatherOff.interactable = isWeatherEnabled;
        Storage.SetWeatherSettings(isWeatherEnabled);

        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object> { { "button", "weather:" + isWeatherEnabled } });
    }

    /// <summary>
    /// Disables only the button whose index equals the chosen level and enables the rest. It then
    /// applies the level to Unity's QualitySettings and stores it. A level outside the array leaves
    /// every button enabled.
    /// </summary>
    public void SetQuality(int quality)
    {
        for(int i=0;i<qualityButtons.Length;i++)
            qualityButtons[i].interactable = !(i == quality);

        QualitySettings.SetQualityLevel(quality);
        Storage.SetQualitySettings(quality);
    }
}
