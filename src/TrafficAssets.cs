using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

/// <summary>
/// The game's store catalogue: coins, coin packs, no-ads, one good per town and one per car.
/// </summary>
public class TrafficAssets : IStoreAssets {
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(0, "Coins", "coin_currency_id");

    public static VirtualCurrencyPack COIN_PACK_1K = new VirtualCurrencyPack(0, "1000 coins", "coin_pack_1k_id",
        1000, COIN_CURRENCY.ItemId, new PurchaseWithMarket("coin_pack_1k_id", 0.99));
    public static VirtualCurrencyPack COIN_PACK_5K = new VirtualCurrencyPack(0, "5000 coins", "coin_pack_5k_id",
        5000, COIN_CURRENCY.ItemId, new PurchaseWithMarket("coin_pack_5k_id", 1.99));
    public static VirtualCurrencyPack COIN_PACK_50K = new VirtualCurrencyPack(0, "50000 coins", "coin_pack_50k_id",
        50000, COIN_CURRENCY.ItemId, new PurchaseWithMarket("coin_pack_50k_id", 4.99));

    public static LifetimeVG NO_ADS = new LifetimeVG(0, "No ads", "no_ads_id", new PurchaseWithMarket("no_ads_id", 1.99));

    // By town index (TownEnum); each town's Name is its index.
    static VirtualGood[] towns = {
        Town(0, "Summer Town", 500),
        Town(1, "Winter Town", 2000),
        Town(2, "Snow Valley", 4000),
        Town(3, "Wrong Turn: drive against the traffic", 3000),
        Town(4, "Two Way: traffic in both directions", 3000),
        Town(5, "Beach Front", 6000),
        Town(6, "Sky Islands", 8000),
        Town(7, "Idle Game", 8000),
        Town(8, "Otherworld", 10000),
        Town(9, "New Year", 8000)
    };

    static LifetimeVG Town(int index, string description, int price) {
        return new LifetimeVG(index, description, "town_" + index + "_id",
            new PurchaseWithVirtualItem(COIN_CURRENCY.ItemId, price));
    }

    public static VirtualGood[] GetTowns() {
        return towns;
    }

    public static bool hasNoAds() {
        return NO_ADS.GetBalance() > 0;
    }

    /// <summary>
    /// A new player owns the first town and the first car.
    /// </summary>
    public static void GiveStarterGoods() {
        if (towns[0].GetBalance() == 0) {
            towns[0].Give(1);
        }
        string starterCarId = Resources.Load<CarList>("CarArray").carArray[0].storeId;
        if (StoreInventory.GetItemBalance(starterCarId) == 0) {
            StoreInventory.GiveItem(starterCarId, 1);
        }
    }

    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[] { COIN_CURRENCY };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[] { COIN_PACK_1K, COIN_PACK_5K, COIN_PACK_50K };
    }

    /// <summary>
    /// Towns, no-ads and the cars: Money cars on the market (product id = storeId, cost in cents),
    /// every other car priced in coins (cars the game gives are never bought).
    /// </summary>
    public VirtualGood[] GetGoods() {
        List<VirtualGood> goods = new List<VirtualGood>(towns);
        goods.Add(NO_ADS);
        foreach (CarInfo car in Resources.Load<CarList>("CarArray").carArray) {
            PurchaseType price;
            if (car.currency == Currency.Money) {
                price = new PurchaseWithMarket(car.storeId, car.cost / 100.0);
            } else {
                price = new PurchaseWithVirtualItem(COIN_CURRENCY.ItemId, car.cost);
            }
            goods.Add(new LifetimeVG((int)car.Name, car.Discr, car.storeId, price));
        }
        return goods.ToArray();
    }
}
