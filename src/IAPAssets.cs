/*
 * Declares the store catalogue that Soomla reads through IStoreAssets. It has one lifetime good
 * that removes ads and four lifetime goods that unlock level packs 2 to 5, each bought on the
 * platform market at a fixed price. Each good uses its product ID as both item ID and market ID,
 * so inventory lookups can use the same constant. There are no currencies, currency packs or
 * categories, so those getters return empty arrays.
 */
using UnityEngine;
using Soomla.Store;

public class IAPAssets : IStoreAssets {
	public const string REMOVE_ADS_PRODUCT_ID = "com.zalmevel.clocks.removeads";
	public const string UNLOCK_LEVEL_PACK_2_ID = "com.zalmevel.clocks.levelpack2";
	public const string UNLOCK_LEVEL_PACK_3_ID = "com.zalmevel.clocks.levelpack3";
	public const string UNLOCK_LEVEL_PACK_4_ID = "com.zalmevel.clocks.levelpack4";
	public const string UNLOCK_LEVEL_PACK_5_ID = "com.zalmevel.clocks.levelpack5";
	
	
	public static VirtualGood REMOVE_ADS = new LifetimeVG("Remove Ads", "This will remove all ads from the game", REMOVE_ADS_PRODUCT_ID, new PurchaseWithMarket(REMOVE_ADS_PRODUCT_ID, 1.99));
	
	
	public static VirtualGood UNLOCK_LEVEL_PACK_2 = new LifetimeVG("Unlock Level Pack 2", "This will unlock levels 21-40", UNLOCK_LEVEL_PACK_2_ID, new PurchaseWithMarket(UNLOCK_LEVEL_PACK_2_ID, 0.99));
	
	public static VirtualGood UNLOCK_LEVEL_PACK_3 = new LifetimeVG("Unlock Level Pack 3", "This will unlock levels 41-60", UNLOCK_LEVEL_PACK_3_ID, new PurchaseWithMarket(UNLOCK_LEVEL_PACK_3_ID, 0.99));
	
	public static VirtualGood UNLOCK_LEVEL_PACK_4 = new LifetimeVG("Unlock Level Pack 4", "This will unlock levels 61-80", UNLOCK_LEVEL_PACK_4_ID, new PurchaseWithMarket(UNLOCK_LEVEL_PACK_4_ID, 0.99));
	
	public static VirtualGood UNLOCK_LEVEL_PACK_5 = new LifetimeVG("Unlock Level Pack 5", "This will unlock levels 81-100", UNLOCK_LEVEL_PACK_5_ID, new PurchaseWithMarket(UNLOCK_LEVEL_PACK_5_ID, 0.99));
	
	
	public int GetVersion () {
		return 0;
	}

	public VirtualCurrency[] GetCurrencies () {
		return new VirtualCurrency[]{
		};
	}
	
	public VirtualGood[] GetGoods () {
		// Holds only these five goods. IAPHelpers searches this list to map a product ID back to
		// its good.
		return new VirtualGood[]{
			REMOVE_ADS,
			UNLOCK_LEVEL_PACK_2, UNLOCK_LEVEL_PACK_3,
			UNLOCK_LEVEL_PACK_4, UNLOCK_LEVEL_PACK_5
		};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks () {
		return new VirtualCurrencyPack[]{
		};
	}
	
	public VirtualCategory[] GetCategories () {
		return new VirtualCategory[]{
		};
	}
}
