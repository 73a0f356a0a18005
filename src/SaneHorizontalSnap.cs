/*
 * Makes a horizontal ScrollRect snap to whole panes. On Start it measures the content and its
 * layout group to compute one snap offset per child, then restores the pane saved in Storage and
 * scrolls there. After a drag, or on the next and previous buttons, it finds or steps to a pane
 * and animates the scroll with a short coroutine. Each selection fires selectionChanged, with pane
 * indices remapped to town indices unless this is the car scroller, and the town pane is saved
 * back to Storage. Drag start and scroll end are reported through isScrollingStatusChanged for the
 * town scroller only.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class SaneHorizontalSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    int curPane = 0;
    private int maxPane = 0;
    ScrollRect scrollRect;
    float[] snapPositions;
    float scrollRectContentWidth;
    float canvasWidth;


    public bool isCarScroller = false;

    public System.Action<int> selectionChanged;
    public System.Action<bool> isScrollingStatusChanged;

    // Use this for initialization
    void Start()
	{
		scrollRect = GetComponent<ScrollRect>();
		scrollRectContentWidth = GetComponent<ScrollRect>().content.rect.width;
		canvasWidth = GetComponent<RectTransform>().rect.width;

		GetContainerData();
        int ind = isCarScroller ? Storage.GetCurCarInd() : GetCurPaneInd();
		// Jumping straight to the target before ScrollToPane makes the coroutine lerp from the
		// target to itself. The restored pane therefore appears without visible motion, while the
		// selection event and the save still run.
		scrollRect.horizontalNormalizedPosition = snapPositions[ind] / (scrollRectContentWidth - canvasWidth);
		ScrollToPane(ind);

    }

    int GetCurPaneInd(){
		curPane = Storage.GetCurPaneInd();
		return curPane;
    }

    TownEnum GetCurTown(){
        return (TownEnum)GetCurPaneInd();
    }

    /// <summary>
    /// Assumes equal-width children laid out by the HorizontalLayoutGroup. Each snap value is the
    /// content offset that centres child i in the viewport. With content 1000 wide, no padding or
    /// spacing, four children and a 250-wide viewport, childWidth is 250 and the offsets are 0,
    /// 250, 500 and 750.
    /// </summary>
    void GetContainerData()
	{
		RectTransform container = GetComponent<ScrollRect>().content;
		HorizontalLayoutGroup hlg = GetComponentInChildren<HorizontalLayoutGroup>();

		int childCount = container.childCount;
        float containerWidth = container.rect.width;
        int leftPadding = hlg.padding.left;
		int rightPadding = hlg.padding.right;
		float spacing = hlg.spacing;

        float childWidth = (containerWidth - leftPadding - rightPadding - (childCount - 1) * spacing) / childCount;
        float pivotOffset = leftPadding + childWidth / 2;
        maxPane = childCount;
        snapPositions = new float[childCount];

		for (int i = 0; i < childCount; i++)
		{
			snapPositions[i] = pivotOffset + i * (childWidth + spacing) - canvasWidth / 2;       
		}

    }

    public void ScrollToPane(int pane)
    {
        // Offsets are divided by the scrollable range (content width minus viewport width) to get
        // a normalized position. In the example above, pane 2 gives 500 / 750 ≈ 0.67; the content
        // must be wider than the viewport for this to be finite.
        StartCoroutine(LinearScroll(snapPositions[pane] / (scrollRectContentWidth - canvasWidth)));
        curPane = pane;
        SelectionChangeMagic(pane);
        if (!isCarScroller)
        {
            Storage.SetCurPaneInd(pane);
        }


    }

    /// <summary>
    /// Fixed remapping from pane order to town index for panes 0 to 5; for example, pane 1 is town
    /// 2 and pane 3 is town 5. Any other pane passes through unchanged.
    /// </summary>
    int MapPaineToTownIdex(int pane)
    {
        if (pane == 0)
            return 0;
        if (pane == 1)
            return 2;
        if (pane == 2)
            return 1;
        if (pane == 3)
            return 5;
        if (pane == 4)
            return 6;
        if (pane == 5)
            return 7;


        return pane;
    }

    /// <summary>
    /// selectionChanged is invoked without a null check, so it must be assigned before the first
    /// ScrollToPane or Invoke throws.
    /// </summary>
    void SelectionChangeMagic(int pane)
    {
        if (!isCarScroller)
        {
            int ind = MapPaineToTownIdex(pane);
            selectionChanged.Invoke(ind);
        }
        else
        {
            selectionChanged.Invoke(pane);
        }
    }

    public int GetSelectedTownIndex()
    {
        return MapPaineToTownIdex(curPane);
    }

    /// <summary>
    /// Twenty steps of 5% each, at least 10 ms apart, end exactly on endPos. Only the town scroller
    /// then reports that scrolling has stopped.
    /// </summary>
    IEnumerator LinearScroll(float endPos)
    {
        float startPos = scrollRect.horizontalNormalizedPosition;
        for (int i = 1; i <= 20; i++)
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(startPos, endPos, i * 0.05f);
            yield return new WaitForSeconds(.01f);
        }

        if (!isCarScroller)
        {
            if (isScrollingStatusChanged != null) isScrollingStatusChanged(false);
        }
    }

    /// <summary>
    /// Stops at the last pane; PreviousPane likewise stops at the first.
    /// </summary>
    public void NextPane()
    {
        if (curPane < maxPane-1)
        {
            curPane++;
            ScrollToPane(curPane);

        }
    }

    public void PreviousPane()
    {
        if (curPane > 0)
        {       
            curPane--;
            ScrollToPane(curPane);

        }
    }

    /// <summary>
    /// Converts the normalized position back to pixels and picks the closest snap offset. On a tie
    /// the lower index wins, because the comparison is strict.
    /// </summary>
    int FindNearestPane()
	{
        int pane = 0;

        float curScrollPos = scrollRect.horizontalNormalizedPosition * (scrollRectContentWidth - canvasWidth);
        float minDistanceToSnapPos = Mathf.Abs(snapPositions[0] - curScrollPos);
		float curDistance;

		for (int i = 0; i < maxPane; i++)
        {
            curDistance = Mathf.Abs(snapPositions[i] - curScrollPos);

            if (minDistanceToSnapPos > curDistance)
            {
                minDistanceToSnapPos = curDistance;
                pane = i;
            }
		}

		return pane;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isCarScroller)
        {
            if (isScrollingStatusChanged != null) isScrollingStatusChanged(true);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollToPane(FindNearestPane());
    }

    public void ScrollToNearestPlane()
    {
        ScrollToPane(FindNearestPane());
    }
}
