/*
 * Drives the town selection panel, fed by a SaneHorizontalSnap on the same object. Each town index
 * it reports updates the description, the mission or found-car counter, and the play or buy
 * button. Towns are Soomla virtual goods, so ownership means an item balance above zero, and the
 * price is parsed from the purchase type. Buying spends coins through StoreInventory, and pressing
 * play stores the chosen town in Storage before notifying listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class TownSelector : MonoBehaviour {

    public Text discrText;
    public Text missionTextCount;
    public Text missionText;
    public Text missionTitle;
    public GameObject playButton;
    public GameObject buyButton;

    public UnityEvent onPlayButtonPress;

    public MissionManager missionManager;

    private bool isInitialised;
    private int townIndex;
    
    VirtualGood[] townArr;

    /// <summary>
    /// Mission totals indexed by townIndex and shown as the counter's denominator. The array must
    /// cover every index the scroller can report.
    /// </summary>
    private int[] maxMissionInTown = {7,9,8,0, 0, 0, 0, 0};

    /// <summary>
    /// Item ids counted for the found-car totals: the first list for SKY_ISLANDS, the second for
    /// IDLE_GAME and NEW_YEAR.
    /// </summary>
    private string[] secretCarIds = new string[] { "taxi_pizza_id", "prison_bus_id", "monster_truck_id", "lamber_track_id" };
    private string[] secretCarIdsOther = new string[] { "secretcar7_id", "CNN_id2", "Hover_id" };


	void Awake()
	{
        townArr = TrafficAssets.GetTowns();

        // Hooked up in Awake, which Unity runs before any Start on the object, so it is set before
        // the scroller fires its first selection. Towns 0 and 1 get a TryOpenTown call on every
        // Awake.
        GetComponent<SaneHorizontalSnap>().selectionChanged = OnTownSelect;

        missionManager.TryOpenTown(0);
        missionManager.TryOpenTown(1);


        if (!isInitialised)
            Initialise();
    }

    void Initialise()
    {
        isInitialised = true;
    }

    void OnTownSelect(int townIndex)
    {
        Debug.Log("<b>Town Index:</b>" + townIndex);
        this.townIndex = townIndex;
        DisplayButtons();
        DisplayText();
    }

    /// <summary>
    /// showAnyway forces the play button without checking ownership. An unowned town gets the buy
    /// button labelled with its price, interactive only when the coin balance covers it.
    /// </summary>
    void DisplayButtons(bool showAnyway = false)
    {
        if (hasCurTown() || showAnyway)
        {
            playButton.SetActive(true);
            buyButton.SetActive(false);
        }
        else if(maxMissionInTown[townIndex]==100)
        {
            playButton.SetActive(false);
            buyButton.SetActive(false);

        }
        else
        {
            playButton.SetActive(false);
            buyButton.SetActive(true);
            buyButton.GetComponentInChildren<Text>().text = GetTownCost().ToString();
            buyButton.GetComponent<Button>().interactable = CanAffordTown();
        }   
    }

    int GetTownCost()
    {
        // int.Parse throws FormatException if the price string isn't a plain integer.
        return int.Parse(townArr[townIndex].PurchaseType.GetPrice());
    }

    bool hasCurTown()
    {
        return (StoreInventory.GetItemBalance(townArr[townIndex].ItemId) > 0);
    }

    bool CanAffordTown()
    {
        int coinsCount = StoreInventory.GetItemBalance(TrafficAssets.COIN_CURRENCY.ItemId);
        return (coinsCount >= GetTownCost());
    }

    /// <summary>
    /// Counts owned items, not quantities: an id with balance 3 still adds 1.
    /// </summary>
    int SecretCarsCount()
    {
        int count = 0;
        for(int i=0;i<secretCarIds.Length;i++)
        {
            count += StoreInventory.GetItemBalance(secretCarIds[i])>0?1:0;
        }
        return count;
    }

    int SecretCarsOtherCount()
    {
        int count = 0;
        for (int i = 0; i < secretCarIdsOther.Length; i++)
        {
            count += StoreInventory.GetItemBalance(secretCarIdsOther[i]) > 0 ? 1 : 0;
        }
        return count;
    }

    void DisplayText(bool showAnyway = false)
    {
        discrText.text = townArr[townIndex].Description;

        // The title is reset on each call because the special-town branches overwrite it. For the
        // car towns the counter reads owned over listed, so 2 of 4 owned gives "2 / 4". An owned
        // town shows the stored current mission over the total, for example "3 / 7".
        missionTitle.text = "MISSIONS";

        if (townIndex == (int)TownEnum.SKY_ISLANDS)
        {
            missionText.enabled = false;
            missionTextCount.text = SecretCarsCount()+" / "+secretCarIds.Length;
            missionTextCount.enabled = true;
            missionTitle.text = "CARS FOUND";
            missionTitle.enabled = true;
        }
        else if (townIndex == (int)TownEnum.IDLE_GAME)
        {
            missionText.enabled = false;
            missionTextCount.text = SecretCarsOtherCount() + " / " + secretCarIdsOther.Length;
            missionTextCount.enabled = true;
            missionTitle.text = "CARS FOUND";
            missionTitle.enabled = true;
        }
        else if (townIndex == (int)TownEnum.NEW_YEAR)
        {
            missionText.enabled = false;
            missionTextCount.text = SecretCarsOtherCount() + " / " + secretCarIdsOther.Length;
            missionTextCount.enabled = true;
            missionTitle.text = "HOLIDAY CARS FOUND";
            missionTitle.enabled = true;
        }
        else if (hasCurTown() || showAnyway)
        {
            missionText.enabled = false;
            missionTextCount.enabled = true;
            missionTitle.enabled = true;

            missionTextCount.text = Storage.GetCurMissionInTown(townIndex) + " / " + maxMissionInTown[townIndex];
        }
        else
        {
            if (maxMissionInTown[townIndex] == 100)
            {
                missionText.enabled = false;
                missionTextCount.enabled = false;
                missionTitle.enabled = true;
            }
            else
            {
                // Only towns 1 and 2 have an unlock hint. Other unowned towns keep whatever
                // missionText and enabled flags the previous call left.
                if (townIndex == 1)
                {
                    missionText.text = "To open: complete 3 missions in Summer Town or";

                    missionText.enabled = true;
                    missionTextCount.enabled = false;
                    missionTitle.enabled = true;
                }
                else if (townIndex == 2)
                {
                    missionText.text = "To open: complete 3 missions in Winter Town or";

                    missionText.enabled = true;
                    missionTextCount.enabled = false;
                    missionTitle.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// The purchase runs only for an unowned, affordable town. Both refreshes pass showAnyway, so
    /// the play button and mission counter are shown after the click either way.
    /// </summary>
    public void OnBuyButtonClick()
    {
        if (!hasCurTown() && CanAffordTown())
        {
            StoreInventory.BuyItem(townArr[townIndex].ItemId, string.Empty);

            Analytics.CustomEvent("BuyTown", new Dictionary<string, object>
            {
                { "Town", townArr[townIndex].Name}
            });
        }
        DisplayButtons(showAnyway: true);
        DisplayText(showAnyway: true);
    }

    /// <summary>
    /// The town index is saved before the event fires, so listeners can read it from Storage.
    /// </summary>
    public void OnPlayButtonClick()
    {
        SetCurrentTown();
        onPlayButtonPress.Invoke();
    }

    void SetCurrentTown()
    {
        Analytics.CustomEvent("SelectTown", new Dictionary<string, object>
            {
                { "Town", townArr[townIndex].Name}
            });

        Storage.SetCurTownInd(townIndex);
    }
}
