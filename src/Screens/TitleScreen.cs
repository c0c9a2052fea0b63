/*
 * Shows the game's name with PLAY and SETTINGS buttons at fixed heights, centred across the
 * viewport. PLAY opens the stage list and SETTINGS the settings screen, both without parameters,
 * and the device back action quits. Each frame the buttons are updated and then drawn over a white
 * clear.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Components;
using System.Collections.Generic;

namespace SingleLine.Screens
{
    public class TitleScreen : Screen
    {
        private readonly SpriteBatch _spriteBatch;
        /// <summary>
        /// Filled once in the constructor and not changed afterwards.
        /// </summary>
        private List<ComponentBase> _menuItems = new List<ComponentBase>();
        public TitleScreen(
            Game game,
            Dictionary<string, object> parameters = null)
            : base(game)
        {
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            var font = game.Content.Load<SpriteFont>("TitleFont");
            var buttonTexture = game.Content.Load<Texture2D>("Controls/Button");
            var buttonX = Game.GraphicsDevice.Viewport.Width / 2 - buttonTexture.Width / 2;

            // The heights are fixed: PLAY at 400 and SETTINGS at 530, under the title drawn at
            // 200.
            var playButton = new Button(buttonTexture, new Vector2(buttonX, 400), "PLAY", font);
            playButton.Click += PlayButton_Click;
            _menuItems.Add(playButton);

            var settingsButton = new Button(buttonTexture, new Vector2(buttonX, 530), "SETTINGS", font);
            settingsButton.Click += SettingsButton_Click;
            _menuItems.Add(settingsButton);
        }
        private void PlayButton_Click(object sender, System.EventArgs e)
        {
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.StagesScreen, null);
        }
        private void SettingsButton_Click(object sender, System.EventArgs e)
        {
            ((SingleLineGame)Game).SetState(SingleLineGameScreen.SettingsScreen, null);
        }

        /// <summary>
        /// The device back action on the title screen quits the game.
        /// </summary>
        internal override void HandleBackButton()
        {
            Game.Exit();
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
            // Clears the whole back buffer to white before the batch, so nothing of the previous
            // screen shows.
            Game.GraphicsDevice.Clear(Color.White);

            _spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.AlphaBlend);
            // Centred alignment only adds X to the centring offset, so X is 0 here and the Y of
            // 200 alone places the title.
            FontManager.DrawString(_spriteBatch, FontSize.Large, "SingleLine", new Vector2(0, 200), Color.DarkBlue, Alignment.Centered);

            foreach (var item in _menuItems)
            {
                item.Draw(gameTime, _spriteBatch);
            }

            _spriteBatch.End();
        }
    }
}
