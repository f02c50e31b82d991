/*
 * Checks the rules the play tests rest on by calling the game's classes directly. It covers quest
 * progress and pack costs in QuestLevelManager and IAPHelpers, clock counts in LevelModel, and
 * unit and colour conversion in GameConfig. It also covers building every level from
 * QuestLevelLayout data, the slider's value mapping, and the long and quick shot trackers. Tests
 * that need live objects or saved progress open a Play session. The others call static members or
 * new instances alone.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The rules the game rests on, through its own classes.</summary>
	public class RuleTests
	{
		[Fact]
		public void QuestProgressIsKeptPerPackAndOpensLevelsInOrder()
		{
			using (new Play(null))
			{
				var q = QuestLevelManager.Instance;
				// At the start only level 0 is open. Beating it opens level 1.
				Assert.Equal(QuestLevelManager.QuestLevelState.Available, q.GetStateOfLevel(0));
				Assert.Equal(QuestLevelManager.QuestLevelState.Unavailable, q.GetStateOfLevel(1));
				q.CurrentLevelIndex = 0;
				q.MarkLevelBeaten();
				Assert.Equal(QuestLevelManager.QuestLevelState.Beaten, q.GetStateOfLevel(0));
				Assert.Equal(QuestLevelManager.QuestLevelState.Available, q.GetStateOfLevel(1));
				// Starring a level twice counts one star and marks it Stared.
				q.MarkStarGottenForLevel(0);
				q.MarkStarGottenForLevel(0);
				Assert.Equal(1, q.StarsEarned);
				Assert.Equal(QuestLevelManager.QuestLevelState.Stared, q.GetStateOfLevel(0));
				Assert.Equal(0, q.GetFirstUnbeatenPack());
				Assert.False(q.LevelIsAvailable(20));
				// Beating level 19 opens level 20 and makes pack 1 the first unbeaten pack.
				q.MarkLevelBeaten(19);
				Assert.True(q.LevelIsAvailable(20));
				Assert.Equal(1, q.GetFirstUnbeatenPack());
				// Level 99 is the last one, and index 100 does not exist.
				q.CurrentLevelIndex = 99;
				Assert.True(q.IsLastLevel());
				Assert.False(q.LevelExists(100));

				// Clearing the private static instance by reflection forces a fresh manager. It
				// must reload stars and beaten levels from saved progress.
				QuestLevelManager.Instance.GetType().GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
				Assert.Equal(1, QuestLevelManager.Instance.StarsEarned);
				Assert.True(QuestLevelManager.Instance.LevelIsBeaten(19));
			}
		}

		[Fact]
		public void PacksCostStarsAndHaveProductsFromPackTwo()
		{
			using (new Play(null))
			{
				var q = QuestLevelManager.Instance;
				// Star costs by pack index. Index 5 still returns a cost even though there are
				// only five packs.
				Assert.Equal(new[] { 0, 10, 30, 50, 70, 80 }, Enumerable.Range(0, 6).Select(q.GetStarsRequiredForPack));
				Assert.Equal(5, q.GetNumberOfPacks());
				Assert.Equal(1, q.GetPackForLevel(20));
				// Packs 1 and 6 have no product. Packs 2 to 5 map to a product id and back, and
				// the remove-ads product maps to -2.
				Assert.Null(IAPHelpers.GetProductIDForLevelPack(1));
				Assert.Null(IAPHelpers.GetProductIDForLevelPack(6));
				for (int pack = 2; pack <= 5; pack++)
					Assert.Equal(pack, IAPHelpers.GetLevelPackNumForProductId(IAPHelpers.GetProductIDForLevelPack(pack)));
				Assert.Equal(-2, IAPHelpers.GetLevelPackNumForProductId(IAPAssets.REMOVE_ADS_PRODUCT_ID));
				Assert.False(IAPHelpers.HasPurchasedLevelPack(2));
				Assert.Equal("Remove Ads", IAPHelpers.GetVirtualGoodFromIAPAssets(IAPAssets.REMOVE_ADS_PRODUCT_ID).Name);
			}
		}

		[Fact]
		public void LevelModelCountsClocksPerLocation()
		{
			// Clocks are counted per location. Two at 3 and one at 5 make 3, and removing the one
			// at 5 empties that location.
			var model = new LevelModel();
			Assert.Equal(0, model.CountClocksRemaining());
			model.AddClockToLocation(3);
			model.AddClockToLocation(3);
			model.AddClockToLocation(5);
			Assert.Equal(3, model.CountClocksRemaining());
			model.RemoveClockFromLocation(5);
			Assert.True(model.IsClockLocationEmpty(5));
			Assert.False(model.IsClockLocationEmpty(3));
			// The two returns sum to 3, as when the hit count is returned after each step, 1 then
			// 2.
			Assert.Equal(2, model.IncrementClockHit() + model.IncrementClockHit() - 1);
		}

		[Fact]
		public void GameConfigConvertsDesignPixelsAndMakesBackgroundColours()
		{
			// Design pixels map to world space with y flipped: y 0 gives 5.68 and y 1136 gives 0.
			// A length of 120 pixels is 1.2 units.
			Assert.Equal(new Vector2(-320, 1136), GameConfig.GameToWorldPoint(0, 0));
			Assert.Equal(5.68f, GameConfig.GameToWorldUnitY(0), 3);
			Assert.Equal(0f, GameConfig.GameToWorldUnitY(1136), 3);
			Assert.Equal(1.2f, GameConfig.PixelToWorldUnit(120), 3);
			Assert.Equal(new Color(26 / 255f, 199 / 255f, 169 / 255f, 1), GameConfig.BG_COLORS[0]);
			// No background colour repeats.
			Assert.Equal(GameConfig.BG_COLORS.Length, GameConfig.BG_COLORS.Distinct().Count());
		}

		[Fact]
		public void EveryLevelBuildsTheClocksItsDataHolds()
		{
			using (var p = new Play("GamePlay"))
			{
				var prefab = p.Find<LevelComponentFactory>().clockPrefab;
				for (int i = 0; i < QuestLevelLayout.LEVEL_DATA.Count; i++)
				{
					// Each level has 24 slots. A slot is either a clock count or a cluster list
					// whose counts are summed, so the expected total adds up both kinds.
					var data = (ArrayList)QuestLevelLayout.LEVEL_DATA[i];
					int expected = data.Cast<object>().Sum(c => c is ArrayList cluster ? cluster.Cast<int>().Sum() : (int)c);
					var model = new LevelModel();
					var level = new GameObject("level " + (i + 1));
					Assert.Equal(24, data.Count);
					// BuildLevel returns the number of clocks it placed, and the model counts the
					// same number.
					Assert.Equal(expected, new LevelBuilder(prefab, level, model).BuildLevel(data));
					Assert.Equal(expected, model.CountClocksRemaining());
					// Every level has at least two clocks, and clusters appear only from level 21
					// on.
					Assert.True(expected >= 2 && (i >= 20 || !data.Cast<object>().Any(c => c is ArrayList)));
					Object.Destroy(level);
					// A zero wait lets the destroyed level go before the next one is built.
					p.Do("wait 0");
				}
			}
		}

		[Fact]
		public void DifficultySliderReopensWhereItWasLeft()
		{
			foreach (float v in new[] { 0f, 0.37f, 1f, 1.5f, 2f })
				Assert.Equal(v, QuestDifficultySlider.InverseLerpValue(QuestDifficultySlider.LerpValue(v)), 3);
			using (var p = new Play())
			{
				// The slider keeps its value after leaving the quest menu and reopening it.
				p.Do("tap Quest", "slide QuestDifficultySlider 1.5", "tap GoToMainMenu", "tap Quest");
				Assert.Contains("slider QuestDifficultySlider 1.5", p.Show());
			}
		}

		[Fact]
		public void SigningInFromTheMenuSettingsEnablesTheLeaderboardButton()
		{
			using (var p = new Play())
			{
				p.Do("tap Settings", "tap Sign Out");
				p.Restart();
				// Signing out and restarting disables the leaderboard button. Signing in from
				// settings enables it once settings close.
				Assert.Contains("button leaderboardButton [Leaderboard] off", p.Show());
				p.Do("tap Settings", "tap Sign In", "tap Close");
				Assert.Contains("button leaderboardButton [Leaderboard] on", p.Show());
			}
		}

		[Fact]
		public void ShootButtonSettingResizesTheLevelBoundary()
		{
			using (var p = new Play())
			{
				p.Do("tap Quest", "tap 1");
				var boundary = p.Find<BoxCollider2D>("LevelBoundaries");
				Vector2 size = boundary.size;
				p.Miss();
				// Zeroing the size first shows that changing the setting writes the boundary size
				// again. It returns to the value it had at level start.
				boundary.size = Vector2.zero;
				p.Do("tap settingsButton", "tap Hide Shoot Button");
				Assert.Equal(size, boundary.size);
				Assert.True(GameManager.Instance.ShootButtonRemoved);
				p.Do("tap Close", "tap Replay");
				p.Aim();
				// With the shoot button hidden, a shot is fired through NoShootButtonShooter
				// instead.
				Assert.Contains("[audio] shoot", p.Do("tap NoShootButtonShooter"));
			}
		}

		[Fact]
		public void ShotsAreLongPastFourUnitsAndQuickWithinHalfASecond()
		{
			using (var p = new Play("GamePlay"))
			{
				var clocks = Engine.Live<ClockController>().ToList();
				var tracker = new LongShotTracker();
				clocks[0].transform.position = new Vector3(0, 0, 0);
				// Clocks 4.1 units apart make a long shot, and 3.9 units apart do not.
				clocks[1].transform.position = new Vector3(0, 4.1f, 0);
				tracker.SetFiredFromClock(clocks[0]);
				tracker.SetHitClock(clocks[1]);
				Assert.True(tracker.WasLongShot());
				clocks[1].transform.position = new Vector3(0, 3.9f, 0);
				tracker.SetHitClock(clocks[1]);
				Assert.False(tracker.WasLongShot());

				var quick = new QuickShotTracker();
				quick.Start();
				// Stop 0.4 seconds after Start is a quick shot. Stopping again 0.6 seconds after
				// Start is not, because both Stops measure from the same Start.
				p.Do("wait 0.4");
				quick.Stop();
				Assert.True(quick.WasQuickShot());
				p.Do("wait 0.2");
				quick.Stop();
				Assert.False(quick.WasQuickShot());
			}
		}
	}
}
