/*
 * Drives the game through its screens with taps, as a player would. Each test sets the screen
 * through SetState, passing "stage" and "level" in a dictionary where needed, then taps buttons by
 * their text and reads the current menu's labels. Console output is captured to check what the
 * message box and ad code print, and a purchase is made to succeed by calling MarkPaid on the
 * billing implementation behind CrossInAppBilling.Current. Storage is cleared before each test, so
 * the expected labels start from no progress.
 */
using Plugin.InAppBilling;
using SingleLine.Data;
using SingleLine.Levels;
using SingleLine.Screens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace SingleLine.Tests
{
    /// <summary>
    /// The jobs through the screens, as SingleLineGame joins them, driven by touches.
    /// </summary>
    [Collection("Game")]
    public class ScreenTests
    {
        private readonly GameFixture _fixture;

        public ScreenTests(GameFixture fixture)
        {
            _fixture = fixture;
            fixture.ClearStorage();
        }

        /// <summary>
        /// Labels in menu order; the first button goes back, so tests compare from the second on.
        /// </summary>
        private List<string> Labels => _fixture.Buttons.Select(x => x.Text).ToList();

        [Fact]
        public void StartShowsTheTitleAndPlayReachesTheStagesAndTheArrowGoesBack()
        {
            // Read from the fixture, since other tests may already have moved the shared game to
            // another screen.
            Assert.IsType<TitleScreen>(_fixture.StartScreen);
            Assert.Contains("Layout: PublisherAdView added", _fixture.StartOutput);

            // The shared game may be on any screen, so the title screen is set again before
            // tapping PLAY.
            _fixture.Game.SetState(SingleLineGameScreen.TitleScreen, null);
            _fixture.Tap("PLAY");
            Assert.IsType<StagesScreen>(_fixture.Game.CurrentScreen);
            // With storage cleared, all five stages read 0 of 3 levels done, with this exact
            // spacing.
            Assert.Equal(Enumerable.Range(1, 5).Select(x => $"STAGE {x}        0 / 3"), Labels.Skip(1));

            // The first button is tapped by its position and leads back to the title screen.
            _fixture.Tap(_fixture.Buttons[0].Rectangle.Center.ToVector2());
            Assert.IsType<TitleScreen>(_fixture.Game.CurrentScreen);
        }

        [Fact]
        public void PlayingAStageByTouchesSavesEachLevelOpensTheNextAndCompletesTheStage()
        {
            _fixture.Game.SetState(SingleLineGameScreen.LevelsScreen, new Dictionary<string, object> { { "stage", 0 } });
            // With no progress only level 1 of stage 0 is open.
            Assert.Equal(new[] { "LEVEL 1", "LEVEL 2   LOCKED", "LEVEL 3   LOCKED" }, Labels.Skip(1));

            // Output is captured across all three levels so that interstitials can be counted.
            var output = GameFixture.CaptureOutput(() =>
            {
                for (var level = 0; level < 3; level++)
                {
                    _fixture.Tap($"LEVEL {level + 1}");
                    var maze = _fixture.CurrentMaze;
                    // Skip(1) leaves out the start tile, and the maze is read once per level,
                    // right after its level button is tapped.
                    foreach (var tile in GameFixture.Solution(Stages.AllStages[0].Levels[level].HintData).Skip(1))
                    {
                        _fixture.Tap(GameFixture.TileCenter(maze, tile));
                    }

                    // Within the last tap's frames the game has saved the level and gone back to
                    // the level list.
                    Assert.IsType<LevelsScreen>(_fixture.Game.CurrentScreen);
                    var state = StorageManager.GetState();
                    Assert.True(state.IsLevelCompleted(0, level));
                    // The stage counts as completed only after its third level.
                    Assert.Equal(level == 2, state.IsStageCompleted(0));
                }
            });

            Assert.Equal(new[] { "LEVEL 1   DONE", "LEVEL 2   DONE", "LEVEL 3   DONE" }, Labels.Skip(1));
            // One interstitial per completed level.
            Assert.Equal(3, Regex.Matches(output, "Ad: interstitial").Count);
        }

        [Fact]
        public void ALockedLevelOffersTheStageUnlockAndOpensOnceItIsBought()
        {
            _fixture.Game.SetState(SingleLineGameScreen.LevelsScreen, new Dictionary<string, object> { { "stage", 1 } });
            // Level 2 is unpaid, so the purchase fails, the message box prints its error and the
            // screen stays.
            var output = GameFixture.CaptureOutput(() => _fixture.Tap("LEVEL 2   LOCKED"));
            Assert.Contains("Beim Kauf ist leider ein Fehler aufgetreten.", output);
            Assert.IsType<LevelsScreen>(_fixture.Game.CurrentScreen);

            ((InAppBillingImplementation)CrossInAppBilling.Current).MarkPaid(InAppProducts.UnlockStage2);
            _fixture.Tap("LEVEL 2   LOCKED");
            Assert.Equal(new[] { "LEVEL 1", "LEVEL 2", "LEVEL 3" }, Labels.Skip(1));
            _fixture.Tap("LEVEL 3");
            Assert.IsType<GameScreen>(_fixture.Game.CurrentScreen);
        }

        [Fact]
        public void HintShowsALongerPartOfTheSolutionForEachRewardedAd()
        {
            _fixture.Game.SetState(SingleLineGameScreen.GameScreen, new Dictionary<string, object> { { "stage", 0 }, { "level", 0 } });
            var earned = 0;
            EventHandler countReward = (sender, e) => earned++;
            AdController.RewardedAdEarned += countReward;
            (int Earned, int Shown) Hints() => (earned, GameFixture.Field<List<MazeTile>>(_fixture.CurrentMaze, "_currentHints")?.Count ?? 0);
            try
            {
                _fixture.Tap("HINT");
                // Each HINT with a rewarded ad earns one reward and shows three more tiles: 3,
                // then 6.
                Assert.Equal((1, 3), Hints());
                _fixture.Tap("HINT");
                Assert.Equal((2, 6), Hints());

                // With no rewarded ad loaded, HINT earns nothing and shows no further tiles.
                AdController.adRewardLoaded = false;
                _fixture.Tap("HINT");
                Assert.Equal((2, 6), Hints());
            }
            finally
            {
                AdController.RewardedAdEarned -= countReward;
                // The handler is removed and the rewarded ad set up again, since AdController is
                // static and shared with later tests.
                AdController.InitRewardAd();
            }
        }

        [Fact]
        public void ExtendedModeIsOfferedOnceEveryStageIsCompletedAndSwitchesTheProgressShown()
        {
            var state = StorageManager.GetState();
            state.SetLevelCompleted(0, 0);
            for (var stage = 0; stage < 4; stage++)
                state.SetStageCompleted(stage);
            StorageManager.SaveState(state);
            _fixture.Game.SetState(SingleLineGameScreen.SettingsScreen, null);
            // Four of five stages completed is not enough for the option to appear.
            Assert.DoesNotContain("EXTENDED MODE", Labels);

            state.SetStageCompleted(4);
            StorageManager.SaveState(state);
            _fixture.Game.SetState(SingleLineGameScreen.SettingsScreen, null);
            // With the fifth stage completed the option appears, and tapping it switches extended
            // mode on.
            _fixture.Tap("EXTENDED MODE");
            Assert.True(StorageManager.GetState().IsExtendedModeActive);
            _fixture.Game.SetState(SingleLineGameScreen.StagesScreen, null);
            // In extended mode stage 1 reads 0 of 3, as level 1 was completed only in normal mode.
            Assert.Equal("STAGE 1        0 / 3", Labels[1]);

            _fixture.Game.SetState(SingleLineGameScreen.SettingsScreen, null);
            _fixture.Tap("EXTENDED MODE");
            _fixture.Game.SetState(SingleLineGameScreen.StagesScreen, null);
            // A second tap switches it off, and the normal progress of 1 of 3 shows again.
            Assert.Equal("STAGE 1        1 / 3", Labels[1]);
        }

        [Fact]
        public async Task SettingsBuyRemoveAdsAndRestorePurchases()
        {
            _fixture.Game.SetState(SingleLineGameScreen.SettingsScreen, null);
            // UNLOCK ALL is unpaid, so the store error is printed.
            var output = GameFixture.CaptureOutput(() => _fixture.Tap("UNLOCK ALL"));
            Assert.Contains("Beim Kauf ist leider ein Fehler aufgetreten.", output);

            // The banner is shown first, so that paying for no ads has a banner to remove.
            AdController.ShowBannerAd();
            ((InAppBillingImplementation)CrossInAppBilling.Current).MarkPaid(InAppProducts.NoAds);
            output = GameFixture.CaptureOutput(() => _fixture.Tap("REMOVE ADS"));
            Assert.Contains("Layout: PublisherAdView removed", output);
            Assert.True(await PurchaseManager.HasBeenPurchased(InAppProducts.NoAds));

            _fixture.ClearStorage();
            // Clearing storage deletes the stored purchase; restoring reads it back, because NoAds
            // is still marked paid in the billing implementation.
            output = GameFixture.CaptureOutput(() => _fixture.Tap("RESTORE PURCHASES"));
            Assert.Contains("Ihre getätigten Käufe wurden wiederhergestellt.", output);
            Assert.True(await PurchaseManager.HasBeenPurchased(InAppProducts.NoAds));
        }
    }
}
