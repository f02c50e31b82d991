// Stand-in for the Soomla store plug-in (billing): a catalogue of goods and a store that never takes payment,
// so every purchase comes back cancelled and nothing is owned unless a test sets a balance.
using System;
using System.Collections.Generic;

namespace Soomla
{
    /// <summary>
    /// Initialize fills Goods and raises both market refresh events before it returns, BuyItem and
    /// GiveItem leave balances alone, and GetItemBalance reads only what SetItemBalance stored.
    /// </summary>
    public class SoomlaEntity
    {
        public string ID;
        public string Name;
        public string Description;

        public SoomlaEntity(string name, string description, string id)
        {
            Name = name;
            Description = description;
            ID = id;
        }
    }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency { }

    public class VirtualCurrencyPack { }

    public class VirtualCategory { }

    public class MarketItem
    {
        public string ProductId;
        public double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }
    }

    public abstract class VirtualItem : Soomla.SoomlaEntity
    {
        protected VirtualItem(string name, string description, string itemId)
            : base(name, description, itemId) { }

        public string ItemId { get { return ID; } }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    // A good bought once and kept for good.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    // Plain delegate fields (not events): the game raises OnItemPurchased itself.
    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action OnMarketItemsRefreshStarted = delegate { };
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        public static Action<string> OnMarketItemsRefreshFailed = delegate { };
    }

    public static class SoomlaStore
    {
        // The goods of the catalogue given to Initialize.
        internal static List<VirtualGood> Goods = new List<VirtualGood>();

        public static void Initialize(IStoreAssets storeAssets)
        {
            Goods.Clear();
            VirtualGood[] goods = storeAssets == null ? null : storeAssets.GetGoods();
            if (goods != null)
            {
                foreach (VirtualGood good in goods)
                {
                    if (good != null) Goods.Add(good);
                }
            }
            Console.WriteLine("[store] initialized with " + Goods.Count + " goods");

            StoreEvents.OnMarketItemsRefreshStarted();
            List<MarketItem> marketItems = new List<MarketItem>();
            foreach (VirtualGood good in Goods)
            {
                PurchaseWithMarket pwm = good.PurchaseType as PurchaseWithMarket;
                if (pwm != null && pwm.MarketItem != null) marketItems.Add(pwm.MarketItem);
            }
            StoreEvents.OnMarketItemsRefreshFinished(marketItems);
        }

        public static void RestoreTransactions()
        {
            Console.WriteLine("[store] restoring transactions: nothing owned");
            StoreEvents.OnRestoreTransactionsFinished(true);
        }

        internal static VirtualGood FindGood(string itemId)
        {
            foreach (VirtualGood good in Goods)
            {
                if (good.ID == itemId) return good;
            }
            return null;
        }
    }

    public static class StoreInventory
    {
        static Dictionary<string, int> balances = new Dictionary<string, int>();

        public static void BuyItem(string itemId)
        {
            VirtualGood item = SoomlaStore.FindGood(itemId);
            // An unknown id is only logged here, whereas Soomla throws
            // VirtualItemNotFoundException.
            if (item == null)
            {
                Console.WriteLine("[store] no item '" + itemId + "' in the catalogue; nothing bought");
                return;
            }
            Console.WriteLine("[store] purchase of " + itemId + " cancelled (no payment)");
            StoreEvents.OnItemPurchaseStarted(item);
            StoreEvents.OnMarketPurchaseCancelled(item);
        }

        public static void GiveItem(string itemId, int amount)
        {
            // The amount is ignored here, whereas Soomla's GiveItem adds it to the item's balance.
            Console.WriteLine("[store] give " + amount + " x " + itemId + " ignored; balance unchanged");
        }

        public static int GetItemBalance(string itemId)
        {
            int balance;
            // A null or unknown id gives 0 here, whereas Soomla throws
            // VirtualItemNotFoundException for an unknown id.
            if (itemId != null && balances.TryGetValue(itemId, out balance)) return balance;
            return 0;
        }

        // Only tests call this; the game and host never do.
        public static void SetItemBalance(string itemId, int balance)
        {
            balances[itemId] = balance;
        }
    }
}
