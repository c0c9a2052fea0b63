/*
 * Shows the settings: an optional extended-mode checkbox, then REMOVE ADS, UNLOCK ALL and RESTORE
 * PURCHASES buttons stacked under the back button. The checkbox writes its value straight into the
 * stored state. The three buttons hand their work to PurchaseManager, and only a successful REMOVE
 * ADS acts on the result, by hiding the banner. Back returns to the title screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Components;
using SingleLine.Data;
using System.Collections.Generic;

namespace SingleLine.Screens
{
    public class SettingsScreen : Screen
    {
        private readonly SpriteBatch _spriteBatch;
        /// <summary>
        /// Stays null when extended mode isn't available; its Click handler is attached only when
        /// it is created, so the handler never meets the null.
        /// </summary>
        private readonly Checkbox _extendedModeCheckbox;
        private List<ComponentBase> _menuItems = new List<ComponentBase>();
        public SettingsScreen(
            Game game,
            Dictionary<string, object> parameters = null)
            : base(game)
        {
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            var font = game.Content.Load<SpriteFont>("TitleFont");

            var backTexture = game.Content.Load<Texture2D>("Controls/arrowleft");
            var backButton = new Button(backTexture, new Vector2(20, 50));
            backButton.Click += BackButton_Click;
            _menuItems.Add(backButton);

            var buttonTexture = game.Content.Load<Texture2D>("Controls/Button");
            var buttonX = Game.GraphicsDevice.Viewport.Width / 2 - buttonTexture.Width / 2;
            // Each item sits one texture height plus 50 below the one before, starting 50 under
            // the back button.
            var itemY = backButton.Rectangle.Bottom + 50;

            // Extended mode is offered only once the game has been played through.
            var state = StorageManager.GetState();
            if (state.IsExtendedModeAvailable)
            {
                var uncheckedTexture = game.Content.Load<Texture2D>("Controls/CheckboxUnchecked");
                var checkedTexture = game.Content.Load<Texture2D>("Controls/CheckboxChecked");
                _extendedModeCheckbox = new Checkbox(uncheckedTexture, checkedTexture, new Vector2(buttonX, itemY), "EXTENDED MODE", font);
                // Starts from the saved value, so the box shows the mode as last stored.
                _extendedModeCheckbox.IsChecked = state.IsExtendedModeActive;
                _extendedModeCheckbox.Click += ExtendedModeCheckbox_Click;
                _menuItems.Add(_extendedModeCheckbox);
                // Advanced only when the checkbox is added, so without it REMOVE ADS takes the
                // checkbox's place and the buttons below move up one slot; with itemY 150 and an
                // 80-pixel texture, REMOVE ADS moves from 280 to 150.
                itemY += buttonTexture.Height + 50;
            }

            var removeAdsButton = new Button(buttonTexture, new Vector2(buttonX, itemY), "REMOVE ADS", font);
            removeAdsButton.Click += RemoveAdsButton_Click;
            _menuItems.Add(removeAdsButton);

            var unlockAllButton = new Button(buttonTexture, new Vector2(buttonX, itemY + buttonTexture.Height + 50), "UNLOCK ALL", font);
            unlockAllButton.Click += UnlockAllButton_Click;
            _menuItems.Add(unlockAllButton);

            var restoreButton = new Button(buttonTexture, new Vector2(buttonX, itemY + 2 * (buttonTexture.Height + 50)), "RESTORE PURCHASES", font);
            restoreButton.Click += RestoreButton_Click;
            _menuItems.Add(restoreButton);
        }
        private void ExtendedModeCheckbox_Click(object sender, System.EventArgs e)
        {
            // Reads the state again rather than reusing the constructor's copy, so anything saved
            // since then isn't overwritten with older values.
            var state = StorageManager.GetState();
            state.IsExtendedModeActive = _extendedModeCheckbox.IsChecked;
            StorageManager.SaveState(state);
        }
        private async void RemoveAdsButton_Click(object sender, System.EventArgs e)
        {
            // A false result, such as an unpaid purchase, leaves the banner up.
            if (await PurchaseManager.PurchaseItem(InAppProducts.NoAds, string.Empty))
            {
                AdController.HideBannerAd();
            }
        }
        private async void UnlockAllButton_Click(object sender, System.EventArgs e)
        {
            // The result isn't kept because LevelsScreen.Init asks PurchaseManager about UnlockAll
            // each time it runs, so the unlock shows on the next visit to a level list.
            await PurchaseManager.PurchaseItem(InAppProducts.UnlockAll, string.Empty);
        }
        private async void RestoreButton_Click(object sender, System.EventArgs e)
        {
            // Nothing here reads the result; the screens that depend on purchases ask
            // PurchaseManager when they are built or when a level ends.
            await PurchaseManager.RestorePurchased();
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
            Game.GraphicsDevice.Clear(Color.White);

            _spriteBatch.Begin(
                SpriteSortMode.Deferred,
                BlendState.AlphaBlend);
            FontManager.DrawString(_spriteBatch, FontSize.Large, "Settings", new Vector2(0, 30), Color.DarkBlue, Alignment.Centered);

            foreach (var item in _menuItems)
            {
                item.Draw(gameTime, _spriteBatch);
            }

            _spriteBatch.End();
        }
    }
}
