/*
 * Runs one level. The constructor reads the stage and level indexes from the parameters, then
 * builds the back, RESET and HINT buttons and a Maze from that level's data and hint data. Init
 * subscribes to the rewarded-ad event and starts the maze, and Destroy, which SetState calls
 * before the next screen is built, undoes both. Each frame Update feeds the buttons and the maze.
 * Once the maze reports complete with no finger on the panel, it runs FinishLevel a single time,
 * which saves progress, may show an interstitial and returns to the same stage's level list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SingleLine.Components;
using SingleLine.Data;
using SingleLine.Drawables;
using SingleLine.Levels;
using System;
using System.Collections.Generic;

namespace SingleLine.Screens
{
    public class GameScreen : Screen
    {
        private readonly int _stage;
        private readonly int _level;
        private readonly Maze _maze;
        private readonly SpriteBatch _spriteBatch;
        /// <summary>
        /// True from the frame the level is finished onward; it keeps FinishLevel from running
        /// twice.
        /// </summary>
        private bool _isFinished;
        private List<ComponentBase> _menuItems = new List<ComponentBase>();
        public GameScreen(
            Game game,
            Dictionary<string, object> parameters = null)
            : base(game)
        {
            // The parameters must carry "stage" and "level" as boxed ints, as
            // LevelsScreen.LevelButton_Click builds them; a missing key throws
            // KeyNotFoundException and a value of another type throws InvalidCastException.
            _stage = (int)parameters["stage"];
            _level = (int)parameters["level"];
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            var font = game.Content.Load<SpriteFont>("TitleFont");

            var backTexture = game.Content.Load<Texture2D>("Controls/arrowleft");
            var backButton = new Button(backTexture, new Vector2(20, 50));
            backButton.Click += BackButton_Click;
            _menuItems.Add(backButton);

            // RESET and HINT sit below the grid, which Maze centres on the screen.
            var buttonTexture = game.Content.Load<Texture2D>("Controls/Button");
            var buttonX = Game.GraphicsDevice.Viewport.Width / 2 - buttonTexture.Width / 2;
            var resetButton = new Button(buttonTexture, new Vector2(buttonX, 760), "RESET", font);
            resetButton.Click += ResetButton_Click;
            _menuItems.Add(resetButton);
            var hintButton = new Button(buttonTexture, new Vector2(buttonX, 850), "HINT", font);
            hintButton.Click += HintButton_Click;
            _menuItems.Add(hintButton);

            // A level index past the stage's Levels list throws ArgumentOutOfRangeException here.
            var level = Stages.AllStages[_stage].Levels[_level];
            _maze = new Maze(game, level.Data, level.HintData);
        }

        public override void Init()
        {
            // The event is static on AdController, so the handler is added here and removed in
            // Destroy; left attached, a later reward would reach this screen's disposed maze.
            AdController.RewardedAdEarned += AdController_RewardedAdEarned;
            _maze.Start();
        }

        internal override void Destroy()
        {
            AdController.RewardedAdEarned -= AdController_RewardedAdEarned;
            _maze.Dispose();
        }
        private void AdController_RewardedAdEarned(object sender, EventArgs e)
        {
            _maze.ShowHint();
        }
        private void ResetButton_Click(object sender, EventArgs e)
        {
            _maze.Reset();
        }
        private void HintButton_Click(object sender, EventArgs e)
        {
            // This only asks for the rewarded ad; the hint itself appears when
            // AdController_RewardedAdEarned runs.
            AdController.ShowRewardAd();
        }
        private void BackButton_Click(object sender, EventArgs e)
        {
            HandleBackButton();
        }

        /// <summary>
        /// Passes the stage back so that LevelsScreen, which reads "stage" from its parameters,
        /// lists this same stage.
        /// </summary>
        internal override void HandleBackButton()
        {
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.LevelsScreen, new Dictionary<string, object>() { { "stage", _stage } });
        }

        /// <summary>
        /// Records the level, and the stage once all its levels are done, shows the interstitial
        /// unless ads are bought off, then returns to the level list.
        /// </summary>
        private async void FinishLevel()
        {
            _maze.Stop();
            var state = StorageManager.GetState();
            state.SetLevelCompleted(_stage, _level);
            // The stage is marked complete when the count of succeeded levels reaches the stage's
            // level count, as with 3 of 3; both marks are saved together after this.
            if (state.GetStageLevelsSucceeded(_stage) == Stages.AllStages[_stage].Levels.Count)
                state.SetStageCompleted(_stage);
            StorageManager.SaveState(state);

            if (!await PurchaseManager.HasBeenPurchased(InAppProducts.NoAds))
                AdController.ShowRegularAd();
            HandleBackButton();
        }
        public override void Update(GameTime gameTime)
        {
            foreach (var item in _menuItems)
            {
                item.Update(gameTime);
            }
            _maze.Update(gameTime);
            // The level ends once the finger is lifted, so the touch that drew the last tile
            // can't arm a button of the level list.
            if (!_isFinished && _maze.IsComplete && TouchPanel.GetState().Count == 0)
            {
                // Set before the call, because FinishLevel returns to this loop at its first await
                // while IsComplete stays true in later frames, so without the flag each frame
                // would start another finish.
                _isFinished = true;
                FinishLevel();
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.White);

            _spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.AlphaBlend);
            FontManager.DrawString(_spriteBatch, FontSize.Large, $"Stage {_stage + 1} - Level {_level + 1}", new Vector2(0, 30), Color.DarkBlue, Alignment.Centered);

            _maze.Draw(gameTime, _spriteBatch);
            foreach (var item in _menuItems)
            {
                item.Draw(gameTime, _spriteBatch);
            }

            _spriteBatch.End();
        }
    }
}
