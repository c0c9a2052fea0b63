/*
 * Lists the levels of one stage as buttons, marking each as done, open or locked from the saved
 * state and the store's purchases. The constructor loads assets and shows only the back button.
 * Init, which SetState calls without awaiting, waits for the purchase check and then swaps in the
 * full list. An open level's button starts GameScreen with the stage and the button's Tag as the
 * level; a locked one offers the stage unlock and rebuilds this screen once that is bought. Back
 * leads to the stage list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Components;
using SingleLine.Data;
using SingleLine.Levels;
using System.Collections.Generic;

namespace SingleLine.Screens
{
    public class LevelsScreen : Screen
    {
        private readonly int _stage;
        private readonly SpriteBatch _spriteBatch;
        private readonly SpriteFont _font;
        private readonly Texture2D _buttonTexture;
        private readonly Button _backButton;
        /// <summary>
        /// Holds only the back button until Init has finished, so back still works while the store
        /// answers.
        /// </summary>
        private List<ComponentBase> _menuItems = new List<ComponentBase>();
        public LevelsScreen(
            Game game,
            Dictionary<string, object> parameters = null)
            : base(game)
        {
            _stage = (int)parameters["stage"];
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            _font = game.Content.Load<SpriteFont>("TitleFont");

            var backTexture = game.Content.Load<Texture2D>("Controls/arrowleft");
            _backButton = new Button(backTexture, new Vector2(20, 50));
            _backButton.Click += BackButton_Click;

            _buttonTexture = game.Content.Load<Texture2D>("Controls/Button");
            _menuItems.Add(_backButton);
        }

        /// <summary>
        /// Level i is open when the level before it is completed, or when the stage is bought.
        /// The list is built aside and swapped in whole, so Update never sees it half built.
        /// </summary>
        public override async void Init()
        {
            // Either the unlock-all product or this stage's own unlock opens every level.
            var isStageBought = await PurchaseManager.HasBeenPurchasedAny(InAppProducts.UnlockAll, InAppProducts.GetUnlockKey(_stage));
            var state = StorageManager.GetState();
            var lastLevelSucceeded = state.GetLastStageLevelSucceeded(_stage);
            var buttonX = Game.GraphicsDevice.Viewport.Width / 2 - _buttonTexture.Width / 2;

            var menuItems = new List<ComponentBase> { _backButton };
            var levels = Stages.AllStages[_stage].Levels;
            for (var i = 0; i < levels.Count; i++)
            {
                // Without a purchase, the furthest open level is the one after the last level
                // succeeded: with lastLevelSucceeded 1, levels 0 to 2 are open and level 3 onward
                // are locked.
                var isOpen = isStageBought || i <= lastLevelSucceeded + 1;
                // DONE takes precedence over open, and an open level not yet done gets no suffix,
                // so it reads just "LEVEL 2".
                var status = state.IsLevelCompleted(_stage, i) ? "   DONE" : isOpen ? string.Empty : "   LOCKED";
                // Buttons are stacked 50 pixels below the back button, one texture height plus 50
                // apart: with the back button's bottom at 100 and an 80-pixel texture, level 0
                // sits at 150 and level 1 at 280.
                var levelY = _backButton.Rectangle.Bottom + 50 + i * (_buttonTexture.Height + 50);
                var item = new Button(_buttonTexture, new Vector2(buttonX, levelY), $"LEVEL {i + 1}{status}", _font);
                // Tag carries the zero-based index for LevelButton_Click to read back.
                item.Tag = i;
                if (isOpen)
                    item.Click += LevelButton_Click;
                else
                    item.Click += LockedLevelButton_Click;
                menuItems.Add(item);
            }

            _menuItems = menuItems;
        }
        private void LevelButton_Click(object sender, System.EventArgs e)
        {
            // The keys and boxed int values match what GameScreen's constructor casts.
            var parameters = new Dictionary<string, object>()
            {
                { "stage", _stage },
                { "level", (int)((Button)sender).Tag },
            };
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.GameScreen, parameters);
        }

        /// <summary>
        /// A locked level offers the stage's unlock; once bought, the list is shown again.
        /// </summary>
        private async void LockedLevelButton_Click(object sender, System.EventArgs e)
        {
            // A false result leaves this screen as it is; a true one rebuilds it through SetState,
            // and the new Init then finds the unlock and opens every level.
            if (await PurchaseManager.PurchaseItem(InAppProducts.GetUnlockKey(_stage), string.Empty))
            {
                ((SingleLineGame)Game).SetState(SingleLineGameScreen.LevelsScreen, new Dictionary<string, object>() { { "stage", _stage } });
            }
        }
        private void BackButton_Click(object sender, System.EventArgs e)
        {
            HandleBackButton();
        }

        internal override void HandleBackButton()
        {
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.StagesScreen, null);
        }
        public override void Update(GameTime gameTime)
        {
            // The field is read afresh on each call, so the list that Init swaps in is picked up
            // on the next Update.
            foreach (var item in _menuItems)
            {
                item.Update(gameTime);
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.White);

            _spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.AlphaBlend);
            FontManager.DrawString(_spriteBatch, FontSize.Large, $"Stage {_stage + 1}", new Vector2(0, 30), Color.DarkBlue, Alignment.Centered);

            foreach (var item in _menuItems)
            {
                item.Draw(gameTime, _spriteBatch);
            }

            _spriteBatch.End();
        }
    }
}
