/*
 * Runs endless survival play on top of BaseLevelController. The static clock hit and fire events
 * feed the long-shot and quick-shot trackers, bonuses go into SurvivalScoreManager, and each fire
 * spawns a replacement clock through SurvivalLevelGenerator. At the end the score is saved, a new
 * high score brings stars and a win sound, and TryToDisplayAd is called with 2 or 1.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;
using Heyzap;

public class SurvivalLevelController : BaseLevelController {

	const int QUICK_SHOT_BONUS = 2;
	const int LONG_SHOT_BONUS = 3;

	SurvivalLevelGenerator levelGen;
	QuickShotTracker quickShotTracker;
	LongShotTracker longShotTracker;
	SurvivalScoreManager scoreManager;

	Text survivalHighScoreText;

	override protected void Awake() {
		base.Awake();

		// Built in Awake, which runs before OnEnable subscribes the handlers that use these
		// objects.
		levelGen = new SurvivalLevelGenerator(levelModel, levelBuilder);
		quickShotTracker = new QuickShotTracker();
		longShotTracker = new LongShotTracker();
		scoreManager = new SurvivalScoreManager();

		survivalHighScoreText = levelComponentFactory.survivalHighScoreText;
		survivalHighScoreText.enabled = true;
		levelComponentFactory.survivalHighScoreLayoutGroup.SetActive(true);

		levelComponentFactory.levelTypeLabel.gameObject.SetActive(false);
	}

	// Static events, added in OnEnable and removed in OnDisable, so re-enabling adds them again.
	void OnEnable() {
		BaseLevelController.onClockHit += handleClockHit;
		BaseLevelController.onClockFire += handleClockFire;
	}

	override protected void Start() {
		base.Start();
		
		levelEndText.gameObject.SetActive(false);
		levelTypeLabel.text = "Survival";
		survivalHighScoreText.enabled = true;
		SetScoreText(scoreManager.Score);
		// Reads the stored best through scoreManager, so the label shows the high score from
		// before this run.
		SetHighScoreText(scoreManager.HighScore);
		adManager.StartTimer();
	}

	void OnDisable() {
		BaseLevelController.onClockHit -= handleClockHit;
		BaseLevelController.onClockFire -= handleClockFire;
	}

	void SetScoreText(int score) {
		metaLabel.text = score.ToString();
	}

	override protected void BuildLevel() {
		levelGen.BuildLevel();
	}

	public override void GoToMenu() {
		GameManager.Instance.NavigateToMainMenu();
	}

	public override void EndLevel() {
		base.EndLevel();
		
		survivalScoreText.text = scoreManager.Score.ToString();
		survivalScore.SetActive(true);
		
		// Saves before the IsHighScore check; the check compares against the best read at
		// construction, so a new record is still recognized after it is written.
		scoreManager.SaveScore();
		
		if(scoreManager.IsHighScore()) {
			levelComponentFactory.survivalScoreLabel.text = "New High Score!";
			levelComponentFactory.starParticles.gameObject.SetActive(true);
			source.PlayOneShot(levelComponentFactory.winSound, 1f);
			
			TryToDisplayAd(2f);
		} else {
			EnableSprings();
			levelComponentFactory.levelBoundaries.PlayBulletCollisionSound();
			
			TryToDisplayAd(1f);
		}
	}

	void IncrementScore(ClockController clock) {
		int points = 0;
		if(longShotTracker.WasLongShot()) {
			// A long shot scores 3 instead of the normal 1, not in addition to it.
			points += LONG_SHOT_BONUS;
			GameObject longshotHUD = Instantiate(levelComponentFactory.bonusHUD, clock.gameObject.transform.position, clock.gameObject.transform.rotation);
			longshotHUD.GetComponent<BonusHud>().SetBonusText("longshot", LONG_SHOT_BONUS);
			source.PlayOneShot(levelComponentFactory.longShotSound, 1f);
		} else {
			points++;
		}
		scoreManager.Score += points;
		SetScoreText(scoreManager.Score);
	}

	void SetHighScoreText(int score) {
		survivalHighScoreText.text = score.ToString();
	}

	void handleClockHit(ClockController clock) {
		// The hit clock is recorded before IncrementScore so the long-shot check sees both clocks
		// of this shot; the quick-shot timer then restarts from this hit.
		longShotTracker.SetHitClock(clock);
		IncrementScore(clock);
		quickShotTracker.Reset();
		quickShotTracker.Start();
	}

	void handleClockFire(ClockController clock) {
		longShotTracker.SetFiredFromClock(clock);
		// The timer ran from the last hit to this fire. A quick shot adds 2 on top of the hit's
		// points, so a quick shot that ends as a long shot earns 5.
		quickShotTracker.Stop();

		if(quickShotTracker.WasQuickShot()) {
			GameObject quickShotHUD = Instantiate(levelComponentFactory.bonusHUD, clock.gameObject.transform.position, clock.gameObject.transform.rotation);
			quickShotHUD.GetComponent<BonusHud>().SetBonusText("quickshot", QUICK_SHOT_BONUS);
			scoreManager.Score += QUICK_SHOT_BONUS;
			SetScoreText(scoreManager.Score);
			source.PlayOneShot(levelComponentFactory.longShotSound, 1f);
		}

		// Passes the fired clock's location so the new clock never appears there.
		levelGen.CreateNewClock(clock.Location, true);
	}

	public override void ContinueLevel() {
		ShowAllClocks();
		replayButton.SetActive(false);
		shootButton.SetActive(true);
		HideVideoButton();
		levelEndText.enabled = false;
		survivalScore.SetActive(false);
		survivalHighScoreText.enabled = true;
		metaLabel.gameObject.SetActive(true);
		settingsButton.gameObject.SetActive(false);
		// Hands the active clock a fresh bullet so play resumes.
		activeClock.TakeBullet(CreateBullet());
	}

	public override void ShowAdAndContinue() {
		// Survival has no ad-to-continue path; after logging, it still closes the game-over UI and
		// continues.
		Debug.LogError("[SurvivalLevelController] No ShowAdAndContinue for Survival levels");
		CloseGameOverStuff();
		ContinueLevel();
	}
}
