/*
 * Tests how GameState survives a round trip through StorageManager and state.slg, with storage
 * cleared before each test. One test shows that normal and extended progress are kept apart by
 * IsExtendedModeActive; the other shows that a missing, truncated, empty or null file gives a
 * fresh state.
 */
using SingleLine.Data;
using System.IO;
using Xunit;

namespace SingleLine.Tests
{
    /// <summary>
    /// GameState kept in state.slg by StorageManager.
    /// </summary>
    [Collection("Game")]
    public class ProgressTests
    {
        private readonly GameFixture _fixture;

        public ProgressTests(GameFixture fixture)
        {
            _fixture = fixture;
            fixture.ClearStorage();
        }

        [Fact]
        public void ACompletedLevelSurvivesSaveAndLoadApartFromExtendedProgress()
        {
            var state = StorageManager.GetState();
            // Marks stage 1, level 2; after a reload GetLastStageLevelSucceeded(1) must give 2.
            state.SetLevelCompleted(1, 2);
            StorageManager.SaveState(state);

            state = StorageManager.GetState();
            Assert.Equal(2, state.GetLastStageLevelSucceeded(1));
            state.IsExtendedModeActive = true;
            // Only the flag changes on the same object, and the answer becomes -1, so progress is
            // read for the active mode.
            Assert.Equal(-1, state.GetLastStageLevelSucceeded(1));
            state.SetLevelCompleted(0, 0);
            StorageManager.SaveState(state);

            state = StorageManager.GetState();
            Assert.True(state.IsLevelCompleted(0, 0));
            state.IsExtendedModeActive = false;
            // Level 0 of stage 0 was completed in extended mode only, so in normal mode it reads
            // false while the earlier level stays true.
            Assert.Equal(new[] { false, true }, new[] { state.IsLevelCompleted(0, 0), state.IsLevelCompleted(1, 2) });
        }

        [Fact]
        public void AMissingOrUnreadableStateGivesAFreshStart()
        {
            Assert.Equal(-1, StorageManager.GetState().GetLastStageLevelSucceeded(0));

            // Cut off in the middle of an object, so it cannot be parsed.
            File.WriteAllText(_fixture.StatePath, "{ \"Stages\": [ { \"Index\": 0, ");
            var state = StorageManager.GetState();
            Assert.Equal(-1, state.GetLastStageLevelSucceeded(0));
            Assert.False(state.IsExtendedModeAvailable);

            // A save cut off after truncation, or one holding a bare null.
            foreach (var text in new[] { "", "null" })
            {
                File.WriteAllText(_fixture.StatePath, text);
                Assert.Equal(-1, StorageManager.GetState().GetLastStageLevelSucceeded(0));
            }
        }
    }
}
