/*
 * Runs one-time app setup from the first StartUp object to reach Start. It keeps that object
 * across scene loads and initializes both alert canvases. It also hooks logging to store refresh
 * events, signs in when configured to, and starts the Soomla store and Heyzap ads. Finally, it
 * opens the tutorial if it has not been shown yet.
 */
using Heyzap;
using Soomla.Store;
using UnityEngine;

public class StartUp : MonoBehaviour
{
	private static StartUp theStartupSingleton;

	public NiceAlert niceAlertCanvas;
	public NiceAlertTwoOptions niceAlertTwoOptionsCanvas;

	void Start ()
	{
		Debug.Log("[StartUp] Start");
		if(theStartupSingleton == this) {
			Debug.Log("Already initialized as this object");
			return;
		}

		// A copy arriving with a later scene finds the static already set and destroys its own
		// GameObject, so only the first instance runs setup and adds handlers.
		if (theStartupSingleton != null) {
			Debug.Log("Already initialized not this object");
			Destroy(gameObject);
		} else {
			theStartupSingleton = this;
			DontDestroyOnLoad(gameObject);
			DontDestroyOnLoad (this);

			niceAlertCanvas.Init ();
			niceAlertTwoOptionsCanvas.Init ();

			// These lambdas only log and are never removed.
			StoreEvents.OnMarketItemsRefreshFailed += str => {
				Debug.Log("[Startup] OnMarketItemsRefreshFailed(" + str + ")");
			};
			StoreEvents.OnMarketItemsRefreshFinished += obj => {
				Debug.Log("[Startup] OnMarketItemsRefreshFinished");
				foreach(MarketItem marketItem in obj) {
					Debug.Log("[Startup] OnMarketItemsRefreshFinished productId:'" + marketItem.ProductId + "'");
				}
			};
			StoreEvents.OnMarketItemsRefreshStarted += () => {
				Debug.Log("[Startup] OnMarketItemsRefreshStarted");
			};

			// authenticates game center user
			if(GameCenterManger.Instance.SignInOnStartup()) {
				GameCenterManger.Instance.AuthenticateUser((bool authenticated) => {
					Debug.Log("user authenticated? " + authenticated);
				});
			}

			SoomlaStore.Initialize(new IAPAssets());
			HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

			if (!GameManager.Instance.HasDisplayedTutorial())
			{
				Debug.Log("[StartUp] GameManager Showing Tutorial");
				GameManager.Instance.NavigateToTutorial();
			}
			Debug.Log("[StartUp] Start End");

			}
	}
}
