/*
 * Builds a stage-selection menu. The constructor loads the font and textures, reads saved state,
 * and makes a back arrow plus one button per entry in Stages.AllStages, each labelled with a
 * progress count. All buttons sit in one list that Update and Draw walk in order. A stage button's
 * click reads its index from Tag and asks SingleLineGame to switch to the levels screen with a
 * "stage" parameter. The back arrow and HandleBackButton both switch to the title screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Components;
using SingleLine.Data;
using SingleLine.Levels;
using System.Collections.Generic;

namespace SingleLine.Screens
{
    public class StagesScreen : Screen
    {
        private Button _backButton;
        private const string _title = "Stages";
        private readonly SpriteBatch _spriteBatch;
        private readonly SpriteFont _font;
        private List<ComponentBase> _menuItems = new List<ComponentBase>();
        public StagesScreen(
            Game game,
            Dictionary<string, object> parameters = null)
            : base(game)
        {
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            _font = game.Content.Load<SpriteFont>("TitleFont");

            var backTexture = game.Content.Load<Texture2D>("Controls/arrowleft");
            _backButton = new Button(backTexture, new Vector2(20, 50));
            _backButton.Click += BackButton_Click;

            var buttonTexture = game.Content.Load<Texture2D>("Controls/Button");
            // Centers the buttons horizontally; for example, an 800-wide viewport and a 200-wide
            // texture give x = 300.
            var buttonX = Game.GraphicsDevice.Viewport.Width / 2 - buttonTexture.Width / 2;

            var state = StorageManager.GetState();

            _menuItems = new List<ComponentBase>();
            _menuItems.Add(_backButton);

            for (var i = 0; i < Stages.AllStages.Count; i++)
            {
                var stageLevelsSucceeded = state.GetStageLevelsSucceeded(i);
                // Stage buttons stack below the back arrow with 50-pixel gaps. With arrow height H
                // and button height B, stage 0 sits at y = 100 + H and stage 1 at y = 150 + H + B.
                var stageY = 50 + backTexture.Height + 50 + i * (buttonTexture.Height + 50);
                var item = new Button(buttonTexture, new Vector2(buttonX, stageY), $"STAGE {i + 1}        {stageLevelsSucceeded} / {Stages.AllStages[i].Levels.Count}", _font);
                // Tag holds the stage index as a boxed int, and StageButton_Click unboxes it, so
                // the value must stay an int.
                item.Tag = i;
                item.Click += StageButton_Click;
                _menuItems.Add(item);
            }

        }
        private void StageButton_Click(object sender, System.EventArgs e)
        {
            var stage = (int)((Button)sender).Tag;
            var parameters = new Dictionary<string, object>()
            {
                { "stage", stage },
            };
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.LevelsScreen, parameters);
        }
        private void BackButton_Click(object sender, System.EventArgs e)
        {
            HandleBackButton();
        }

        internal override void HandleBackButton()
        {
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.TitleScreen, null);
        }
        public override void Update(GameTime gameTime)
        {
            foreach (var item in _menuItems)
            {
                item.Update(gameTime);
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            // Each frame starts from a white clear. The title is drawn first, then every menu item
            // in list order, all inside one Begin/End pair.
            Game.GraphicsDevice.Clear(Color.White);

            _spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.AlphaBlend);
            FontManager.DrawString(_spriteBatch, FontSize.Large, _title, new Vector2(0, 30), Color.DarkBlue, Alignment.Centered);


            foreach (var item in _menuItems)
            {
                item.Draw(gameTime, _spriteBatch);
            }

            _spriteBatch.End();
        }
    }
}
