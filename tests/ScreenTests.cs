/*
 * Tests ColorChanger, the Cheats resolution and light toggles, and SaneHorizontalSnap for car and
 * town scrollers. Snap builds a 100-wide viewport whose content is 100 units per pane and sends
 * the selection and scrolling callbacks into list fields; xUnit makes a new instance for each
 * test, so the lists start empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest {
    [Fact]
    public void ColorChangerPaintsTheMaterial() {
        GameObject go = Inactive("Car");
        var material = new Material();
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        go.AddComponent<ColorChanger>();
        go.SetActive(true);
        Host.Step();
        float[] rgb = { material.color.r, material.color.g, material.color.b };
        Assert.Equal(0, rgb.Min());
        // One channel at 0 and the largest at 0.5 or more means a saturated colour.
        Assert.InRange(rgb.Max(), 0.5f, 1);
    }

    [Fact]
    public void CheatsCycleResolutionsAndToggleLights() {
        GameObject go = Inactive("Cheats");
        var cheats = go.AddComponent<Cheats>();
        cheats.text = Add<Text>("t");
        cheats.light1 = new GameObject();
        cheats.light2 = new GameObject();
        go.SetActive(true);
        Host.Step();
        Assert.Contains("Found Resolutions: 3", Log);
        string shown = cheats.text.text;
        for (int i = 0; i < 4; i++) {
            cheats.CycleResolutions();
            shown += ", " + cheats.text.text.Split(' ')[0];
        }
        // The first entry is the full starting description; each later one is just the width,
        // wrapping back to 1080 after three resolutions.
        Assert.Equal("1080 x 1920 @ 60Hz, 1080, 720, 540, 1080", shown);
        cheats.ToogleLight1();
        cheats.ToogleLight2();
        // New GameObjects start active, so one toggle each turns both lights off.
        Assert.False(cheats.light1.activeSelf || cheats.light2.activeSelf);
    }

    readonly List<int> selected = new List<int>();
    readonly List<bool> scrolling = new List<bool>();

    SaneHorizontalSnap Snap(int panes, bool car) {
        GameObject go = Inactive("Scroller");
        ((RectTransform)go.transform).sizeDelta = new Vector2(100, 50);
        var content = Child<HorizontalLayoutGroup>(go, "Content").GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(100 * panes, 50);
        for (int i = 0; i < panes; i++) {
            new GameObject("Pane").transform.SetParent(content);
        }
        go.AddComponent<ScrollRect>().content = content;
        var snap = go.AddComponent<SaneHorizontalSnap>();
        snap.isCarScroller = car;
        snap.selectionChanged = selected.Add;
        snap.isScrollingStatusChanged = scrolling.Add;
        go.SetActive(true);
        Host.Step();
        return snap;
    }

    [Fact]
    public void CarScrollerSnapsToPanes() {
        Storage.SetCurCarInd(2);
        var snap = Snap(4, true);
        var scroll = snap.GetComponent<ScrollRect>();
        snap.NextPane();
        snap.NextPane();
        Host.Run(0.5f);
        Assert.Equal(1, scroll.horizontalNormalizedPosition, 3);
        for (int i = 0; i < 4; i++) {
            snap.PreviousPane();
        }
        scroll.horizontalNormalizedPosition = 0.6f;
        snap.OnEndDrag(null);
        scroll.horizontalNormalizedPosition = 0.9f;
        snap.ScrollToNearestPlane();
        // Starting at pane 2: Next gives 3, and a second Next at the end adds nothing; Previous
        // gives 2, 1 and 0, then stops; position 0.6 is 1.8 of 3 and snaps to 2; 0.9 is 2.7 and
        // snaps to 3.
        Assert.Equal(new[] { 2, 3, 2, 1, 0, 2, 3 }, selected);
        // The car scroller leaves the stored pane index at 0.
        Assert.Equal(0, Storage.GetCurPaneInd());
    }

    [Fact]
    public void TownScrollerMapsAndStoresPanes() {
        Storage.SetCurPaneInd(6);
        var snap = Snap(7, false);
        snap.OnBeginDrag(null);
        for (int i = 0; i < 7; i++) {
            snap.PreviousPane();
        }
        snap.NextPane();
        Host.Run(0.5f);
        // The callback gets mapped values, while Storage keeps the pane reached, 1.
        Assert.Equal(new[] { 6, 7, 6, 5, 1, 2, 0, 2 }, selected);
        Assert.Equal(1, Storage.GetCurPaneInd());
        // OnBeginDrag reports scrolling, and settling after the move reports it stopped.
        Assert.Equal(new[] { true, false }, scrolling.Take(2));
    }
}
