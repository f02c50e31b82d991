/*
 * Runs one quest level: it builds the clocks from the current level data, counts down a per-level
 * time limit, and awards a star when every clock is hit before that time runs out. It also offers
 * a single ad-backed continue after a failed attempt. BuildLevel sets the timer, Update ticks it
 * down each frame, and DoClockHit hands off to LevelBeaten once one clock is left. After a
 * failure, EndLevel decides whether the continue button appears and ShowAdAndContinue uses up the
 * chance. ContinueLevel then restores the timer saved at the last shot and starts a short
 * countdown, and when that countdown ends ContinueLevelCountdownEnded resumes the timer.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 1591
public class QuestLevelController : BaseLevelController {

    /// <summary>
    /// Length in seconds of the countdown that ContinueLevel starts before play resumes.
    /// </summary>
    private const float initialCountDownTime = 3f;

    private bool didBeatAllLevels = false;
    private float timeToCompleteLevel;
    private float timeLeftToCompleteLevel;
    /// <summary>
    /// Set in ShowAdAndContinue; once true, EndLevel always hides the video button and no longer
    /// fetches rewarded ads.
    /// </summary>
    private bool questSecondChanceUsed = false;

    private bool timerRunning;
    private bool timerRanOut;

    private float timeOfLastShot;
    private int numClocksInThisLevel;
    private bool doingCountdown;
    private float countDownTime;
    /// <summary>
    /// Cached star state for this level; while true the timer text is left blank instead of showing
    /// the remaining time.
    /// </summary>
    private bool localHasStarForLevel;

    private Color initialBlackForCountdownImage;
    private Color destinationBlackForCountdownImage;

    protected float TimeLeftToCompleteLevel {
        get {
            return timeLeftToCompleteLevel;
        }
        set {
            // Writes the text only when the value changes, formatted to one decimal, e.g. 7.24
            // becomes "7.2".
            if (timeLeftToCompleteLevel != value) {
                timeLeftToCompleteLevel = value;
                if (!localHasStarForLevel) {
                    questLevelTimeText.text = string.Format("{0:F1}", value);
                }
            }
        }
    }

    protected float CountDownTimer {
        get {
            return countDownTime;
        }
        set {
            if (countDownTime != value) {
                countDownTime = value;
                // Shows the ceiling of the remaining time, so 2.3 seconds displays "3".
                questLevelContinueCountdownText.text = Mathf.CeilToInt(value).ToString();
                // In the last half second the overlay fades out: at 0.5 the Lerp factor is 0,
                // giving the starting dark colour; at 0.25 it is 0.5; at 0 the overlay is fully
                // transparent.
                if (value < 0.5f) {
                    float alpha = Mathf.SmoothStep(1f, 0f, value / 0.5f);
                    questLevelContinueCountdownDarkness.color = Color.Lerp(initialBlackForCountdownImage, destinationBlackForCountdownImage, alpha);
                }
            }
        }
    }

    public override bool FireBullet() {
        // Saves the remaining time plus this frame's delta, e.g. 12.4 + 0.016 = 12.416;
        // ContinueLevel and ContinueLevelCountdownEnded restore the timer to this value.
        timeOfLastShot = timeLeftToCompleteLevel + Time.deltaTime;
        return base.FireBullet();
    }

    protected override void BuildLevel() {
        initialBlackForCountdownImage = new Color(0f, 0f, 0f, 0.627f);
        destinationBlackForCountdownImage = new Color(0f, 0f, 0f, 0f);

        // Resets the backing fields directly, so the setters do not write any text yet.
        timeLeftToCompleteLevel = 0f;
        countDownTime = 0f;
        localHasStarForLevel = QuestLevelManager.Instance.HasStarForLevel();
        questLevelTimeText.gameObject.SetActive(true);
        if (localHasStarForLevel) {
            questLevelTimeText.text = string.Empty;
        }
        metaLabel.text = QuestLevelManager.Instance.CurrentLevelNum.ToString();
        // The clock count returned here sizes the time limit and sets the half-cleared threshold
        // that EndLevel checks.
        numClocksInThisLevel = levelBuilder.BuildLevel(QuestLevelManager.Instance.GetCurrentLevelData());
        // Assigning through the property shows the starting time, unless the star is already held.
        TimeLeftToCompleteLevel = timeToCompleteLevel = GetTimeForThisLevel(numClocksInThisLevel);
        timerRunning = true;
        timerRanOut = false;
        questLevelTimeParent.SetActive(true);
        questLevelNumCompleteText.text = "Level " + QuestLevelManager.Instance.CurrentLevelNum + " Complete";
        levelComponentFactory.levelBoundaries.canPlayBulletCollisionSound = true;
    }

    /// <summary>
    /// The first five level indexes get a flat 30 seconds. Later levels get clocks × (360 / average
    /// rotation speed) × difficulty; e.g. speeds 60 and 120 average 90, giving 4 s per turn, and 5
    /// clocks at difficulty 1.5 give 30 s.
    /// </summary>
    private float GetTimeForThisLevel(int numberOfClocks) {
        if (QuestLevelManager.Instance.CurrentLevelIndex < 5) {
            return 30f;
        }
        float averageRotationSpeed = (QuestLevelManager.Instance.GetLevelMinRotateSpeed() + QuestLevelManager.Instance.GetLevelMaxRotateSpeed()) * 0.5f;
        float numSeccondsOfLevelToBeatOneClock = 360f / averageRotationSpeed;
        return numberOfClocks * numSeccondsOfLevelToBeatOneClock * QuestLevelManager.Instance.GetCurrentLevelDifficulty();
    }

    public override void DoClockHit(ClockController clock) {
        base.DoClockHit(clock);
        // The level counts as won when one clock remains after the base hit handling; stopping the
        // timer here freezes timerRanOut for LevelBeaten.
        if (levelModel.CountClocksRemaining() == 1) {
            gameOverScreen = true;
            timerRunning = false;
            // On level 25 the rate popup opens first, and LevelBeaten runs from its callback
            // whatever the answer.
            if (QuestLevelManager.Instance.CurrentLevelNum == 25) {
                source.PlayOneShot(levelComponentFactory.winSound);
                activeClock.gameObject.SetActive(false);
                shootButton.SetActive(false);
                rateMePopup.OpenRateMePopup((yesClicked) => {
                    LevelBeaten();
                });
            } else {
                LevelBeaten();
            }
        }
    }

    public void LevelBeaten() {

        RemoveAllClocks();
        // A star is earned only if the timer never ran out. If it did and no star is held, a retry
        // button is offered instead.
        if (!timerRanOut) {
            levelComponentFactory.starParticles.gameObject.SetActive(true);
            if (!localHasStarForLevel) {
                plusOneStar.SetActive(true);
                iTween.PunchScale(plusOneStar, new Vector3(-0.5f, -0.5f, 1f), 1.5f);
                QuestLevelManager.Instance.MarkStarGottenForLevel();
                localHasStarForLevel = true;
            }
        } else {
            if (!localHasStarForLevel) {
                UseHigherLevelCompleteUIPosition();
                questLevelRetryButton.gameObject.SetActive(true);
            }
            levelComponentFactory.dotParticles.gameObject.SetActive(true);
        }
        // After the last level, didBeatAllLevels makes NextLevel go to the main menu, and the
        // success text and ads below are skipped.
        if (QuestLevelManager.Instance.IsLastLevel()) {
            levelComponentFactory.congratsText.SetActive(true);
            levelComponentFactory.congratsSubText.SetActive(true);
            didBeatAllLevels = true;
            QuestLevelManager.Instance.MarkLevelBeaten();
        } else {
            if (localHasStarForLevel) {
                DisplayEndOfLevelText(GameConfig.GetRandomSuccessWithStarWord() + '!');
            } else {
                DisplayEndOfLevelText(GameConfig.GetRandomSuccessWord() + '!');
            }
            questLevelNumCompleteText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -62f);
            if (localHasStarForLevel) {
                questLevelNumCompleteText.text = "Level " + QuestLevelManager.Instance.CurrentLevelNum + " Complete With Star";
            } else {
                questLevelNumCompleteText.text = "Level " + QuestLevelManager.Instance.CurrentLevelNum + " Complete";
            }
            questLevelNumCompleteText.gameObject.SetActive(true);
            // The PlayerPrefs flag makes the unlock alert appear only once, on level 10.
            if (QuestLevelManager.Instance.CurrentLevelNum == 10 && PlayerPrefs.GetInt("HasUnlockedSurvival") != 1) {
                NiceAlert.NiceAlertInstance.Show("Survival Mode Unlocked!", "You can now play Survival Mode!", null);
                PlayerPrefs.SetInt("HasUnlockedSurvival", 1);
            }
            adManager.IncrementLevelEndCount();
            TryToDisplayAd(2f);
        }
        QuestLevelManager.Instance.MarkLevelBeaten();
        metaLabel.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(true);
        shootButton.SetActive(false);
        continueButton.SetActive(true);
        source.PlayOneShot(levelComponentFactory.winSound);
    }

    public void Update() {
        // The countdown is handled before the timer, so a timer resumed by
        // ContinueLevelCountdownEnded already ticks in the same frame.
        if (doingCountdown) {
            CountDownTimer = countDownTime - Time.deltaTime;
            if (countDownTime <= 0f) {
                countDownTime = 0f;
                doingCountdown = false;
                ContinueLevelCountdownEnded();
            }
        }
        if (timerRunning) {
            TimeLeftToCompleteLevel = timeLeftToCompleteLevel - Time.deltaTime;
            // Clamps the timer to zero and hides its display; the timerRanOut flag later makes
            // LevelBeaten withhold the star.
            if (timeLeftToCompleteLevel < 0f) {
                TimeLeftToCompleteLevel = 0f;
                timerRunning = false;
                timerRanOut = true;
                questLevelTimeParent.SetActive(false);
            }
        }
    }

    public override void EndLevel() {
        // The second chance is offered only if unused and at most half the clocks remain, e.g. 8
        // clocks require 4 or fewer left. It also needs ads removed or a rewarded ad available.
        if (!questSecondChanceUsed && levelModel.CountClocksRemaining() <= 0.5f * numClocksInThisLevel) {
            if (IAPHelpers.HasRemovedAds() || adManager.CanDisplayRewardedAd()) {
                ShowVideoButton();
            } else {
                HideVideoButton();
            }
        } else {
            HideVideoButton();
        }
        EnableSprings();
        if (!questSecondChanceUsed) {
            adManager.FetchRewardedAd();
        }
        // Stops the level timer while the game-over screen is shown.
        timerRunning = false;
        base.EndLevel();
        TryToDisplayAd(1f);
    }

    public override void GoToMenu() {
        // Returns to the quest menu at the current level index.
        GameManager.Instance.NavigateToQuestNoSwipe(QuestLevelManager.Instance.CurrentLevelIndex);
    }

    public override void NextLevel() {
        if (didBeatAllLevels) {
            GameManager.Instance.NavigateToMainMenu();
        } else {
            base.NextLevel();
        }
    }

    public void ContinueLevelCountdownEnded() {
        questLevelContinueCountdownText.gameObject.SetActive(false);
        questLevelContinueCountdownDarkness.gameObject.SetActive(false);
        // Resumes from the last-shot snapshot; an expired timer stays stopped, so a star can no
        // longer be earned.
        TimeLeftToCompleteLevel = timeOfLastShot;
        if (TimeLeftToCompleteLevel > 0f) {
            timerRunning = true;
        }
    }

    public override void ContinueLevel() {
        questLevelContinueCountdownDarkness.gameObject.SetActive(true);
        questLevelContinueCountdownText.gameObject.SetActive(true);
        questLevelContinueCountdownDarkness.color = initialBlackForCountdownImage;
        // Restores the time here too, so the display shows it during the countdown. timerRunning
        // stays false until the countdown ends.
        TimeLeftToCompleteLevel = timeOfLastShot;
        if (TimeLeftToCompleteLevel > 0f) {
            timerRanOut = false;
            questLevelTimeParent.SetActive(true);
        }
        ShowAllClocks();
        replayButton.SetActive(false);
        shootButton.SetActive(true);
        HideVideoButton();
        levelEndText.enabled = false;
        metaLabel.gameObject.SetActive(true);
        settingsButton.gameObject.SetActive(false);
        // Loads a fresh bullet into the active clock.
        activeClock.TakeBullet(CreateBullet());
        // Setting the property puts "3" on screen, and doingCountdown lets Update tick it down.
        CountDownTimer = initialCountDownTime;
        doingCountdown = true;
    }

    public override void ShowAdAndContinue() {
        Debug.Log("[QuestLevelController] ShowAdAndContinue");
        CloseGameOverStuff();
        questSecondChanceUsed = true;
        if (adManager.CanDisplayRewardedAd()) {
            Debug.Log("[QuestLevelController] ShowAdAndContinue displaying ad");
            // Removing before adding keeps the handler from being subscribed twice across calls.
            // Both the success and failure events lead to the continue, and with no ad it is
            // called directly.
            AdManager.OnRewardedAdFailed -= OnRewardedVideoFinished;
            AdManager.OnRewardedAdFinished -= OnRewardedVideoFinished;
            AdManager.OnRewardedAdFailed += OnRewardedVideoFinished;
            AdManager.OnRewardedAdFinished += OnRewardedVideoFinished;
            adManager.DisplayRewardedAd();
        } else {
            Debug.Log("[QuestLevelController] ShowAdAndContinue no ad available");
            OnRewardedVideoFinished();
        }
    }

}
