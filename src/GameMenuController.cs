/*
 * Drives the main menu. Start sets buttons from sign-in state, ad removal and survival unlock,
 * then subscribes to settings, sign-in and store events. It also preloads QuestMenu asynchronously
 * with activation held back until the quest button releases it. Survival, leaderboard and
 * remove-ads actions go through one-step coroutines into GameManager, GameCenterManger and
 * IAPHelpers. Store events then show, hide or re-enable the remove-ads button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Store;
using Soomla;

public class GameMenuController : MonoBehaviour {
	public Button leaderboardButton;
	public GameObject removeAdsButton;

	public GameObject survivalButton;
	public GameObject lockedSurvivalButton;

	private GameManager gameManager;
	public Button[] allButtons;
	public GameObject settingsCanvas;
	public GameObject mainCanvas;

	private bool asyncFinished;
	/// <summary>
	/// Null until StartLoading's coroutine runs, then holds the QuestMenu load that ActivateScene
	/// releases.
	/// </summary>
	AsyncOperation async;

	private void Awake(){
	}
	
	// Use this for initialization
	private void Start () {
		Debug.Log("[GameMenuController] Start");

		gameManager = GameManager.Instance;
		Camera.main.backgroundColor = gameManager.BackgroundColor;
		
		if(!GameCenterManger.Instance.IsUserAuthenticated()) {
			Debug.Log ("Disable LB button");
			leaderboardButton.interactable = false;
		}

		if(IAPHelpers.HasRemovedAds()) {
			removeAdsButton.SetActive(false);
		}

		if(gameManager.HasUnlockedSurvival()){
			//hide lock
			survivalButton.SetActive(true);
			lockedSurvivalButton.SetActive(false);
		}

		Debug.Log("Survival Unlocked? " + gameManager.HasUnlockedSurvival());

		// These events are static and outlive this object, so each handler is removed before being
		// added to avoid duplicate subscriptions.
		SettingsController.SettingsCloseClicked -= CloseSettings;
		GameCenterManger.onAuthenticateUser -= OnAuthenticateUser;

		StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;

		SettingsController.SettingsCloseClicked += CloseSettings;
		GameCenterManger.onAuthenticateUser += OnAuthenticateUser;
		StoreEvents.OnItemPurchased += OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelledHandler;

		// Preloaded only once the tutorial has been shown. Otherwise ActivateScene starts the load
		// itself.
		if(GameManager.Instance.HasDisplayedTutorial()) {
			StartLoading();
		}
		Debug.Log("[GameMenuController] End");
	}

	private void OnDestroy() {
		SettingsController.SettingsCloseClicked -= CloseSettings;
		GameCenterManger.onAuthenticateUser -= OnAuthenticateUser;

		StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
		StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;
	}

	// this is launched when the user comes back from Google
	private void OnApplicationPause( bool paused ){
		if(paused) {
			return;
		}

		// Only enables the button on resume; it is never disabled here.
		if(GameCenterManger.Instance.IsUserAuthenticated()) {
			Debug.Log ("Enable LB button");
			leaderboardButton.interactable = true;
		}
	}

	private void OnAuthenticateUser(bool success) {
		Debug.Log("Enable LB button on authenticate");
		leaderboardButton.interactable = success;
	}
	
	private void OnItemPurchasedHandler(PurchasableVirtualItem pvi, string payload) {
		// The button hides whenever ads are already removed, but the removal hook runs only for
		// that one product ID.
		if(IAPHelpers.HasRemovedAds()){
			removeAdsButton.SetActive(false);

			if(pvi.ID == "com.zalmevel.clocks.removeads") {
				IAPHelpers.OnRemoveAdsPurchase();
			}
		}
	}

	private void OnItemPurchasedStartedHandler(PurchasableVirtualItem pvi) {
		// Disabled while a purchase is in flight; a cancel re-enables it only if ads are still not
		// removed.
		removeAdsButton.GetComponent<Button>().interactable = false;
	}

	private void OnMarketPurchaseCancelledHandler(PurchasableVirtualItem pvi) {
		if(!IAPHelpers.HasRemovedAds()) {
			removeAdsButton.GetComponent<Button>().interactable = true;
		}
	}

	public void QuestButtonClickHandler() {
		// Scene activation happens on a later frame, so SelectQuest's state is set before
		// QuestMenu starts.
		ActivateScene();
		GameManager.Instance.SelectQuest();
		// Disables every menu button so no second action fires while the scene switches.
		for(int i=0; i<allButtons.Length; i++) {
			allButtons[i].interactable = false;
		}
	}

	public void SurvivalButtonClickHandler() {
		StartCoroutine(GoToSurvival());
	}

	public void LockedSurvivalButtonClickHandler() {
		Debug.Log("SurvivalButtonClickHandler");
		Debug.Log("SHOWING ALERT");
		NiceAlert.NiceAlertInstance.Show("Survival Mode Locked!", "Beat the first 10 levels of Quest Mode to unlock.");
	}

	public void SettingsButtonClickHandler() {
		Debug.Log("[SettingsButtonClickedHandler]");
		ShowSettings();
	}

	public void ShowSettings() {
		mainCanvas.SetActive(false);
		settingsCanvas.SetActive(true);
	}

	public void LeaderboardButtonClickHandler() {
		StartCoroutine(GoToLeaderboards());
	}

	public void RemoveAdsButtonClickHandler() {
		removeAdsButton.GetComponent<Button>().interactable = false;
		StartCoroutine(PurchaseRemoveAds());
	}

	public void CloseSettings() {
		Debug.Log("[GameMenuController] closesettings");
		settingsCanvas.SetActive(false);
		mainCanvas.SetActive(true);
	}

	public void StartLoading() {
		asyncFinished = false;
		StartCoroutine(load());
	}

	IEnumerator load() {
		async = Application.LoadLevelAsync("QuestMenu");
		// With activation held back, the load stalls before completion and yield return async does
		// not finish until ActivateScene allows it.
		async.allowSceneActivation = false;
		Debug.Log("[LoadLevelAsync]");
		yield return async;
		Debug.Log("[Async finished]");
		asyncFinished = true;
	}

	public void ActivateScene() {
		if(async == null) {
			// StartCoroutine runs load up to its first yield immediately, so async is assigned
			// before the next line uses it.
			StartLoading();
		}
		async.allowSceneActivation = true;
	}

	private IEnumerator GoToSurvival() {
		Debug.Log("[GoToSurvival]");
		Debug.Log("[GoToSurvival] loading");
		
		gameManager.NavigateToSurvival();
		yield return null;
	}
	
	private IEnumerator GoToLeaderboards() {
		GameCenterManger.Instance.DisplayLeaderboard();
		yield return null;
	}

	private IEnumerator PurchaseRemoveAds() {
		IAPHelpers.PurchaseRemoveAds();
		yield return null;
	}

	public void Authenticate() {
		 // The callback is empty; the result reaches this menu through the onAuthenticateUser
		 // subscription instead.
		 GameCenterManger.Instance.AuthenticateUser((bool authenticated) => {});
	}

	public void AchievementsClicked() {
		GameCenterManger.Instance.DisplayAchievements();
	}
}
