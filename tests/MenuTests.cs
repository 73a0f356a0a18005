/*
 * Tests the menu-side components: tap-to-start, the continue popup countdown, the control scheme
 * picker, the new-town alert and the daily quest manager. Each helper adds a component to an
 * inactive GameObject, fills its fields and only then activates it, so Unity's activation
 * callbacks see the finished wiring. Daily keeps its slider in a field that Restart reuses, and
 * SavedDaily seeds Storage with today's day so the next Daily resumes the saved quest instead of
 * rolling a new one. The tests read and change shared Storage and EventManager state, so the order
 * of calls inside each test matters.
 */
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest {
    /// <summary>
    /// Last slider built by Daily; Restart needs it to switch off the previous daily object.
    /// </summary>
    DailySlider slider;

    /// <summary>
    /// popUps may stay null for tests that never show a popup through the menu.
    /// </summary>
    static MenuManager Menu(PopUpsManager popUps = null) {
        GameObject go = Inactive("Menu");
        MenuManager menu = go.AddComponent<MenuManager>();
        menu.popUpsManager = popUps;
        go.SetActive(true);
        return menu;
    }

    DailyManager Daily() {
        GameObject go = Inactive("Daily");
        slider = go.AddComponent<DailySlider>();
        slider.discriptionText = Child<Text>(go, "Text");
        // Six stamps, one per quest day: stamps[0] marks day 1 and stamps[5] marks day 6 in the
        // tests below.
        slider.stamps = new GameObject[6];
        for (int i = 0; i < 6; i++) {
            slider.stamps[i] = new GameObject();
        }
        slider.button = ButtonWithText("Button");
        DailyManager daily = go.AddComponent<DailyManager>();
        daily.dailySlider = slider;
        go.SetActive(true);
        return daily;
    }

    /// <summary>
    /// The slider and the DailyManager share one GameObject, so deactivating it stops the old
    /// manager before a fresh pair reloads the quest from Storage.
    /// </summary>
    DailyManager Restart() {
        slider.gameObject.SetActive(false);
        return Daily();
    }

    /// <summary>
    /// Saving today's day makes Daily continue this quest; index is zero-based, so index 4 shows as
    /// DAY 5.
    /// </summary>
    static void SavedDaily(DailyEnum type, int index) {
        Storage.SetLastDailyDay(DateTime.Now.Day);
        Storage.SetLastDailyType(type);
        Storage.SetLastDailyIndex(index);
    }

    /// StartGame on a tap only while controls are on (not after death); the button follows the car.
    [Fact]
    public void TapStartsTheGameOnlyWhileControlsAreOn() {
        MenuManager menu = Menu();
        GameObject hud = new GameObject("HUD");
        hud.transform.position = new Vector3(3, 0, 0);
        GameObject go = Inactive("Tap");
        go.transform.SetParent(hud.transform);
        TapToStart tap = go.AddComponent<TapToStart>();
        GameObject button = tap.tapToStartButton = new GameObject("Button");
        go.SetActive(true);
        // The button starts hidden, and a tap before EnableControls leaves the game index at 0, as
        // checked further down.
        Assert.False(button.activeSelf);
        tap.TapToStartClick();
        EventManager.TriggerEvent(Events.PlayerCarCreate, new RebornStruct { position = Vector3.zero });
        EventManager.TriggerEvent(Events.PlayerCarCreate, new RebornStruct { position = new Vector3(10, 0, 0) });
        // 13 is the starting x of 3 plus the 10 units the car moved between the two creations.
        Assert.Equal(13f, hud.transform.position.x);
        EventManager.TriggerEvent(Events.EnableControls);
        // Death turns controls off again, so the next tap is ignored.
        EventManager.TriggerEvent(Events.PlayerDeath);
        tap.TapToStartClick();
        Assert.Equal(0, Storage.GetGameIndex());
        EventManager.TriggerEvent(Events.EnableControls);
        // Re-enabling controls shows the button again.
        Assert.True(button.activeSelf);
        tap.TapToStartClick();
        Assert.True(menu.isGameRunning);
        // A tap that starts the game raises the game index from 0 to 1 and hides the button.
        Assert.Equal(1, Storage.GetGameIndex());
        Assert.False(button.activeSelf);
    }

    /// Buttons by ad and 299 coins; a reopened popup counts again, then closes via MenuManager.
    [Theory]
    [InlineData(false, 298)]
    [InlineData(true, 299)]
    public void ContinuePopUpCountsDownAndCloses(bool adReady, int coins) {
        GameObject popUp = Inactive("Continue");
        PopUpsManager popUps = Add<PopUpsManager>("PopUps");
        popUps.continuePopUp = popUp;
        popUps.rebornForAdButton = Add<Button>("Ad");
        popUps.rebornForMoneyButton = Add<Button>("Coins");
        ContinueClose close = popUp.AddComponent<ContinueClose>();
        // With maxTime 3, two seconds leave "1", and reopening the popup resets it to "3".
        close.maxTime = 3;
        close.timeText = Child<Text>(popUp, "Time");
        // Routing the close through a MenuManager that holds popUps is what hides the popup once
        // time runs out.
        close.menuManager = Menu(popUps);
        if (adReady) {
            Ads.RewardedAds.MakeReady();
        }
        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, coins);
        popUps.ShowContinuePopUp();
        // Both buttons are enabled only in the case with a ready ad and 299 coins; with 298 coins
        // and no ad, both are disabled.
        Assert.Equal(adReady, popUps.rebornForAdButton.interactable);
        Assert.Equal(adReady, popUps.rebornForMoneyButton.interactable);
        Host.Run(2);
        Assert.Equal("1", close.timeText.text);
        popUps.ShowContinuePopUp(false);
        popUps.ShowContinuePopUp();
        Assert.Equal("3", close.timeText.text);
        Host.Run(3);
        Assert.Equal("0", close.timeText.text);
        // At "0" the popup is still open; closing waits one more second.
        Assert.True(popUp.activeSelf);
        Host.Run(1);
        Assert.False(popUp.activeSelf);
    }

    /// Saved scheme applied; how-to-play and HUD only in the first game; choice saved; cancel.
    [Fact]
    public void ControlSchemeChosenFirstTimeSavedAndCancelled() {
        SoundManager sound = Add<SoundManager>("Sound");
        sound.buttonSound = sound.gameObject.AddComponent<AudioSource>();
        // The static flag starts false and the stored setting true, so the assert after activation
        // shows that startup loads the saved scheme.
        PlayerControls.alternativeControls = false;
        Storage.SetAlternativeControlsSettings(true);
        GameObject go = Inactive("Controls");
        GameObject hud = Inactive("HUD");
        go.AddComponent<NavigationManager>().hudElements = new[] { hud };
        MenuPopUpManager popUps = go.AddComponent<MenuPopUpManager>();
        GameObject howTo = popUps.howToPlay = Inactive("How to play");
        ControlSwither controls = go.AddComponent<ControlSwither>();
        Image standard = controls.standardButtonImage = Add<Image>("Standard");
        Image advanced = controls.advancedButtonImgage = Add<Image>("Advanced");
        Sprite on = controls.selectedButtonSprite = new Sprite();
        Sprite off = controls.notSelectedButtonSprite = new Sprite();
        go.SetActive(true);
        Assert.True(PlayerControls.alternativeControls);

        // The game index is still 0, so this counts as the first game: how-to-play opens with the
        // advanced button selected.
        controls.ShowControlsFirstTime();
        Assert.True(howTo.activeSelf);
        Assert.Same(on, advanced.sprite);
        // Picking the standard scheme here shows the HUD and saves false to both Storage and the
        // static flag.
        controls.DisableAlternativeControlScheme();
        Assert.True(hud.activeSelf);
        Assert.False(Storage.isAlternativeControls() || PlayerControls.alternativeControls);
        Assert.Same(on, standard.sprite);
        Assert.Same(off, advanced.sprite);
        controls.CloseControlsSelect();
        Assert.False(howTo.activeSelf);
        // Cancelling writes this log line with both flags false.
        Assert.Contains("SetControlsCanceled isAlternative=False, isFirstTime=False", Log);

        hud.SetActive(false);
        Storage.IncGameIndex();
        // After IncGameIndex, ShowControlsFirstTime no longer opens how-to-play.
        controls.ShowControlsFirstTime();
        Assert.False(howTo.activeSelf);
        controls.ShowControls();
        controls.EnableAlternativeControlScheme();
        Assert.True(howTo.activeSelf);
        // Outside the first game, choosing a scheme leaves the hidden HUD hidden while the choice
        // is still saved.
        Assert.False(hud.activeSelf);
        Assert.True(Storage.isAlternativeControls());
    }

    /// The alert shows the saved flag when enabled and follows the event; off, it hears nothing.
    [Fact]
    public void NewTownAlertFollowsSavedFlagOnlyWhileListening() {
        Storage.ChangeNewTownAlert(true);
        GameObject go = Inactive("Towns");
        AlertEnabler alert = go.AddComponent<AlertEnabler>();
        GameObject sign = alert.alertObject = Inactive("Alert");
        go.SetActive(true);
        // On activation the alert copies the saved flag; while active it follows every change at
        // once.
        Assert.True(sign.activeSelf);
        Storage.ChangeNewTownAlert(false);
        Assert.False(sign.activeSelf);
        go.SetActive(false);
        Storage.ChangeNewTownAlert(true);
        // An inactive object misses the change but reads the flag again when it is reactivated.
        Assert.False(sign.activeSelf);
        go.SetActive(true);
        Assert.True(sign.activeSelf);
        alert.enabled = false;
        Storage.ChangeNewTownAlert(false);
        // A disabled component also ignores changes; enabling it again re-reads the saved value.
        Assert.True(sign.activeSelf);
        alert.enabled = true;
        Assert.False(sign.activeSelf);
    }

    /// Day 1 quest saved for today; its reward once, no more counting; then the countdown.
    [Fact]
    public void DailyQuestRewardsDayOneOnceThenCountsDown() {
        // Storage holds no quest for today, so Daily starts day 1 and saves today's date and a
        // quest type.
        DailyManager daily = Daily();
        DailyEnum type = Storage.GetLastDailyType();
        Assert.Equal(DateTime.Now.Day, Storage.GetLastDailyDay());
        Assert.StartsWith("<size=34>DAY 1:", slider.discriptionText.text);
        Assert.True(slider.stamps[0].activeSelf && !slider.stamps[1].activeSelf);
        Assert.Equal(DailyReward.NoReward, daily.TryUnlockDaily());
        // 1000 is enough to complete the quest, which turns the reward from NoReward into
        // Reward50.
        daily.IncDaily(type, 1000);
        Assert.Equal(DailyReward.Reward50, daily.TryUnlockDaily());
        Assert.Equal("Come back later", slider.discriptionText.text);
        daily.SetRewardGiven();
        // Claiming the reward stamps the next day's slot.
        Assert.True(slider.stamps[1].activeSelf);
        daily.IncDaily(type, 1000);
        // More progress after the claim gives no second reward.
        Assert.Equal(DailyReward.NoReward, daily.TryUnlockDaily());
        Host.Run(1.1f);
        // After a second the button shows a countdown in minutes and stays disabled.
        Assert.Contains("min", slider.button.GetComponentInChildren<Text>().text);
        Assert.False(slider.button.interactable);
    }

    /// Day 5 gives the tank; after SetRewardGiven a new day brings day 6 and Reward200.
    [Fact]
    public void DailyRewardByDayIndexAcrossANewDay() {
        // Index 4 is day 5, whose reward is the tank; 60 units of distance complete it.
        SavedDaily(DailyEnum.Distance, 4);
        DailyManager daily = Daily();
        daily.IncDaily(DailyEnum.Distance, 60);
        Assert.Equal(DailyReward.RewardTank, daily.TryUnlockDaily());
        daily.SetRewardGiven();
        daily.gameObject.SetActive(false);
        // DateTime.Day runs from 1 to 31, so day 0 never matches today and forces a new day.
        Storage.SetLastDailyDay(0);
        daily = Daily();
        Assert.StartsWith("<size=34>DAY 6:", slider.discriptionText.text);
        Assert.True(slider.stamps[5].activeSelf);
        daily.IncDaily(Storage.GetLastDailyType(), 1000);
        Assert.Equal(DailyReward.Reward200, daily.TryUnlockDaily());
    }

    [Fact]
    public void NewDayNeverRepeatsYesterdaysQuestType() {
        foreach (DailyEnum type in Enum.GetValues<DailyEnum>()) {
            Host.Reset();
            Storage.SetLastDailyType(type);
            Daily();
            // Every quest type is tried as yesterday's, and each fresh day must pick a different
            // one.
            Assert.NotEqual(type, Storage.GetLastDailyType());
        }
    }

    /// A restart the same day keeps an integral quest's count, and an unclaimed reward until it is given.
    [Fact]
    public void SameDayRestartKeepsCountAndUnclaimedReward() {
        SavedDaily(DailyEnum.ChangeLaneSum, 0);
        // 14 counted now plus one after a restart reaches 15, the goal the integral theory case
        // below also uses.
        Daily().IncDaily(DailyEnum.ChangeLaneSum, 14);
        Restart().IncDaily(DailyEnum.ChangeLaneSum);
        DailyManager daily = Restart();
        Assert.Equal(DailyReward.Reward50, daily.TryUnlockDaily());
        daily.SetRewardGiven();
        // Once the reward is given, a further restart the same day offers nothing.
        Assert.Equal(DailyReward.NoReward, Restart().TryUnlockDaily());
    }

    /// A per-game quest restarts its count on StartGame; an integral one keeps counting.
    [Theory]
    [InlineData(DailyEnum.ChangeLane, 4, false)]
    [InlineData(DailyEnum.ChangeLaneSum, 15, true)]
    public void DailyCountPerGameOrIntegral(DailyEnum type, int max, bool integral) {
        SavedDaily(type, 0);
        DailyManager daily = Daily();
        daily.IncDaily(type, max - 1);
        EventManager.TriggerEvent(Events.StartGame);
        // After StartGame the per-game count is 1 of 4, while the integral count is 15 of 15.
        daily.IncDaily(type);
        Assert.Equal(integral ? DailyReward.Reward50 : DailyReward.NoReward, daily.TryUnlockDaily());
    }
}
