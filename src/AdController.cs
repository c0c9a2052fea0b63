/*
 * Wires the game to the mobile ads SDK, with static state shared between a controller and its
 * listener callbacks. Banner ads are created inside a root layout and shown as soon as they load,
 * rewarded ads are loaded, shown on demand and reloaded after each close, and interstitials are
 * shown when a load flag is set. Load failures are logged to analytics and retried 30 seconds
 * later by a one-shot timer that marshals the reload back to the main thread. SetupBannerAd must
 * run before InitBannerAd or the banner retry, and InitRewardAd before the rewarded retry.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.DoubleClick;
using Android.Gms.Ads.Rewarded;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Xna.Framework;
using System;
using System.Timers;
using Xamarin.Essentials;

namespace SingleLine
{
    public static class AdController
    {
        /// <summary>
        /// Reloaded by ListeningRegular.OnAdClosed after each close, so a new interstitial is
        /// requested as soon as one is dismissed.
        /// </summary>
        public static InterstitialAd interstitialHandle = null;
        static RewardedAd rewardHandle = null;

        static string appID = "YOUR_ADMOB_APP_ID";

        public static string rewardedAdId = "YOUR_REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Each flag is set by a listener when an ad finishes loading; the show methods clear the
        /// interstitial and rewarded flags before showing, so one loaded ad is shown at most once.
        /// </summary>
        public static bool adBannerLoaded = false;
        public static bool adRegularLoaded = false;
        public static bool adRewardLoaded = false;

        /// <summary>
        /// Cleared before each interstitial or rewarded show and set only in OnUserEarnedReward, so
        /// after a rewarded ad it tells whether the reward was earned.
        /// </summary>
        public static bool adRewarded = false;
        public static bool rewardAdVisible = false;

        public static bool youMadeMoney = false;

        static PublisherAdView _bannerAdView;
        static FrameLayout _rootLayout;
        /// <summary>
        /// Guards against adding the banner view to the layout twice.
        /// </summary>
        static bool adBannerShown;

        public static event EventHandler RewardedAdEarned;

        /// <summary>
        /// One-shot retry timers: started only after a failed load, stopped in their own Elapsed
        /// handler.
        /// </summary>
        static Timer _rewardedAdTimer;
        static Timer _bannerAdTimer;

        public static void InitApp()
        {
            MobileAds.Initialize(Game.Activity, appID);
        }

        public static void ShowRegularAd()
        {
            if (adRegularLoaded)
            {
                // Cleared before Show so a repeated call cannot show the same interstitial again
                // before ListeningRegular reports a fresh load.
                adRegularLoaded = false;
                adRewarded = false;

                interstitialHandle.Show();
            }
        }

        public static void SetupBannerAd(FrameLayout frameLayout)
        {
            _rootLayout = frameLayout;

            // 30000 ms gives a 30 second wait before a failed banner is requested again; the timer
            // is not started here.
            _bannerAdTimer = new Timer(30000);
            _bannerAdTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
            {
                // System.Timers.Timer repeats by default, so it is stopped to fire once per
                // failure; Elapsed runs on a pool thread, hence the hop to the main thread before
                // building views.
                _bannerAdTimer.Stop();

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    InitBannerAd();
                });
            };
        }

        public static void InitBannerAd()
        {
            if (_rootLayout == null)
            {
                // _rootLayout is set only by SetupBannerAd, which must run first.
                throw new Exception("Ad not setup");
            }

            // Request a banner ad
            PublisherAdRequest adRequest = new PublisherAdRequest.Builder().Build();

            // Each call builds a new view and replaces the previous reference, so later hide calls
            // act on the newest view.
            _bannerAdView = new PublisherAdView(Game.Activity);
            _bannerAdView.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent, GravityFlags.Bottom | GravityFlags.CenterHorizontal);

            _bannerAdView.SetAdSizes(new AdSize[] { AdSize.Banner });

            _bannerAdView.AdListener = new ListeningBanner();
            _bannerAdView.AdUnitId = "YOUR_BANNER_AD_UNIT_ID";
            _bannerAdView.LoadAd(adRequest);
        }

        public static void ShowBannerAd()
        {
            // Does nothing until a banner has loaded, or if it is already in the layout.
            if (!adBannerLoaded || adBannerShown)
            {
                return;
            }

            // Removes the current view before re-adding it, since the same view is added only
            // once.
            HideBannerAd();
            _rootLayout.AddView(_bannerAdView);
            adBannerShown = true;
        }

        public static void HideBannerAd()
        {
            adBannerShown = false;

            if (_bannerAdView != null)
            {
                _rootLayout.RemoveView(_bannerAdView);
            }
        }

        internal static void StartWaitForNewBannerAd()
        {
            // Requires SetupBannerAd to have created the timer.
            _bannerAdTimer.Start();
        }

        public static void InitRewardAd()
        {
            // The timer is created once and reused by every later reload.
            if (_rewardedAdTimer == null)
            {
                _rewardedAdTimer = new Timer(30000);
                _rewardedAdTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                {
                    _rewardedAdTimer.Stop();

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        InitRewardAd();
                    });
                };
            }

            rewardHandle = new RewardedAd(Game.Activity, rewardedAdId);

            AdRequest adRequest = new AdRequest.Builder().Build();

            try
            {
                rewardHandle.LoadAd(adRequest, new RewardLoadedCallback());
            }
            catch (Exception e)
            {
                // A load exception is only reported; no retry is scheduled from here.
                Crashes.TrackError(e);
            }
        }

        internal static void StartWaitForNewRewardedAd()
        {
            _rewardedAdTimer.Start();
        }

        public static void ShowRewardAd()
        {
            if (adRewardLoaded)
            {
                rewardAdVisible = true;
                // The flag is cleared before Show; RewardShowCallback reloads a new ad when this
                // one closes.
                adRewardLoaded = false;
                adRewarded = false;

                rewardHandle.Show(Game.Activity as Activity, new RewardShowCallback());
            }
        }

        public static void OnRewardedAdEarned()
        {
            // The sender is null because the controller is static.
            RewardedAdEarned?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Shows the banner as soon as it loads; a failed load is logged and retried after the banner
    /// timer elapses.
    /// </summary>
    class ListeningBanner : AdListener
    {
        public override void OnAdLoaded()
        {
            AdController.adBannerLoaded = true;

            AdController.ShowBannerAd();

            base.OnAdLoaded();
        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();
        }

        public override void OnAdOpened()
        {
            base.OnAdOpened();
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            base.OnAdFailedToLoad(errorCode);

            Analytics.TrackEvent("Banner ad failed to load with status " + errorCode.ToString());

            AdController.StartWaitForNewBannerAd();
        }
    }

    class ListeningRegular : AdListener
    {
        public override void OnAdLoaded()
        {
            AdController.adRegularLoaded = true;

            base.OnAdLoaded();
        }

        public override void OnAdClosed()
        {
            // Requests the next interstitial right away; ListeningRegular.OnAdLoaded sets
            // adRegularLoaded again when it arrives.
            AdController.interstitialHandle.LoadAd(new AdRequest.Builder().Build());

            base.OnAdClosed();
        }

        public override void OnAdOpened()
        {
            base.OnAdOpened();
        }
    }

    class RewardLoadedCallback : RewardedAdLoadCallback
    {
        public override void OnRewardedAdLoaded()
        {
            base.OnRewardedAdLoaded();

            AdController.adRewardLoaded = true;
        }

        public override void OnRewardedAdFailedToLoad(int errorCode)
        {
            base.OnRewardedAdFailedToLoad(errorCode);

            Analytics.TrackEvent("Rewarded ad failed to load with status " + errorCode.ToString());

            // Requires InitRewardAd to have created the timer, which it does before its first
            // load.
            AdController.StartWaitForNewRewardedAd();
        }
    }

    class RewardShowCallback : RewardedAdCallback
    {
        public override void OnRewardedAdOpened()
        {
            base.OnRewardedAdOpened();
        }

        public override void OnUserEarnedReward(IRewardItem reward)
        {
            base.OnUserEarnedReward(reward);

            AdController.adRewarded = true;
            AdController.OnRewardedAdEarned();
        }

        public override void OnRewardedAdClosed()
        {
            base.OnRewardedAdClosed();

            // Starts the load for the next rewarded ad after the current one closes, whether or
            // not a reward was earned.
            AdController.InitRewardAd();
        }
    }
}
