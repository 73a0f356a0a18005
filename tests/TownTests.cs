/*
 * Tests for the town-selection menu: each test builds a scrollable strip of six panes with a snap
 * controller and a TownSelector, sets stored progress, coins and owned items, and then checks what
 * the selector shows and saves. The panes are reached by snapping, by dragging or by the stored
 * pane index. Play and buy clicks are checked against the event, Storage and the store balances.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class TownTests : SceneTest {
    TownSelector s;

    /// <summary>
    /// Builds the menu on pane `pane` with `coins` coins and one of each `owned` item. Storage and
    /// store state are set before the menu object is activated, and all selector fields are
    /// assigned while it is still inactive, so its Awake and OnEnable see them. One Host.Step then
    /// lets the first frame run.
    /// </summary>
    void Menu(int pane, int coins, params string[] owned) {
        MissionManager mm = RoadTests.Road(2, 3).GetComponent<MissionManager>();
        Storage.SetCurPaneInd(pane);
        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, coins);
        foreach (string id in owned) {
            StoreInventory.GiveItem(id, 1);
        }
        GameObject go = Inactive("Towns");
        RectTransform content = (RectTransform)new GameObject("Content").transform;
        content.SetParent(go.transform);
        // Six panes in a 600-wide horizontal layout make each pane 100 wide, which the drag test
        // relies on.
        content.sizeDelta = new Vector2(600, 100);
        content.gameObject.AddComponent<HorizontalLayoutGroup>();
        for (int i = 0; i < 6; i++) {
            new GameObject("Pane").transform.SetParent(content);
        }
        go.AddComponent<ScrollRect>().content = content;
        go.AddComponent<SaneHorizontalSnap>();
        s = go.AddComponent<TownSelector>();
        s.discrText = Child<Text>(go, "D");
        s.missionTextCount = Child<Text>(go, "C");
        s.missionText = Child<Text>(go, "M");
        s.missionTitle = Child<Text>(go, "T");
        s.playButton = new GameObject("Play");
        s.buyButton = ButtonWithText("Buy").gameObject;
        s.onPlayButtonPress = new UnityEvent();
        s.missionManager = mm;
        go.SetActive(true);
        Host.Step();
    }

    [Fact]
    public void OwnedTownShowsProgressAndPlaySavesIt() {
        // Three missions done in town 0 is also the unlock condition named by the hint text, so
        // the town on pane 2 becomes playable with no coins.
        Storage.SetCurMissionInTown(0, 3);
        Menu(0, 0);
        Assert.True(s.playButton.activeSelf);
        Assert.False(s.buyButton.activeSelf);
        Assert.Equal("Summer Town", s.discrText.text);
        Assert.Equal("3 / 7", s.missionTextCount.text);
        Assert.True(Storage.GetNewTownAlert());
        bool played = false;
        s.onPlayButtonPress.AddListener(() => played = true);
        s.GetComponent<SaneHorizontalSnap>().ScrollToPane(2);
        // 25 steps give the snap time to settle and the selector time to refresh before the count
        // is read.
        Host.Step(25);
        Assert.Equal("0 / 9", s.missionTextCount.text);
        s.OnPlayButtonClick();
        Assert.True(played);
        // Pane 2 maps to town index 1, so play saves both indices separately.
        Assert.Equal(1, Storage.GetCurTownInd());
        Assert.Equal(2, Storage.GetCurPaneInd());
    }

    /// <summary>
    /// Panes and town indices differ: pane 1 holds town 2 at 4000 and pane 2 holds town 1 at 2000.
    /// Case one is one coin short, so the button is not interactable and buying changes nothing.
    /// Case two has exactly the price, so the balance drops to 0 and the town is owned.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 4000, 3999, "Winter")]
    [InlineData(2, 1, 2000, 2000, "Summer")]
    public void LockedTownShowsPriceAndHintAndBuysWhenAffordable(int pane, int town, int price, int coins, string hint) {
        Menu(pane, coins);
        Assert.False(s.playButton.activeSelf);
        Assert.Equal(price.ToString(), s.buyButton.GetComponentInChildren<Text>().text);
        Assert.Equal(coins >= price, s.buyButton.GetComponent<Button>().interactable);
        Assert.True(s.missionText.enabled);
        Assert.Equal("To open: complete 3 missions in " + hint + " Town or", s.missionText.text);
        s.OnBuyButtonClick();
        Assert.Equal(coins >= price ? 0 : coins, TrafficAssets.COIN_CURRENCY.GetBalance());
        Assert.Equal(coins >= price ? 1 : 0, TrafficAssets.GetTowns()[town].GetBalance());
    }

    // A new player drags over every pane: each shows its own town, unowned secret-car towns too.
    [Fact]
    public void DraggingShowsEachPanesTown() {
        Menu(0, 0);
        SaneHorizontalSnap snap = s.GetComponent<SaneHorizontalSnap>();
        string[] shown = { "Summer Town 0 / 7", "Snow Valley 4000", "Winter Town 2000", "Beach Front 6000", "Sky Islands 8000 0 / 4", "Idle Game 8000 0 / 3" };
        for (int pane = 0; pane < 6; pane++) {
            snap.OnBeginDrag(null);
            // Pane p's centre sits at 50 + 100p of the 600-wide content, so pane 3 is at 350/600.
            s.GetComponent<ScrollRect>().horizontalNormalizedPosition = (50 + 100 * pane) / 600f;
            snap.OnEndDrag(null);
            Host.Step(25);
            Assert.Equal(pane, Storage.GetCurPaneInd());
            Assert.Equal(pane == 0, s.playButton.activeSelf);
            // The expected string is the description plus the price if the buy button shows and
            // the count if the count text is enabled. The last two panes show both a price and a
            // count.
            string price = s.buyButton.activeSelf ? " " + s.buyButton.GetComponentInChildren<Text>().text : "";
            string count = s.missionTextCount.enabled ? " " + s.missionTextCount.text : "";
            Assert.Equal(shown[pane], s.discrText.text + price + count);
        }
    }

    [Theory]
    [InlineData(4, "1 / 4")]
    [InlineData(5, "1 / 3")]
    public void SecretTownsShowCarsFound(int pane, string found) {
        // Owning both secret towns plus one secret car for each gives a count of 1 in each: one of
        // 4 cars on pane 4 and one of 3 on pane 5.
        Menu(pane, 0, "town_6_id", "town_7_id", "taxi_pizza_id", "secretcar7_id");
        Assert.True(s.playButton.activeSelf);
        Assert.Equal("CARS FOUND", s.missionTitle.text);
        Assert.Equal(found, s.missionTextCount.text);
        Assert.False(s.missionText.enabled);
    }
}
