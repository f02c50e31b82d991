/*
 * Static helpers around the Soomla store for the remove-ads and level-pack purchases. Ownership is
 * read from the inventory balance of each lifetime good, and level pack numbers 2 to 5 are mapped
 * to and from product IDs. With DEBUG_IAPS set, purchases skip the market: the item is granted
 * directly and the purchase event is raised by hand, so listeners react as if it were a real sale.
 * showingAlert is true while the thank-you alert after a remove-ads purchase is on screen.
 */
using UnityEngine;
using Soomla.Store;

public class IAPHelpers {

	public static bool showingAlert = false;
	
	public static bool DEBUG_IAPS = false;
	
	public static void OnRemoveAdsPurchase(){
		Debug.Log("IAPHelper showingAlert OnRemoveAdsPurchase");
		showingAlert = true;
		NiceAlert.NiceAlertInstance.Show("Ads Removed", "Thank you for supporting our game!", ()=>{
			showingAlert = false;
		});
	}
	
	public static void Initialize(){
		showingAlert = false;
	}
	
	public static bool HasRemovedAds(){
		return StoreInventory.GetItemBalance(IAPAssets.REMOVE_ADS_PRODUCT_ID) > 0;
	}
	
	public static void PurchaseRemoveAds()
	{
		if(DEBUG_IAPS){
			StoreInventory.GiveItem(IAPAssets.REMOVE_ADS_PRODUCT_ID, 1);
			StoreEvents.OnItemPurchased(GetVirtualGoodFromIAPAssets(IAPAssets.REMOVE_ADS_PRODUCT_ID), string.Empty);
		}else{
			StoreInventory.BuyItem(IAPAssets.REMOVE_ADS_PRODUCT_ID);
		}
	}
	
	public static VirtualGood GetVirtualGoodFromIAPAssets(string productId){
		IAPAssets assets = new IAPAssets();
		foreach(VirtualGood vg in assets.GetGoods()){
			// Casts to PurchasableVirtualItem to read the ID. Each call builds a new IAPAssets,
			// but GetGoods returns its shared static goods. The method gives null when no good
			// matches.
			if(((PurchasableVirtualItem)vg).ID == productId){
				return vg;
			}
		}
		return null;
	}
	
	public static void PurchaseLevelPack(int number){
		string productId = GetProductIDForLevelPack(number);
		// Guards against the null returned for pack numbers outside 2 to 5, which turns the call
		// into a no-op.
		if(productId != null && productId.Length > 0){
			if(DEBUG_IAPS){
				StoreInventory.GiveItem(productId, 1);
				StoreEvents.OnItemPurchased(GetVirtualGoodFromIAPAssets(productId), string.Empty);
			}else{
				StoreInventory.BuyItem(productId);
			}
		}
	}

	public static bool HasPurchasedLevelPack(int number){
		string productId = GetProductIDForLevelPack(number);
		if(productId != null && productId.Length > 0){
			return StoreInventory.GetItemBalance(productId) > 0;
		}else{
			return false;
		}
	}
	
	public static string GetProductIDForLevelPack(int number){
		if(number < 2 || number > 5){
			Debug.Log("[IAPHelper] GetProductIDForLevelPack(" + number + ") is invalid");
			return null;
		}
		if(number == 2){
			return IAPAssets.UNLOCK_LEVEL_PACK_2_ID;
		}else if(number == 3){
			return IAPAssets.UNLOCK_LEVEL_PACK_3_ID;
		}else if(number == 4){
			return IAPAssets.UNLOCK_LEVEL_PACK_4_ID;
		}else if(number == 5){
			return IAPAssets.UNLOCK_LEVEL_PACK_5_ID;
		}else{
			return null;
		}
	}
	
	public static int GetLevelPackNumForProductId(string productId){
		if(productId == IAPAssets.UNLOCK_LEVEL_PACK_2_ID){
			return 2;
		}else if(productId == IAPAssets.UNLOCK_LEVEL_PACK_3_ID){
			return 3;
		}else if(productId == IAPAssets.UNLOCK_LEVEL_PACK_4_ID){
			return 4;
		}else if(productId == IAPAssets.UNLOCK_LEVEL_PACK_5_ID){
			return 5;
		}else{
			// Returns -2 for any ID that is not a level pack, including the remove-ads ID.
			return -2;
		}
	}
	
	public static void RestorePurchases(){
		SoomlaStore.RestoreTransactions();
	}

}
