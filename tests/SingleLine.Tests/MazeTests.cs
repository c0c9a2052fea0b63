/*
 * Tests Maze and two drawing and touch components directly, without the screens. Each maze test
 * builds a maze from a level's data and hint data, starts it, and feeds events from the
 * TouchScreen stub, calling Update itself so each event is handled at once. They check that every
 * level's hint solves it only on the last step, how the line grows, cuts back and resets, that
 * extended mode starts at the first touched tile, when a checkbox flips, and which pixels
 * RectangleBorder paints.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SingleLine.Components;
using SingleLine.Data;
using SingleLine.Drawables;
using SingleLine.Levels;
using System.Linq;
using Xunit;
using static SingleLine.Data.MazeTile;

namespace SingleLine.Tests
{
    /// <summary>
    /// The line's rules in Maze, the levels' solutions, and the drawing and touch components.
    /// </summary>
    [Collection("Game")]
    public class MazeTests
    {
        private readonly GameFixture _fixture;

        public MazeTests(GameFixture fixture)
        {
            _fixture = fixture;
            // xUnit builds a new instance for each test, so storage is cleared before every test
            // and the extended-mode flag saved by one test does not move the start tile in
            // another.
            fixture.ClearStorage();
        }

        private Maze StartedMaze(Level level)
        {
            var maze = new Maze(_fixture.Game, level.Data, level.HintData);
            maze.Start();
            return maze;
        }

        /// <summary>
        /// One event, then exactly one Update of the component under test.
        /// </summary>
        private static void Touch(TouchLocationState state, Vector2 position, ComponentBase component)
        {
            TouchScreen.AddTouch(state, position);
            component.Update(new GameTime());
        }

        /// <summary>
        /// Press and release at the tile's centre, each followed by its own Update.
        /// </summary>
        private static void Tap(Maze maze, int row, int col)
        {
            var position = GameFixture.TileCenter(maze, (row, col));
            TouchScreen.AddTouch(TouchLocationState.Pressed, position);
            maze.Update(new GameTime());
            TouchScreen.AddTouch(TouchLocationState.Released, position);
            maze.Update(new GameTime());
        }

        private static TileState[] States(Maze maze, params (int Row, int Col)[] tiles)
        {
            return tiles.Select(x => maze.GetTile(x.Row, x.Col).State).ToArray();
        }

        [Fact]
        public void EveryLevelIsSolvedByItsHintAndNotOneStepShort()
        {
            foreach (var level in Stages.AllStages.SelectMany(x => x.Levels))
            {
                var maze = StartedMaze(level);
                var solution = GameFixture.Solution(level.HintData);
                // The first tile in hint order must hold 2 in the level data; the taps below skip
                // it because the line already starts there.
                Assert.Equal(2, level.Data[solution[0].Row, solution[0].Col]);
                foreach (var tile in solution.Skip(1))
                {
                    // Checked before every tap, so a maze that completes even one step early
                    // fails.
                    Assert.False(maze.IsComplete);
                    Tap(maze, tile.Row, tile.Col);
                }

                Assert.True(maze.IsComplete);
            }
        }

        [Fact]
        public void TheLineGrowsToNeighboursOnlyCutsBackAndResetsToTheStart()
        {
            // Stage 1, level 1: a full 3x3 grid starting top left.
            var maze = StartedMaze(Stages.AllStages[0].Levels[0]);
            // From the start (0,0), a diagonal tile (1,1) and a tile two columns away (0,2) are
            // not neighbours, so neither is added.
            Tap(maze, 1, 1);
            Tap(maze, 0, 2);
            Assert.Equal(new[] { TileState.None, TileState.None }, States(maze, (1, 1), (0, 2)));

            Tap(maze, 0, 1);
            Tap(maze, 0, 2);
            Tap(maze, 1, 2);
            // The line runs (0,0), (0,1), (0,2), (1,2); tapping (0,1) again cuts it back there,
            // clearing (0,2) and (1,2).
            Tap(maze, 0, 1);
            Assert.Equal(new[] { TileState.Checked, TileState.None, TileState.None }, States(maze, (0, 1), (0, 2), (1, 2)));

            Tap(maze, 0, 2);
            // After Reset only the start tile is checked, so (1,2) is again out of reach and (1,0)
            // is a neighbour.
            maze.Reset();
            Assert.Equal(new[] { TileState.Checked, TileState.None, TileState.None }, States(maze, (0, 0), (0, 1), (0, 2)));
            Tap(maze, 1, 2);
            Tap(maze, 1, 0);
            Assert.Equal(new[] { TileState.None, TileState.Checked }, States(maze, (1, 2), (1, 0)));
        }

        [Fact]
        public void InExtendedModeTheFirstTouchedTileIsTheStart()
        {
            // The flag is saved before the maze is built; the assertion below expects that maze to
            // start with no tile checked.
            StorageManager.SaveState(new GameState { IsExtendedModeActive = true });
            var maze = StartedMaze(Stages.AllStages[0].Levels[0]);
            Assert.Equal(TileState.None, maze.GetTile(0, 0).State);

            Tap(maze, 1, 1);
            Tap(maze, 2, 1);
            // The first tap (1,1) becomes the start and (2,1) joins as its neighbour, while the
            // level's usual start (0,0) stays unchecked.
            Assert.Equal(new[] { TileState.None, TileState.Checked, TileState.Checked }, States(maze, (0, 0), (1, 1), (2, 1)));
        }

        [Fact]
        public void ACheckboxFlipsWhenATouchPressedOnItIsLifted()
        {
            var uncheckedTexture = new Texture2D(_fixture.Game.GraphicsDevice, 100, 50);
            var checkedTexture = new Texture2D(_fixture.Game.GraphicsDevice, 100, 50);
            // The checkbox sits at the origin with the textures' size of 100 by 50, so (150, 20)
            // falls outside it and (50, 20) inside.
            var checkbox = new Checkbox(uncheckedTexture, checkedTexture, Vector2.Zero, null, null);

            Touch(TouchLocationState.Pressed, new Vector2(150, 20), checkbox);
            Touch(TouchLocationState.Released, new Vector2(150, 20), checkbox);
            checkbox.Update(new GameTime());
            // A press and release outside the box leave it unchanged, even after one more Update.
            Assert.False(checkbox.IsChecked);

            Touch(TouchLocationState.Pressed, new Vector2(50, 20), checkbox);
            Touch(TouchLocationState.Released, new Vector2(50, 20), checkbox);
            checkbox.Update(new GameTime());
            Assert.True(checkbox.IsChecked);
            // After the flip the checkbox shows the checked texture itself, not a copy.
            Assert.Same(checkedTexture, checkbox.Texture);
        }

        [Fact]
        public void RectangleBorderDrawsTheOutlineOnly()
        {
            var device = _fixture.Game.GraphicsDevice;
            using var target = new RenderTarget2D(device, 20, 20);
            using var spriteBatch = new SpriteBatch(device);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            spriteBatch.Begin();
            // The rectangle covers x and y from 2 to 17; with thickness 3 the left edge is 2 to 4,
            // the right 15 to 17, and likewise top and bottom.
            new RectangleBorder().Draw(spriteBatch, new Rectangle(2, 2, 16, 16), 3, Color.Red);
            spriteBatch.End();
            device.SetRenderTarget(null);

            var pixels = new Color[400];
            target.GetData(pixels);
            // Pixels come back row by row, so (x, y) is at y * 20 + x.
            Color At(int x, int y) => pixels[y * 20 + x];
            // x = 1 and 18 lie outside the rectangle and x = 5 lies just inside the 3-pixel
            // border, so those stay black.
            Assert.Equal(new[] { Color.Black, Color.Red, Color.Red, Color.Red, Color.Black, Color.Black },
                new[] { At(1, 10), At(2, 10), At(4, 10), At(17, 10), At(5, 10), At(18, 10) });
            Assert.Equal(new[] { Color.Red, Color.Red, Color.Black }, new[] { At(10, 2), At(10, 17), At(10, 14) });
        }
    }
}
