/*
 * Shared base for a level screen, with subclasses supplying level building, menu navigation and
 * continuing. Awake takes most prefab and UI references from the LevelComponentFactory on the same
 * object, hides the end-of-level extras, and subscribes to ClockController.ClockHit. Start adds
 * the boundary and settings listeners and builds the spring images. Initialize builds the level
 * and hands a bullet to a random clock. After that, each clock hit destroys the previously active
 * clock and makes the hit one active, and a bullet leaving the boundary ends the level. The class
 * also locks buttons around interstitial ads, continues after a rewarded video, and pauses when
 * the app goes to the background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class BaseLevelController : MonoBehaviour, ILevel {
    /// <summary>
    /// The clock that holds or last received the bullet; set by GiveBulletToRandomClock and
    /// replaced in SetActiveClock.
    /// </summary>
    public ClockController activeClock;
    public delegate void ClockEventHandler(ClockController clock);
    protected AdManager adManager;

    protected AudioSource source;
    /// <summary>
    /// Static, so listeners hear hits from any level controller; raised by DoClockHit after the
    /// model's hit count is incremented.
    /// </summary>
    public static event ClockEventHandler onClockHit;
    /// <summary>
    /// Raised by FireBullet after the active clock fires and before that clock is hidden.
    /// </summary>
    public static event ClockEventHandler onClockFire;
    protected GameObject bulletPrefab;
    protected GameObject clockPrefab;
    protected GameObject shootButton;
    protected GameObject replayButton;
    protected GameObject continueButton;
    protected Text shootButtonText;
    protected Text levelEndText;
    protected Text metaLabel;
    protected Text levelTypeLabel;
    protected GameObject menuButton;
    protected GameObject survivalScore;
    protected Text survivalScoreText;
    protected Text questLevelNumCompleteText;
    protected GamePlayController gamePlayController;
    protected LevelComponentFactory levelComponentFactory;
    protected LevelModel levelModel;
    protected LevelBuilder levelBuilder;

    protected float startTime;
    protected GameObject settingsButton;
    protected GameObject settingsCanvas;
    protected GameObject gameplayCanvas;
    protected GameObject videoButton;
    protected GameObject questLevelTimeParent;
    protected Text questLevelTimeText;
    protected GameObject plusOneStar;
    protected GameObject questLevelRetryButton;
    protected VerticalLayoutGroup levelCompleteUI;
    protected Image questLevelContinueCountdownDarkness;
    protected Text questLevelContinueCountdownText;
    protected GameObject containsSprings;
    /// <summary>
    /// Filled by CreateSprings and toggled as a group by EnableSprings and DisableSprings.
    /// </summary>
    protected List < SpringMovement > springs;
    protected GameObject springImagePrefab;
    protected RateMePopup rateMePopup;
    protected Image showVideoButtonVideoIcon;
    /// <summary>
    /// True from EndLevel until CloseGameOverStuff; while it is true, Pause returns early so no
    /// pause alert covers the end screen.
    /// </summary>
    protected bool gameOverScreen;

    /// <summary>
    /// Runs before Start, so these references are ready when Start hides buttons and creates
    /// springs; a subclass override that skips base.Awake leaves them null.
    /// </summary>
    protected virtual void Awake() {
        this.levelComponentFactory = GetComponent < LevelComponentFactory > ();
        this.bulletPrefab = levelComponentFactory.bulletPrefab;
        this.clockPrefab = levelComponentFactory.clockPrefab;
        this.shootButton = levelComponentFactory.shootButton;
        this.replayButton = levelComponentFactory.replayButton;
        this.continueButton = levelComponentFactory.continueButton;
        this.shootButtonText = levelComponentFactory.shootButtonText;
        this.levelEndText = levelComponentFactory.levelEndText;
        this.metaLabel = levelComponentFactory.metaLabel;
        this.levelTypeLabel = levelComponentFactory.levelTypeLabel;
        this.menuButton = levelComponentFactory.menuButton;
        this.survivalScore = levelComponentFactory.survivalScore;
        this.survivalScoreText = levelComponentFactory.survivalScoreText;
        this.questLevelNumCompleteText = levelComponentFactory.questLevelNumCompleteText;
        this.settingsButton = levelComponentFactory.settingsButton;
        this.settingsCanvas = levelComponentFactory.settingsCanvas;
        this.gameplayCanvas = levelComponentFactory.gameplayCanvas;
        this.videoButton = levelComponentFactory.videoButton;
        this.questLevelRetryButton = levelComponentFactory.questLevelRetryButton;
        this.questLevelTimeText = levelComponentFactory.questLevelTimeText;
        this.questLevelTimeParent = levelComponentFactory.questLevelTimeParent;
        this.plusOneStar = levelComponentFactory.plusOneStar;
        this.levelCompleteUI = levelComponentFactory.levelCompleteUI;
        this.springImagePrefab = levelComponentFactory.screwImagePrefab;
        this.containsSprings = levelComponentFactory.containsSprings;
        this.questLevelContinueCountdownText = levelComponentFactory.questLevelContinueCountdownText;
        // The continue countdown text and its darkening overlay both start hidden.
        questLevelContinueCountdownText.gameObject.SetActive(false);
        this.questLevelContinueCountdownDarkness = levelComponentFactory.questLevelContinueCountdownDarkness;
        questLevelContinueCountdownDarkness.gameObject.SetActive(false);
        this.source = GetComponent < AudioSource > ();
        this.rateMePopup = levelComponentFactory.rateMePopup;
        this.showVideoButtonVideoIcon = levelComponentFactory.showVideoButtonVideoIcon;
        this.levelModel = new LevelModel();
        // LevelBuilder gets the same levelModel that DestroyClock updates, and its Clocks list is
        // the one the clock helpers below iterate.
        this.levelBuilder = new LevelBuilder(clockPrefab, gameObject, levelModel);
        plusOneStar.SetActive(false);
        questLevelRetryButton.SetActive(false);
        questLevelTimeParent.SetActive(false);
        survivalScore.SetActive(false);
        levelComponentFactory.survivalHighScoreText.enabled = false;
        levelComponentFactory.survivalHighScoreLayoutGroup.SetActive(false);


        // The first access constructs AdManager, which starts its ad fetches and its interstitial
        // timer.
        this.adManager = AdManager.Instance;
        levelComponentFactory.congratsText.SetActive(false);
        levelComponentFactory.congratsSubText.SetActive(false);

        // Removed again in OnDestroy; because the event is static, it would otherwise keep calling
        // into a destroyed controller.
        ClockController.ClockHit += SetActiveClock;
        // Starts with the gameplay canvas shown and the settings canvas hidden.
        HideSettingsMenu();
    }

    protected abstract void BuildLevel();

    public abstract void GoToMenu();

    public abstract void ContinueLevel();

    public abstract void ShowAdAndContinue();

    /// <summary>
    /// Hiding the video button also drops the level-complete UI to its lower layout.
    /// </summary>
    public void HideVideoButton() {
        videoButton.SetActive(false);
        UseLowerLevelCompleteUIPosition();
    }

    /// <summary>
    /// The video icon shows only when ads have not been removed, and the level-complete UI moves to
    /// its higher layout.
    /// </summary>
    public void ShowVideoButton() {
        this.videoButton.SetActive(true);
        if (IAPHelpers.HasRemovedAds()) {
            this.showVideoButtonVideoIcon.gameObject.SetActive(false);
        } else {
            this.showVideoButtonVideoIcon.gameObject.SetActive(true);
        }
        UseHigherLevelCompleteUIPosition();
    }

    /// <summary>
    /// Removing a handler that was never added does nothing, so the rewarded-ad removals are
    /// harmless when no video was shown.
    /// </summary>
    protected void OnDestroy() {
        SettingsController.SettingsCloseClicked -= HideSettingsMenu;
        BulletController.OnBoundaryCollision -= HandleBoundaryCollision;
        ClockController.ClockHit -= SetActiveClock;
        AdManager.OnRewardedAdFailed -= OnRewardedVideoFinished;
        AdManager.OnRewardedAdFinished -= OnRewardedVideoFinished;
    }

    /// <summary>
    /// Replay, continue and the end text stay hidden until the level ends, and the back action
    /// registered with WellelinHandler calls Pause.
    /// </summary>
    protected virtual void Start() {
        this.replayButton.SetActive(false);
        this.continueButton.SetActive(false);
        this.levelEndText.enabled = false;
        CreateSprings();
        startTime = Time.time;
        metaLabel.gameObject.SetActive(true);
        settingsButton.gameObject.SetActive(false);
        BulletController.OnBoundaryCollision += HandleBoundaryCollision;
        SettingsController.SettingsCloseClicked += HideSettingsMenu;
        WellelinHandler.Instance.SetBackAction(() => {
            Pause();
        });
    }

    public GamePlayController GamePlayController {
        get {
            return (gamePlayController);
        }
        set {
            this.gamePlayController = value;
        }
    }

    /// <summary>
    /// BuildLevel must fill levelBuilder.Clocks before GiveBulletToRandomClock runs; with an empty
    /// list the index 0 it picks is out of range.
    /// </summary>
    public void Initialize() {
        this.questLevelNumCompleteText.gameObject.SetActive(false);
        BuildLevel();
        GiveBulletToRandomClock();
    }

    /// <summary>
    /// Handler for ClockController.ClockHit. For example, if clock A fires and the bullet hits
    /// clock B, A (already hidden) is destroyed, B becomes active, and the hit is counted.
    /// </summary>
    private void SetActiveClock(ClockController clock) {
        if (this.activeClock != null) {
            DestroyClock(activeClock);
        }
        this.activeClock = clock;
        DoClockHit(clock);
    }

    /// <summary>
    /// Returns false when there is no active clock or it holds no bullet. The firing clock is only
    /// hidden here; it is destroyed when the next clock is hit.
    /// </summary>
    public virtual bool FireBullet() {
        if (activeClock && activeClock.HasBullet()) {
            activeClock.FireBullet();
            if (onClockFire != null) {
                onClockFire(activeClock);
            }
            HideClock(activeClock);
            return true;
        }

        return false;
    }

    public virtual void DoClockHit(ClockController clock) {
        this.levelModel.IncrementClockHit();
        if (onClockHit != null) {
            onClockHit(clock);
        }
    }

    public void HideClock(ClockController clock) {
        clock.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the clock from the model and from the builder's list before destroying it, so later
    /// ForEach loops over Clocks no longer see it.
    /// </summary>
    public void DestroyClock(ClockController clock) {
        levelModel.RemoveClockFromLocation(clock.Location);
        levelBuilder.Clocks.Remove(clock.gameObject);
        clock.Destroy();
    }

    /// <summary>
    /// Only deactivates the clocks; they stay in levelBuilder.Clocks, so ShowAllClocks can bring
    /// them back.
    /// </summary>
    protected void RemoveAllClocks() {
        this.levelBuilder.Clocks.ForEach((clock) => {
            clock.SetActive(false);
        });
        
    }

    protected void ShowAllClocks() {
        this.levelBuilder.Clocks.ForEach((clock) => {
            clock.SetActive(true);
        });
    }

    /// <summary>
    /// Called when a bullet leaves the boundary. It counts the level end for AdManager, prefetches
    /// an interstitial, swaps the shoot button for replay, shows a random fail word followed by
    /// '!', and sets gameOverScreen.
    /// </summary>
    public virtual void EndLevel() {
        this.adManager.IncrementLevelEndCount();
        this.adManager.FetchInterstitialAd();
        RemoveAllClocks();
        this.replayButton.SetActive(true);
        this.shootButton.SetActive(false);

        DisplayEndOfLevelText(GameConfig.GetRandomFailWord() + '!');
        this.levelTypeLabel.gameObject.SetActive(false);
        this.metaLabel.gameObject.SetActive(false);
        this.settingsButton.gameObject.SetActive(true);
        Debug.Log("[BaseLevelController] EndLevel");
        gameOverScreen = true;
    }

    public void ReplayLevel() {
        this.gamePlayController.ReplayLevel();
    }

    public virtual void NextLevel() {
        this.gamePlayController.NextLevel();
    }

    public void DisplayEndOfLevelText(string value) {
        this.levelEndText.enabled = true;
        this.levelEndText.text = value;
    }

    public void ScaleMenuButtonUp() {
        // The enlarged menu button sits at (54, -50) with size 54x38; ScaleMenuButtonDown restores
        // (25, -25) and 32x22 and hides the settings button again.
        this.menuButton.GetComponent < RectTransform > ().anchoredPosition = new Vector2(54, -50);
        this.menuButton.GetComponent < RectTransform > ().sizeDelta = new Vector2(54, 38);
        this.settingsButton.gameObject.SetActive(true);
    }

    public void ScaleMenuButtonDown() {
        this.menuButton.GetComponent < RectTransform > ().anchoredPosition = new Vector2(25, -25);
        this.menuButton.GetComponent < RectTransform > ().sizeDelta = new Vector2(32, 22);
        this.settingsButton.gameObject.SetActive(false);
    }

    public void DisableNextButton() {
        levelComponentFactory.continueButton.GetComponent < Button > ().interactable = false;
    }

    public void EnableNextButton() {
        levelComponentFactory.continueButton.GetComponent < Button > ().interactable = true;
    }

    public void DisableReplayButton() {
        levelComponentFactory.replayButton.GetComponent < Button > ().interactable = false;
    }

    public void EnableReplayButton() {
        levelComponentFactory.replayButton.GetComponent < Button > ().interactable = true;
    }

    public void DisableMenuButton() {
        Debug.Log("[QuestLevelController] DisableMenuButton()");
        levelComponentFactory.menuButton.GetComponent < Button > ().interactable = false;
    }

    public void EnableMenuButton() {
        Debug.Log("[QuestLevelController] EnableMenuButton()");
        levelComponentFactory.menuButton.GetComponent < Button > ().interactable = true;
    }

    /**
    * Method calls the DisplayAd methods with a delay
    * handles the disabling and enabling of important buttons
    * */
    protected void TryToDisplayAd(float delay) {
        // When no interstitial can be shown, nothing is locked, so buttons are only disabled
        // around an ad that will actually display.
        if (!this.adManager.CanDisplayInterstitialAd()) {
            return;
        } else {
            Debug.Log("Can Display Ad is true");
        }
        DisableReplayButton();
        DisableNextButton();
        DisableMenuButton();
        DisableVideoButton();
        DisableSettingsButton();

        // Buttons return half a second after the ad call; for example, delay 1 shows the ad at 1 s
        // and re-enables the buttons at 1.5 s. Invoke runs on scaled time, so these calls wait
        // while Time.timeScale is 0.
        Invoke("EnableSettingsButton", delay + .5f);

        Invoke("EnableReplayButton", delay + .5f);
        Invoke("EnableNextButton", delay + .5f);
        Invoke("EnableMenuButton", delay + .5f);
        Invoke("EnableVideoButton", delay + .5f);

        // Invoke looks these methods up by name, so renaming DisplayAd or any Enable method stops
        // the call without a compile error.
        Invoke("DisplayAd", delay);
    }

    protected void DisplayAd() {
        this.adManager.DisplayInterstitialAd();
    }

    private void GiveBulletToRandomClock() {

        // Integer Random.Range excludes the upper bound, so 5 clocks give an index from 0 to 4.
        int index = Random.Range(0, levelBuilder.Clocks.Count);
        GameObject clockGO = levelBuilder.Clocks[index];
        ClockController clockController = clockGO.GetComponent < ClockController > ();
        clockController.TakeBullet(CreateBullet());
        this.activeClock = clockController;
    }

    public GameObject CreateBullet() {
        return Instantiate(bulletPrefab);
    }

    /// <summary>
    /// Fires for any bullet crossing the boundary; the bullet destroys itself right after raising
    /// the event.
    /// </summary>
    private void HandleBoundaryCollision(BulletController bulletController) {
        EndLevel();
    }

    public void ShowSettingsMenu() {
        this.settingsCanvas.SetActive(true);
        this.gameplayCanvas.SetActive(false);
    }

    public void HideSettingsMenu() {
        this.settingsCanvas.SetActive(false);
        this.gameplayCanvas.SetActive(true);
    }

    /// <summary>
    /// Padding 350 and particles at y 0.74 leave room for the video button; the lower layout uses
    /// padding 160 and y 0.
    /// </summary>
    public void UseHigherLevelCompleteUIPosition() {
        this.levelCompleteUI.padding.bottom = 350;
        this.levelComponentFactory.dotParticles.transform.localPosition = new Vector3(.02f, .74f, 90);
    }

    public void UseLowerLevelCompleteUIPosition() {
        this.levelCompleteUI.padding.bottom = 160;
        this.levelComponentFactory.dotParticles.transform.localPosition = new Vector3(.02f, 0, 90);
    }

    /**
    * What happens after the active rewarded video displayed by
    * the AdManager is completed
    * */
    protected void OnRewardedVideoFinished() {
        // Subscribed to both the finished and the failed rewarded events, so either outcome
        // restores the buttons, stops the springs and continues the level. It then unsubscribes
        // itself, so one video triggers it only once.
        Debug.Log("[BaseLevelController] OnRewardedVideoFinished");
        EnableReplayButton();
        EnableNextButton();
        EnableMenuButton();
        EnableVideoButton();
        EnableSettingsButton();
        DisableSprings();
        ContinueLevel();
        AdManager.OnRewardedAdFailed -= OnRewardedVideoFinished;
        AdManager.OnRewardedAdFinished -= OnRewardedVideoFinished;
    }

    /**
    * ********** Screws and Animations **********
    * */
    public void CreateSprings() {
        // Makes 12 springs per call. Each is told its index, the total and the canvas size, and
        // each starts disabled.
        float canvasWidth = gameplayCanvas.GetComponent < RectTransform > ().sizeDelta.x;
        float canvasHeight = gameplayCanvas.GetComponent < RectTransform > ().sizeDelta.y;
        int nSpringsPerSideOfScreen = 12;
        springs = new List < SpringMovement > ();
        for (int i = 0; i < nSpringsPerSideOfScreen; i++) {
            GameObject screwGO = Instantiate(springImagePrefab);
            RectTransform rt = screwGO.GetComponent < RectTransform > ();
            // SetParent keeps world transform by default, so the scale is reset to 1 afterward to
            // drop any scale taken from the parent.
            rt.SetParent(containsSprings.transform);
            rt.localScale = new Vector3(1, 1, 1);

            SpringMovement springMovement = screwGO.GetComponent < SpringMovement > ();
            springMovement.InitWithIndex(i, nSpringsPerSideOfScreen, canvasWidth, canvasHeight);
            springMovement.Disable();
            springs.Add(springMovement);
        }
    }

    public void DisableVideoButton() {
        videoButton.GetComponent < Button > ().interactable = false;
    }

    public void EnableVideoButton() {
        videoButton.GetComponent < Button > ().interactable = true;
    }

    public void DisableSettingsButton() {
        this.settingsButton.GetComponent < Button > ().interactable = false;
    }

    public void EnableSettingsButton() {
        this.settingsButton.GetComponent < Button > ().interactable = true;
    }

    public void EnableSprings() {
        foreach(SpringMovement springMovement in springs) {
            springMovement.Enable();
        }
    }

    public void DisableSprings() {
        foreach(SpringMovement springMovement in springs) {
            springMovement.Disable();
        }
    }

    /// <summary>
    /// Locks all end-screen buttons and clears gameOverScreen so Pause works again; the buttons are
    /// not re-enabled here.
    /// </summary>
    public void CloseGameOverStuff() {
        DisableReplayButton();
        DisableNextButton();
        DisableMenuButton();
        DisableVideoButton();
        DisableSettingsButton();
        gameOverScreen = false;
    }

    /// <summary>
    /// On resume, starts authentication if sign-in on startup is set and the user is not
    /// authenticated. On going to the background, it pauses unless showingAd is set, so a rewarded
    /// video does not trigger the pause alert.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        if(!paused) {
            if(GameCenterManger.Instance.SignInOnStartup() && !GameCenterManger.Instance.IsUserAuthenticated()) {
                GameCenterManger.Instance.AuthenticateUser((bool authenticated) => {
                    Debug.Log("user authenticated? " + authenticated);
                });
            }
        } else {
            if(this.adManager.showingAd == false) {
                Pause();
            }
        }
    }

    private void Pause() {
        Debug.Log("[BaseLevelController] Pause - " + gameOverScreen);
        if(gameOverScreen) {
            return;
        }
        // A time scale of 0 freezes physics and scaled timers, including pending Invoke calls,
        // until the alert's OK runs Unpause.
        Time.timeScale = 0f;
        NiceAlert.NiceAlertInstance.Show("Paused", "Press Ok to unpause.", () => {
            Unpause();
        });
    }

    private void Unpause() {
        // Always sets the time scale back to 1, whatever it was before Pause.
        Time.timeScale = 1;
    }
}
