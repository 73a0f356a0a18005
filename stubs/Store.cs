// Stand-in for the store library (Soomla.Store): a catalogue of virtual items handed over by
// SoomlaStore.Initialize, balances kept in PlayerPrefs, purchases with a virtual item (coins), and
// market purchases that the platform's billing answers unpaid. Billing at the end stands in for the
// platform's billing service: only a test's own call completes a market purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
    public abstract class VirtualItem {
        public string ItemId;
        /// <summary>
        /// Name is an int here; the store library's VirtualItem.Name is a string.
        /// </summary>
        public int Name;
        public string Description;

        protected VirtualItem(int name, string description, string itemId) {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public void Give(int amount) {
            StoreInventory.GiveItem(ItemId, amount);
        }

        public int GetBalance() {
            return StoreInventory.GetItemBalance(ItemId);
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(int name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId) {
            PurchaseType = purchaseType;
            purchaseType.associatedItem = this;
        }

        public void Buy(string payload) {
            PurchaseType.Buy(payload);
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem {
        protected VirtualGood(int name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) {
        }
    }

    public class LifetimeVG : VirtualGood {
        public LifetimeVG(int name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) {
        }
    }

    public class VirtualCurrency : VirtualItem {
        public VirtualCurrency(int name, string description, string itemId)
            : base(name, description, itemId) {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem {
        internal readonly int currencyAmount;
        internal readonly string currencyItemId;

        public VirtualCurrencyPack(int name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) {
            this.currencyAmount = currencyAmount;
            this.currencyItemId = currencyItemId;
        }
    }

    public abstract class PurchaseType {
        internal PurchasableVirtualItem associatedItem;

        public abstract void Buy(string payload);

        public abstract string GetPrice();
    }

    /// <summary>
    /// Paid with an amount of another item (the coins): with enough of it, the amount is taken, the
    /// item is given and OnItemPurchased is raised; with too little, nothing happens.
    /// </summary>
    public class PurchaseWithVirtualItem : PurchaseType {
        readonly string targetItemId;
        readonly int amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount) {
            this.targetItemId = targetItemId;
            this.amount = amount;
        }

        public override void Buy(string payload) {
            // Too small a balance returns quietly here; the store library throws
            // InsufficientFundsException instead, so no caller of this stub ever sees that error.
            if (StoreInventory.GetItemBalance(targetItemId) < amount) {
                return;
            }
            StoreInventory.GiveItem(targetItemId, -amount);
            associatedItem.Give(1);
            StoreEvents.OnItemPurchased(associatedItem, payload);
        }

        public override string GetPrice() {
            return amount.ToString();
        }
    }

    /// <summary>
    /// Paid through the platform's billing, which answers unpaid: Buy grants and raises nothing.
    /// </summary>
    public class PurchaseWithMarket : PurchaseType {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) {
            MarketItem = new MarketItem(productId, price);
        }

        public override void Buy(string payload) {
            Debug.Log("Billing: " + MarketItem.ProductId + " was not paid");
        }

        public override string GetPrice() {
            return MarketItem.Price.ToString("f2");
        }
    }

    public class MarketItem {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;

        public MarketItem(string productId, double price) {
            ProductId = productId;
            Price = price;
        }
    }

    public static class StoreInventory {
        const string balanceKey = "store_balance_";

        public static int GetItemBalance(string itemId) {
            return PlayerPrefs.GetInt(balanceKey + itemId);
        }

        /// <summary>
        /// A currency pack gives its amount of currency instead; a currency change raises
        /// OnCurrencyBalanceChanged. A negative amount takes.
        /// </summary>
        public static void GiveItem(string itemId, int amount) {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            if (item is VirtualCurrencyPack pack) {
                GiveItem(pack.currencyItemId, pack.currencyAmount * amount);
                return;
            }
            int balance = GetItemBalance(itemId) + amount;
            PlayerPrefs.SetInt(balanceKey + itemId, balance);
            if (item is VirtualCurrency currency) {
                StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
            }
        }

        public static void BuyItem(string itemId, string payload) {
            ((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId)).PurchaseType.Buy(payload);
        }
    }

    public static class StoreInfo {
        internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
        internal static readonly Dictionary<string, PurchasableVirtualItem> marketItems = new Dictionary<string, PurchasableVirtualItem>();

        public static VirtualItem GetItemByItemId(string itemId) {
            // An unknown id throws KeyNotFoundException from the dictionary, where the store
            // library throws VirtualItemNotFoundException.
            return items[itemId];
        }

        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) {
            return marketItems[productId];
        }
    }

    public static class StoreEvents {
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
    }

    public interface IStoreAssets {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public static class SoomlaStore {
        /// <summary>
        /// Registers the catalogue: every item by item id, market items also by product id.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets) {
            foreach (VirtualCurrency currency in storeAssets.GetCurrencies()) {
                StoreInfo.items[currency.ItemId] = currency;
            }
            List<PurchasableVirtualItem> purchasables = new List<PurchasableVirtualItem>(storeAssets.GetGoods());
            purchasables.AddRange(storeAssets.GetCurrencyPacks());
            foreach (PurchasableVirtualItem item in purchasables) {
                StoreInfo.items[item.ItemId] = item;
                if (item.PurchaseType is PurchaseWithMarket market) {
                    StoreInfo.marketItems[market.MarketItem.ProductId] = item;
                }
            }
        }

        public static void RestoreTransactions() {
            // Only logs; the store library asks the market to restore earlier purchases.
            Debug.Log("Billing: no transactions to restore");
        }

        internal static void Reset() {
            StoreInfo.items.Clear();
            StoreInfo.marketItems.Clear();
            StoreEvents.OnItemPurchased = delegate { };
            StoreEvents.OnMarketPurchase = delegate { };
            StoreEvents.OnCurrencyBalanceChanged = delegate { };
        }
    }

    /// <summary>
    /// Stand-in for the platform's billing service (tests only): completes a paid market purchase.
    /// </summary>
    public static class Billing {
        public static void CompletePurchase(string productId, string payload, Dictionary<string, string> data) {
            PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(productId);
            item.Give(1);
            StoreEvents.OnMarketPurchase(item, payload, data);
            StoreEvents.OnItemPurchased(item, payload);
        }
    }
}
