/*
 * Hosts the game loop and switches between screens. The constructor records the instance through
 * which FontManager loads its font and asks for a 540 by 960 back buffer. Initialize starts the ad
 * setup and opens the title screen. CurrentScreen changes only in SetState, which destroys the old
 * screen, builds the new one from the parameters and calls its Init. Each Update passes a fresh
 * back press to the current screen and then updates whichever screen is current, and Draw draws
 * that screen before the game's components.
 */
using Android.Gms.Ads;
using Android.Widget;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SingleLine.Screens;
using System.Collections.Generic;

namespace SingleLine
{
    public class SingleLineGame : Game
    {
        /// <summary>
        /// FontManager aligns text across ScreenWidth while the screens centre buttons on the
        /// viewport's width, so the two agree only when the back buffer gets this preferred size.
        /// </summary>
        public const int ScreenWidth = 540;
        public const int ScreenHeight = 960;
        private readonly GraphicsDeviceManager _graphics;
        private bool _wasBackPressed;

        public static SingleLineGame Instance { get; private set; }

        internal Screen CurrentScreen { get; private set; }

        public SingleLineGame()
        {
            // FontManager.DrawString reaches the content manager through this.
            Instance = this;
            _graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = ScreenWidth,
                PreferredBackBufferHeight = ScreenHeight
            };
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            // InitAds is async void and returns at its first await, so the title screen is set
            // without waiting for the purchase check, and the banner is set up whenever that check
            // finishes.
            base.Initialize();
            InitAds();
            SetState(SingleLineGameScreen.TitleScreen, null);
        }

        private async void InitAds()
        {
            AdController.InitApp();
            AdController.interstitialHandle = new InterstitialAd(Game.Activity)
            {
                AdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID",
                AdListener = new ListeningRegular()
            };
            AdController.interstitialHandle.LoadAd(new AdRequest.Builder().Build());
            AdController.InitRewardAd();

            if (!await PurchaseManager.HasBeenPurchased(InAppProducts.NoAds))
            {
                AdController.SetupBannerAd(new FrameLayout(Game.Activity));
                AdController.InitBannerAd();
            }
        }

        /// <summary>
        /// Destroys the current screen, then builds the new one with the parameters and starts it.
        /// </summary>
        public void SetState(SingleLineGameScreen screen, Dictionary<string, object> parameters)
        {
            // The old screen is destroyed before the new one is built, so its event handlers are
            // removed before the next screen adds its own.
            CurrentScreen?.Destroy();
            // Each constructor takes what it needs from parameters: LevelsScreen reads "stage",
            // and GameScreen reads "stage" and "level".
            switch (screen)
            {
                case SingleLineGameScreen.TitleScreen:
                    CurrentScreen = new TitleScreen(this, parameters);
                    break;
                case SingleLineGameScreen.StagesScreen:
                    CurrentScreen = new StagesScreen(this, parameters);
                    break;
                case SingleLineGameScreen.LevelsScreen:
                    CurrentScreen = new LevelsScreen(this, parameters);
                    break;
                case SingleLineGameScreen.GameScreen:
                    CurrentScreen = new GameScreen(this, parameters);
                    break;
                case SingleLineGameScreen.SettingsScreen:
                    CurrentScreen = new SettingsScreen(this, parameters);
                    break;
            }

            CurrentScreen.Init();
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The device's back action reaches the screen once per press.
            var isBackPressed = Keyboard.GetState().IsKeyDown(Keys.Escape) || GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed;
            // Only the frame where a press begins counts, so holding Escape for ten frames calls
            // HandleBackButton once.
            if (isBackPressed && !_wasBackPressed)
            {
                CurrentScreen.HandleBackButton();
            }

            _wasBackPressed = isBackPressed;
            // CurrentScreen is read after HandleBackButton, so when the back action switched
            // screens, the new screen gets this frame's Update.
            CurrentScreen.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The screen draws before base.Draw, so anything base.Draw draws from Components lands
            // on top of it.
            CurrentScreen.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
