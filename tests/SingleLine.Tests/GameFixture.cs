/*
 * Sets up one game shared by every test class in the "Game" collection and gives them helpers to
 * drive it. The constructor points XDG_DATA_HOME at a fresh temporary folder before the game is
 * built, then runs one frame while capturing console output, and keeps both that output and the
 * first screen for the start-up checks. Tests read private fields by reflection, tap through the
 * TouchScreen stub with real frames, and compute tile centres and hint-ordered solutions.
 * ClearStorage empties the folder so a test class can begin with no saved state or purchases.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using SingleLine.Components;
using SingleLine.Drawables;
using SingleLine.Screens;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace SingleLine.Tests
{
    /// <summary>
    /// xUnit gives every class marked [Collection("Game")] this one GameFixture instance and does
    /// not run those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// One game for all tests (one per process), started offscreen, with its state files in a
    /// temporary folder instead of the user's.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private readonly string _dataFolder = Directory.CreateTempSubdirectory("singleline-tests-").FullName;

        public SingleLineGame Game { get; }
        public Screen StartScreen { get; }
        public string StartOutput { get; }

        public GameFixture()
        {
            // This must be set before SingleLineGame is constructed; StatePath expects state.slg
            // directly in this folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataFolder);
            Game = new SingleLineGame();
            // Start-up output is captured here because later tests can no longer see it, for
            // example the banner being added.
            StartOutput = CaptureOutput(() => Game.RunOneFrame());
            // Later tests change screens, so this keeps the screen as it was after the first
            // frame.
            StartScreen = Game.CurrentScreen;
        }

        public void Dispose()
        {
            // The game is disposed before its data folder is deleted.
            Game.Dispose();
            Directory.Delete(_dataFolder, true);
        }

        public string StatePath => Path.Combine(_dataFolder, "state.slg");

        /// <summary>
        /// Deletes the saved game and the stored purchases.
        /// </summary>
        public void ClearStorage()
        {
            // Only files directly in the folder are removed; subfolders stay.
            foreach (var file in Directory.GetFiles(_dataFolder))
            {
                File.Delete(file);
            }
        }

        public static string CaptureOutput(Action action)
        {
            var original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a failing action does not leave later output
                // swallowed by this writer.
                Console.SetOut(original);
            }
            return output.ToString();
        }

        public static T Field<T>(object owner, string name)
        {
            // Looks up a private instance field on the runtime type only, so a private field
            // declared on a base class is not found, and a wrong name gives a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Only Button items of the current screen's menu, in list order; the screen tests treat
        /// the first one as the way back.
        /// </summary>
        public List<Button> Buttons => Field<List<ComponentBase>>(Game.CurrentScreen, "_menuItems").OfType<Button>().ToList();

        public Maze CurrentMaze => Field<Maze>(Game.CurrentScreen, "_maze");

        /// <summary>
        /// A finger pressed on the position and lifted, through the game's frames.
        /// </summary>
        public void Tap(Vector2 position)
        {
            // Press and release each get their own frame, and a third frame gives the game one
            // more update after the release.
            TouchScreen.AddTouch(TouchLocationState.Pressed, position);
            Game.RunOneFrame();
            TouchScreen.AddTouch(TouchLocationState.Released, position);
            Game.RunOneFrame();
            Game.RunOneFrame();
        }

        public void Tap(string buttonText)
        {
            // Single throws unless exactly one button has this text.
            Tap(Buttons.Single(x => x.Text == buttonText).Rectangle.Center.ToVector2());
        }

        public static Vector2 TileCenter(Maze maze, (int Row, int Col) tile)
        {
            // Example: tile (1, 2) with tiles 100 by 80 and offset (10, 20) gives (10 + 2.5 * 100,
            // 20 + 1.5 * 80) = (260, 140).
            return maze.MazeOffset + new Vector2((tile.Col + 0.5f) * maze.TileWidth, (tile.Row + 0.5f) * maze.TileHeight);
        }

        /// <summary>
        /// The tiles of a level's solution in order, as (row, column).
        /// </summary>
        public static List<(int Row, int Col)> Solution(int[,] hintData)
        {
            var tiles = new List<(int Row, int Col)>();
            for (var row = 0; row < hintData.GetLength(0); row++)
                for (var col = 0; col < hintData.GetLength(1); col++)
                    if (hintData[row, col] > 0)
                        tiles.Add((row, col));
            // Tiles with a hint above 0 are sorted by that value; for hints [[1, 2], [0, 3]] this
            // gives (0,0), (0,1), (1,1), and the 0 tile is left out.
            return tiles.OrderBy(x => hintData[x.Row, x.Col]).ToList();
        }
    }
}
