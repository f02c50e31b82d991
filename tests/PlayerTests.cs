/*
 * Plays the game end to end the way a player would. Each test opens a Play session and feeds it
 * scripted steps through Do: taps, waits, keys, swipes, touches and clicks. It then checks the
 * text that Do, Show and Output return. Saved progress is preset by writing PlayerPrefs and then
 * calling Restart, so start-up reads the new values before the screen is checked. Hit and Miss
 * fire a shot that strikes or misses a clock, and Engine.Live counts the clocks still in play.
 */
using System.Linq;
using Prime31;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>What the player does, one test each, played through the host's scenes as a player would.</summary>
	public class PlayerTests
	{
		/// <summary>
		/// Writes a zero-based highest beaten level per pack, filling packs in order. For example,
		/// with 20 levels per pack, a count of 25 writes 19 for pack 0 and 4 for pack 1. A count of
		/// 0 writes nothing.
		/// </summary>
		static void LevelsBeaten(int count)
		{
			// The loop stops at the first pack holding none of the beaten levels. The -1 turns a
			// count of levels into the index of the last one.
			for (int pack = 0; pack * QuestLevelManager.LevelsPerPack < count; pack++)
				PlayerPrefs.SetInt("QuestHighestLevelInPack" + pack, System.Math.Min(count - pack * QuestLevelManager.LevelsPerPack, QuestLevelManager.LevelsPerPack) - 1);
		}

		[Fact]
		public void StartOpensTheTutorialFirstAndStartsStoreAdsAndSignIn()
		{
			// A player who has not seen the tutorial lands in it. The store refresh, the ad start
			// and the sign-in all report during that first start-up.
			using (var p = new Play(tutorialSeen: false))
			{
				Assert.Contains("scene Tutorial", p.Show());
				Assert.Contains("OnMarketItemsRefreshFinished productId:'com.zalmevel.clocks.levelpack5'", p.Output);
				Assert.Contains("[heyzap] started", p.Output);
				Assert.Contains("user authenticated? True", p.Output);
				// Once the flag is saved, a restart skips the tutorial and opens the main menu.
				PlayerPrefs.SetInt("HasDisplayedTutorial", 1);
				p.Restart();
				Assert.Contains("scene GameMenu", p.Show());
			}
		}

		[Fact]
		public void TutorialShootsThreeTimesThenHitsTheOtherClock()
		{
			using (var p = new Play(tutorialSeen: false))
			{
				// Each shot gets a second to land. The third one completes the tutorial's first
				// step.
				for (int i = 0; i < 3; i++) p.Do("tap SHOOT", "wait 1");
				Assert.Contains("text shootNumTimesText: GOOD JOB!", p.Show());
				p.Do("tap Continue");
				// The miss and then the hit check both feedback texts of the second step.
				p.Miss();
				Assert.Contains("text tryAgainText: Try again!", p.Show());
				p.Hit();
				Assert.Contains("text goodJobText: Good job!", p.Show());
				Assert.Contains("scene GameMenu", p.Do("tap Done", "show"));
				// Finishing with Done records the tutorial as seen, so the next start-up goes
				// straight to the main menu.
				p.Restart();
				Assert.Contains("scene GameMenu", p.Show());
			}
		}

		[Fact]
		public void MainMenuLeadsToQuestSurvivalLeaderboardsSignInRemoveAdsAndSettings()
		{
			using (var p = new Play())
			{
				// While survival is still locked, its button opens an alert instead of the mode,
				// and OK dismisses it.
				Assert.Contains("Survival Mode Locked!", p.Do("tap Survival (locked)", "show"));
				Assert.DoesNotContain("Survival Mode Locked!", p.Do("tap OK", "show"));
				Assert.Contains("[play games] leaderboard", p.Do("tap Leaderboard"));
				Assert.Contains("[play games] achievements", p.Do("tap Achievements"));
				Assert.Contains("[play games] signed in", p.Do("tap Sign In"));
				// A cancelled purchase leaves the Remove Ads button shown and enabled.
				Assert.Contains("purchase of com.zalmevel.clocks.removeads cancelled", p.Do("tap Remove Ads"));
				Assert.Contains("button removeAdsButton [Remove Ads] on", p.Show());
				Assert.Contains("button HandleMenuButtonClick [Close] on", p.Do("tap Settings", "show"));
				Assert.Contains("button QuestButtonClickHandler [Quest] on", p.Do("tap Close", "show"));
				Assert.Contains("scene QuestMenu", p.Do("tap Quest", "show"));

				// After unlocking, the same button leads to survival with a high score of 0.
				PlayerPrefs.SetInt("HasUnlockedSurvival", 1);
				p.Restart();
				Assert.Contains("text survivalHighScoreText: 0", p.Do("tap Survival", "show"));
			}
		}

		[Fact]
		public void SettingsChangeSoundShootButtonPurchasesProgressRatingAndSignIn()
		{
			using (var p = new Play())
			{
				p.Do("tap Settings");
				// Mute both relabels the button and pauses the AudioListener.
				Assert.Contains("[Unmute]", p.Do("tap Mute", "show"));
				Assert.True(AudioListener.pause);
				Assert.Contains("[Show Shoot Button]", p.Do("tap Hide Shoot Button", "show"));
				Assert.Contains("cancelled", p.Do("tap removeAdsButton"));
				Assert.Contains("button removeAdsButton [Remove Ads] on", p.Show());
				Assert.Contains("restoring transactions", p.Do("tap Restore Purchases"));
				Assert.Contains("[Not using network for iaps]", p.Do("tap DebugIAPSPressed", "show"));
				Assert.Contains("[browser] opening market://details?id=com.example.game", p.Do("tap Rate Us"));
				Assert.Contains("[Sign In]", p.Do("tap Sign Out", "show"));
				// Signing out saves dontsignin as 1, which later start-ups read to skip sign-in.
				Assert.Equal(1, PlayerPrefs.GetInt("dontsignin"));
				Assert.Contains("[Sign Out]", p.Do("tap Sign In", "show"));
				// Delete Progress also clears the tutorial flag.
				p.Do("tap Delete Progress");
				Assert.Equal(0, PlayerPrefs.GetInt("HasDisplayedTutorial"));
				Assert.Contains("button QuestButtonClickHandler", p.Do("tap Close", "show"));
				// Escape from the quest menu returns to the main menu, so Quest has to be tapped
				// again to reach it.
				Assert.Contains("scene QuestMenu", p.Do("tap Quest", "key escape", "tap Quest", "show"));
			}
		}

		[Fact]
		public void QuestMenuShowsPagesLevelStatesStarsAndTurnsPages()
		{
			using (var p = new Play())
			{
				// Three beaten levels and a star on the first. StarsEarned is its own key, so it
				// is set as well for the menu's total.
				LevelsBeaten(3);
				PlayerPrefs.SetInt("QuestLevelHasStarForLevel0", 1);
				PlayerPrefs.SetInt("StarsEarned", 1);
				p.Restart();
				string menu = p.Do("tap Quest", "wait 1", "show");
				// One page index label per pack, five in all.
				Assert.Equal(5, menu.Split('\n').Count(l => l.StartsWith("text pageIndexText")));
				Assert.Contains("text numStarsText: 1", menu);
				// Starred levels show a star mark and beaten ones are normal. The next playable
				// level (4 here) is stroked, and the rest are disabled.
				Assert.Contains("button QuestLevelSelectButton [1 *] on normal", menu);
				Assert.Contains("button QuestLevelSelectButton [2] on normal", menu);
				Assert.Contains("button QuestLevelSelectButton [4] on stroke", menu);
				Assert.Contains("button QuestLevelSelectButton [5] off", menu);
				// One page of five is a quarter of the scroll range. The swipe and the arrow keys
				// each move one page.
				Assert.Contains("pages at 0.25", p.Do("swipe -300", "wait 2", "show"));
				Assert.Contains("pages at 0.5", p.Do("key right", "wait 2", "show"));
				Assert.Contains("pages at 0.25", p.Do("key left", "wait 2", "show"));
				// The slider's text label updates as the slider moves.
				Assert.Contains("text text: 10", p.Do("slide QuestDifficultySlider 2", "show"));
				Assert.Contains("button HandleMenuButtonClick", p.Do("tap ShowSettings", "show"));
				p.Do("tap Close");
				Assert.Contains("scene GameMenu", p.Do("tap GoToMainMenu", "show"));
			}
		}

		[Fact]
		public void QuestLevelIsWonWithAStarThenNextReplayAndMenu()
		{
			using (var p = new Play())
			{
				p.Do("tap Quest", "tap 1");
				// Level 1 starts with three clocks and a 30 second timer. Two hits clear it in
				// time, which earns the star.
				Assert.Equal(3, Engine.Live<ClockController>().Count());
				Assert.Contains("text questLevelTimeText: 30.0", p.Show());
				p.Hit();
				string won = p.Hit() + p.Show();
				Assert.Contains("Level 1 Complete With Star", won);
				Assert.Contains("button continueButton [Next] on", won);
				// Next opens level 2. Reopening it from the menu, and Replay after a miss, both
				// stay on level 2.
				Assert.Contains("text metaLabel: 2", p.Do("tap Next", "show"));
				Assert.Contains("text metaLabel: 2", p.Do("tap menuButton", "tap 2", "show"));
				p.Miss();
				Assert.Contains("text metaLabel: 2", p.Do("tap Replay", "show"));
				Assert.Contains("scene QuestMenu", p.Do("tap menuButton", "show"));
			}
		}

		[Fact]
		public void QuestLevelWonAfterTheTimerRanOutHasNoStar()
		{
			using (var p = new Play())
			{
				// Waiting 31 seconds runs the 30 second timer out. The level can still be won, but
				// it earns no star and offers Retry.
				p.Do("tap Quest", "tap 1", "wait 31");
				p.Hit();
				string won = p.Hit() + p.Show();
				Assert.Contains("text questLevelNumCompleteText: Level 1 Complete\n", won);
				Assert.Contains("button questLevelRetryButton [Retry] on", won);
				Assert.Equal(0, PlayerPrefs.GetInt("StarsEarned"));
			}
		}

		[Theory]
		[InlineData(10, "Survival Mode Unlocked!")]
		[InlineData(25, "text rateMeText")]
		[InlineData(100, "text congratsText: Congratulations!")]
		public void SpecialLevelsUnlockSurvivalAskForARatingAndEndTheQuest(int level, string shown)
		{
			using (var p = new Play())
			{
				// Beating every earlier level makes the chosen one available. The wait lets the
				// quest menu settle before the level is tapped.
				LevelsBeaten(level - 1);
				p.Restart();
				p.Do("tap Quest", "wait 1", "tap " + level);
				while (Engine.Live<ClockController>().Count() > 1) p.Hit();
				Assert.Contains(shown, p.Show());
				if (level == 10) Assert.Equal(1, PlayerPrefs.GetInt("HasUnlockedSurvival"));
				if (level == 25) Assert.Contains("Level 25 Complete", p.Do("tap Yes", "show"));
				if (level == 100) Assert.Contains("scene GameMenu", p.Do("tap Next", "show"));
			}
		}

		[Fact]
		public void QuestMissEndsTheLevelAndAContinueAfterHalfGivesTheTimeBack()
		{
			using (var p = new Play())
			{
				// Counts rewarded-ad callbacks across both continues below.
				int rewarded = 0;
				LevelsBeaten(6);
				p.Restart();
				AdManager.OnRewardedAdFinished += () => rewarded++;
				// A miss before any hit offers only Replay, not a video continue.
				p.Do("tap Quest", "tap 7");
				string failed = p.Miss() + p.Show();
				Assert.Contains("button replayButton [Replay] on", failed);
				Assert.DoesNotContain("videoButton", failed);

				p.Do("tap Replay");
				p.Hit();
				p.Hit();
				// The timer text is kept from before the miss so it can be compared after the
				// continue.
				string time = p.Show().Split('\n').First(l => l.StartsWith("text questLevelTimeText"));
				string offered = p.Miss() + p.Show();
				Assert.Contains("button videoButton [Continue] on", offered);
				string continued = p.Do("tap videoButton", "show");
				Assert.Contains("[heyzap] rewarded video shows", continued);
				Assert.Contains("text questLevelContinueCountdownText: 3", continued);
				p.Do("wait 3");
				Assert.Contains("holds the bullet", p.Show());
				// After the 3 second countdown, the player holds the bullet again. The timer is
				// back at least to its pre-miss value, within 0.1 seconds.
				Assert.True(float.Parse(p.Find<UnityEngine.UI.Text>("questLevelTimeText").text) >= float.Parse(time.Split(' ').Last()) - 0.1f);
				Assert.Contains("Level 7 Complete", p.Hit() + p.Show());
				// The watched video fired the reward callback once.
				Assert.Equal(1, rewarded);

				// The level, now starred, is replayed. SkipNext makes the next rewarded video
				// skip: the countdown still starts, but no reward callback fires.
				p.Do("tap menuButton", "tap 7 *");
				p.Hit();
				p.Hit();
				p.Miss();
				Heyzap.HZIncentivizedAd.SkipNext = true;
				Assert.Contains("text questLevelContinueCountdownText: 3", p.Do("tap videoButton", "show"));
				Assert.Equal(1, rewarded);
			}
		}

		[Fact]
		public void SurvivalScoresHitsAndBonusesThenSendsTheScore()
		{
			using (var p = new Play())
			{
				PlayerPrefs.SetInt("HasUnlockedSurvival", 1);
				p.Restart();
				p.Do("tap Survival", "wait 1");
				// Survival starts with nine clocks, and after a hit there are still nine.
				Assert.Equal(9, Engine.Live<ClockController>().Count());
				p.Aim();
				// A plain hit scores 1. A second shot fired at once gets the QUICKSHOT bonus,
				// bringing the total to 3.
				Assert.Contains("text metaLabel: 1", p.Do("tap SHOOT", "wait 0.3", "show"));
				Assert.Equal(9, Engine.Live<ClockController>().Count());
				p.Aim();
				string quick = p.Do("tap SHOOT", "show");
				Assert.Contains("text bonusTypeText: QUICKSHOT", quick);
				Assert.Contains("text metaLabel: 3", quick);
				string over = "";
				// Waits and misses up to five times until the score submission appears in the
				// output.
				for (int i = 0; i < 5 && !over.Contains("submitted"); i++) over += p.Do("wait 1") + p.Miss();
				int score = int.Parse(p.Find<UnityEngine.UI.Text>("survivalScoreText").text);
				Assert.True(score >= 4);
				Assert.Contains("[play games] score " + score + " submitted", over);
				Assert.Contains("text survivalScoreLabel: New High Score!", p.Show());
				// The submitted score is the one shown and the one saved as the new high score.
				Assert.Equal(score, PlayerPrefs.GetInt("SurvivalHighScore"));
			}
		}

		[Fact]
		public void PauseFreezesTheLevelBehindAPausedAlert()
		{
			using (var p = new Play())
			{
				// Escape during a level opens the Paused alert. Two seconds later the screen is
				// unchanged, so the level is frozen.
				p.Do("tap Quest", "tap 1", "key escape");
				string paused = p.Show();
				Assert.Contains("text textTitle: Paused", paused);
				Assert.Equal(paused, p.Do("wait 2", "show"));
				p.Do("tap OK");
				Assert.Equal(1f, Time.timeScale);
				// Pausing and resuming the app also brings up the Paused alert. Escape closes it
				// and time runs at normal speed again.
				Assert.Contains("text textTitle: Paused", p.Do("pause", "resume", "show"));
				p.Do("key escape");
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void BackButtonClosesAlertsAndSettingsLeavesTheQuestMenuAndAsksToExit()
		{
			using (var p = new Play())
			{
				// Each escape backs out one layer: alert, settings, quest menu, then an exit
				// prompt on the main menu. Escape cancels the prompt, while Yes requests quit.
				p.Do("tap Survival (locked)");
				Assert.DoesNotContain("Survival Mode Locked!", p.Do("key escape", "show"));
				p.Do("tap Settings");
				Assert.Contains("button QuestButtonClickHandler", p.Do("key escape", "show"));
				p.Do("tap Quest");
				Assert.Contains("scene GameMenu", p.Do("key escape", "show"));
				Assert.Contains("text subText: Exit Clocks?", p.Do("key escape", "show"));
				Assert.DoesNotContain("Exit Clocks?", p.Do("key escape", "show"));
				Assert.DoesNotContain("Exit Clocks?", p.Do("key escape", "tap Yes", "show"));
				Assert.True(Engine.QuitRequested);
			}
		}

		[Fact]
		public void InterstitialShowsAtALevelEndAfterSixtySecondsUnlessAdsAreRemoved()
		{
			using (var p = new Play())
			{
				// A level end within the first 60 seconds shows no interstitial. After 60 seconds,
				// the next level end shows one within 3 seconds.
				p.Do("tap Quest", "tap 1");
				Assert.DoesNotContain("interstitial ad shows", p.Miss() + p.Do("wait 3"));
				p.Do("tap Replay", "wait 60");
				Assert.Contains("[heyzap] interstitial ad shows", p.Miss() + p.Do("wait 3"));

				// Owning the remove-ads item suppresses the interstitial even past 61 seconds.
				StoreInventory.SetItemBalance("com.zalmevel.clocks.removeads", 1);
				p.Do("tap Replay", "wait 61");
				Assert.DoesNotContain("interstitial ad shows", p.Miss() + p.Do("wait 3"));
			}
		}

		[Fact]
		public void StoreAnswersUnpaidAndAnOwnerOfRemoveAdsContinuesWithoutAnAd()
		{
			using (var p = new Play())
			{
				// Remove Ads was cancelled and a level pack was bought unpaid. Neither changes the
				// balance, and the level grid stays usable.
				Assert.Contains("button removeAdsButton [Remove Ads] on", p.Do("tap Remove Ads", "show"));
				p.Do("tap Quest");
				IAPHelpers.PurchaseLevelPack(2);
				Assert.True(p.Find<CanvasGroup>("QuestLevelSelectGrid").interactable);
				Assert.Equal(0, StoreInventory.GetItemBalance("com.zalmevel.clocks.levelpack2"));

				// Owning remove-ads hides its button on the main menu and disables it in settings.
				// A continue then skips the video but keeps the countdown.
				StoreInventory.SetItemBalance("com.zalmevel.clocks.removeads", 1);
				LevelsBeaten(6);
				p.Restart();
				Assert.DoesNotContain("removeAdsButton", p.Show());
				Assert.Contains("button removeAdsButton [Remove Ads] off", p.Do("tap Settings", "show"));
				p.Do("tap Close", "tap Quest", "tap 7");
				p.Hit();
				p.Hit();
				p.Miss();
				string continued = p.Do("tap videoButton", "show");
				Assert.DoesNotContain("rewarded video shows", continued);
				Assert.Contains("text questLevelContinueCountdownText: 3", continued);
			}
		}

		[Fact]
		public void AchievementsGetStarTotalsAndSignOutOrACanceledSignInIsRemembered()
		{
			using (var p = new Play())
			{
				p.Do("tap Quest", "tap 1");
				p.Hit();
				// Each starred level adds one step to the star achievements, so after two the
				// count is 2.
				Assert.Contains("achievement YOUR_STARS25_ACHIEVEMENT_ID +1 steps (now 1)", p.Hit());
				p.Do("tap Next");
				p.Hit();
				p.Hit();
				Assert.Contains("achievement YOUR_STARS100_ACHIEVEMENT_ID +1 steps (now 2)", p.Output);

				// After signing out, the start-up output from the last restart holds no
				// authentication call.
				p.Do("tap settingsButton", "tap Sign Out");
				p.Restart();
				Assert.DoesNotContain("authenticateUser", p.Output.Substring(p.Output.LastIndexOf("[StartUp] Start")));

				// A sign-in the player cancels is saved as dontsignin, just like signing out.
				PlayerPrefs.SetInt("dontsignin", 0);
				PlayGameServices.FailNextAuthentication("Sign-in Canceled");
				p.Restart();
				Assert.Equal(1, PlayerPrefs.GetInt("dontsignin"));
			}
		}

		[Fact]
		public void FiveFingersToggleADarkBackground()
		{
			using (var p = new Play())
			{
				// Five touches turn the background black, and five more turn it back.
				Assert.Contains("background RGBA(0.000, 0.000, 0.000, 1.000)", p.Do("touches 5", "show"));
				Assert.DoesNotContain("background RGBA(0.000, 0.000, 0.000, 1.000)", p.Do("touches 5", "show"));
			}
		}

		[Fact]
		public void NativeAlertDemoLogsEachAnswer()
		{
			// The demo has four buttons. Each click opens an alert answered with a button index
			// and any typed strings, and the answer is logged with its tag. The login alert
			// ignores button 5, which does not exist, and waits for a real answer.
			using (var p = new Play("EasyAlertDemo"))
			{
				Assert.Equal(4, p.Show().Split('\n').Count(l => l.StartsWith("gui button")));
				Assert.Contains("Tag 0, buttonIndex 0, string0 , string1 ", p.Do("click 320 50", "alert 0"));
				Assert.Contains("Tag 1, buttonIndex 1, string0 secret, string1 ", p.Do("click 320 160", "alert 1 secret"));
				Assert.Contains("Tag 2, buttonIndex 2, string0 typed, string1 ", p.Do("click 320 270", "alert 2 typed"));
				string login = p.Do("click 320 380", "alert 5", "alert 0 me pw");
				Assert.Contains("[alert] no button 5", login);
				Assert.Contains("Tag 3, buttonIndex 0, string0 me, string1 pw", login);
			}
		}
	}
}
