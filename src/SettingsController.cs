/*
 * Drives the settings screen. After each change it rebuilds the mute, shoot-button, sign-in and
 * IAP-mode labels from state held in SoundManager, GameManager, GameCenterManger and IAPHelpers.
 * The remove-ads button is disabled while a purchase runs or once ads are removed. Start
 * subscribes to the store and GPGManager events, and OnDestroy removes those subscriptions.
 * OnEnable pushes a back action that is popped when the menu closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class SettingsController : MonoBehaviour {
	public Text muteButtonText;
	public Button removeAdsButton;
	public bool isSettingsScreen = false;
	public Text shootButtonRemovedText;
	public Text signInButtonText;
	public Text debugIapsButton;

	public static event System.Action SettingsCloseClicked;
	public static event System.Action SettingsShootButtonRemovedClicked;

	void Awake() {
		UpdateRemoveAdsButtonState();
		UpdateMuteButtonText();
	}

	void Start() {
		Camera.main.backgroundColor = GameManager.Instance.BackgroundColor;
			

		// Removing first means the adds below leave exactly one subscription per handler; removing
		// a handler that is absent does nothing.
		StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;
		StoreEvents.OnItemPurchased += OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelledHandler;

		RefreshDebugIAPSButton();

		if(IAPHelpers.HasRemovedAds()) {
			removeAdsButton.interactable = false;
		}
	
		RefreshShootButton();

		RefreshSignInButton();
		// OnDestroy undoes these three subscriptions. The authentication events pass a string, so
		// they go through RefreshSignInButtonDelegate.
		Prime31.GPGManager.userSignedOutEvent += RefreshSignInButton;
		Prime31.GPGManager.authenticationFailedEvent += RefreshSignInButtonDelegate;
		Prime31.GPGManager.authenticationSucceededEvent += RefreshSignInButtonDelegate;
	}

	private void RefreshSignInButton() {
		Debug.Log("[GameCenterManager] refresh sign in button");
		if(GameCenterManger.Instance.IsUserAuthenticated()) {
			signInButtonText.text = "Sign Out";
		} else {
			signInButtonText.text = "Sign In";
		}
	}

	void OnDestroy() {
		StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;

		Prime31.GPGManager.userSignedOutEvent -= RefreshSignInButton;
		Prime31.GPGManager.authenticationFailedEvent -= RefreshSignInButtonDelegate;
		Prime31.GPGManager.authenticationSucceededEvent -= RefreshSignInButtonDelegate;
	}

	private void RefreshSignInButtonDelegate (string useless) {
		RefreshSignInButton();
	}

	void OnEnable() {
		// HandleMenuButtonClick pops the action pushed here, then raises SettingsCloseClicked.
		WellelinHandler.Instance.SetBackAction(() => {
			HandleMenuButtonClick();
		});
	}

	void OnItemPurchasedHandler(PurchasableVirtualItem pvi, string payload) {
		// Runs for every purchased item. The button stays disabled only once ads are removed, and
		// the remove-ads hook fires only for that product's ID.
		if(IAPHelpers.HasRemovedAds()) {
			removeAdsButton.interactable = false;

			if(pvi.ID == "com.zalmevel.clocks.removeads") {
				IAPHelpers.OnRemoveAdsPurchase();
			}
		}
	}
		
	void OnItemPurchasedStartedHandler(PurchasableVirtualItem pvi) {
		// Any purchase start disables the button; OnMarketPurchaseCancelledHandler turns it back
		// on unless ads were already removed.
		removeAdsButton.interactable = false;
	}

	void OnMarketPurchaseCancelledHandler(PurchasableVirtualItem pvi) {
		if(!IAPHelpers.HasRemovedAds()) {
			removeAdsButton.interactable = true;
		}
	}

	private void UpdateRemoveAdsButtonState() {
		if(IAPHelpers.HasRemovedAds()) {
			removeAdsButton.interactable = false;
		}
	}

	public void HandleMenuButtonClick() {
		Debug.Log("[SettingsController] handlemenubuttonclick");
		WellelinHandler.Instance.PopBackAction();
		if (SettingsCloseClicked != null) {
			Debug.Log("[SettingsController] handlemenubuttonclick calling out");
			SettingsCloseClicked();
		}
	}

	public void HandleMuteButtonClick() {
		SoundManager.Instance.ToggleMute();
		UpdateMuteButtonText();
	}

	public void UpdateMuteButtonText() {
		if(SoundManager.Instance.IsMuted) {
			muteButtonText.text = "Unmute";
		} else {
			muteButtonText.text = "Mute";
		}
	}

	public void HandleRemoveAdsButtonClick() {
		// Disabled before the purchase begins so a second tap cannot start another purchase; a
		// cancellation re-enables it.
		removeAdsButton.interactable = false;
		IAPHelpers.PurchaseRemoveAds();
	}

	public void HandleRestorePurchasesButtonClick() {
		SoomlaStore.RestoreTransactions();
	}

	public void RefreshDebugIAPSButton() {
		// When DEBUG_IAPS is true, purchases do not use the network, so the label names the mode
		// currently in use.
		if(IAPHelpers.DEBUG_IAPS) {
			debugIapsButton.text = "Not using network for iaps";
		} else {
			debugIapsButton.text = "Using network for iaps";
		}
	}
		
	public void DebugIAPSPressed() {
		IAPHelpers.DEBUG_IAPS = !IAPHelpers.DEBUG_IAPS;
		RefreshDebugIAPSButton();
	}

	public void DeletePlayerPrefs() {
		// Clears every stored key, including the mute flag read by SoundManager and the survival
		// high score; labels already shown keep their text.
		PlayerPrefs.DeleteAll ();
	}
	
	public void OnShootButtonClicked() {
		// The new value is stored before SettingsShootButtonRemovedClicked fires, so listeners
		// read the toggled state.
		GameManager.Instance.ShootButtonRemoved = !GameManager.Instance.ShootButtonRemoved;
		if(SettingsShootButtonRemovedClicked != null) {
			SettingsShootButtonRemovedClicked();
		}

		RefreshShootButton();
	}

	public void RefreshShootButton() {
		if(GameManager.Instance.ShootButtonRemoved) {
			shootButtonRemovedText.text = "Show Shoot Button";
		} else {
			shootButtonRemovedText.text = "Hide Shoot Button";
		}
	}

	public void RateUsOnAppStore() {
		RateMePopup.OpenRateMeUrl();
	}

	public void SignInClicked() {
		if(!GameCenterManger.Instance.IsUserAuthenticated()) {
			// The label is refreshed in the callback whether or not authentication succeeded,
			// while signing out sets it at once.
			GameCenterManger.Instance.AuthenticateUser((authenticated) => {
				RefreshSignInButton();
			});
		} else {
			Debug.Log("[GameCenterManager] signing out");
			GameCenterManger.Instance.SignOut();
			signInButtonText.text = "Sign In";
		}
	}
}
