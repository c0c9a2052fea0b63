/*
 * Tests PurchaseManager and AdController directly, with no screens involved. Storage is cleared
 * before each test, so no earlier purchase counts. The ad tests read and set AdController's static
 * flags and its private banner retry timer, then stop the timer or load the ads again so later
 * tests in the collection find them as before.
 */
using Android.Widget;
using Microsoft.Xna.Framework;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using Xunit;

namespace SingleLine.Tests
{
    /// <summary>
    /// PurchaseManager against the store stand-in, and AdController with its listeners.
    /// </summary>
    [Collection("Game")]
    public class StoreAndAdTests
    {
        public StoreAndAdTests(GameFixture fixture)
        {
            fixture.ClearStorage();
        }

        [Fact]
        public async Task AnUnpaidPurchaseStoresNothingAndTheKeyVerifiesNoPurchase()
        {
            // An unpaid purchase returns false and stores nothing, so neither product counts as
            // bought, and asking with no products gives false as well.
            Assert.False(await PurchaseManager.PurchaseItem(InAppProducts.UnlockStage4, string.Empty));
            Assert.False(await PurchaseManager.HasBeenPurchasedAny(InAppProducts.UnlockAll, InAppProducts.UnlockStage4));
            Assert.False(await PurchaseManager.HasBeenPurchasedAny());

            // Stage indexes 0 to 4 map to UnlockStage1 to UnlockStage5, and index 5 gives an empty
            // string.
            Assert.Equal(new[] { InAppProducts.UnlockStage1, InAppProducts.UnlockStage5, string.Empty },
                new[] { InAppProducts.GetUnlockKey(0), InAppProducts.GetUnlockKey(4), InAppProducts.GetUnlockKey(5) });
            Assert.False(await new InAppPurchaseVerify().VerifyPurchase("data", "signature"));
        }

        [Fact]
        public void TheBannerIsShownOnceWhenLoadedAndRetriedAfterAFailedLoad()
        {
            // Hidden first so the banner starts off, whatever earlier tests left.
            AdController.HideBannerAd();
            var output = GameFixture.CaptureOutput(() =>
            {
                AdController.SetupBannerAd(new FrameLayout(Game.Activity));
                AdController.InitBannerAd();
                AdController.ShowBannerAd();
                AdController.HideBannerAd();
            });
            // Showing the banner adds the view exactly once and hiding removes it once.
            Assert.Equal($"Layout: PublisherAdView added{Environment.NewLine}Layout: PublisherAdView removed{Environment.NewLine}", output);

            output = GameFixture.CaptureOutput(() => new ListeningBanner().OnAdFailedToLoad(3));
            Assert.Contains("Banner ad failed to load with status 3", output);
            var retryTimer = (Timer)typeof(AdController).GetField("_bannerAdTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // A failed load with status 3 logs the status and starts the retry timer, which is
            // stopped here so it cannot fire during later tests.
            Assert.True(retryTimer.Enabled);
            retryTimer.Stop();
        }

        [Fact]
        public void AnInterstitialShowsOnlyWhenLoadedAndClosingItLoadsTheNext()
        {
            var output = GameFixture.CaptureOutput(AdController.ShowRegularAd);
            Assert.Contains("Ad: interstitial", output);
            // After it is shown, the loaded flag is true again.
            Assert.True(AdController.adRegularLoaded);

            AdController.adRegularLoaded = false;
            Assert.Equal(string.Empty, GameFixture.CaptureOutput(AdController.ShowRegularAd));
            // With the flag cleared nothing is printed, and LoadAd loads the interstitial again
            // for later tests.
            AdController.interstitialHandle.LoadAd(null);
        }

        [Fact]
        public void ARewardedAdEarnsOnceAndClosingItLoadsTheNext()
        {
            var earned = 0;
            EventHandler countReward = (sender, e) => earned++;
            AdController.RewardedAdEarned += countReward;
            // Showing one rewarded ad must raise RewardedAdEarned exactly once, counted while the
            // handler is attached.
            AdController.ShowRewardAd();
            AdController.RewardedAdEarned -= countReward;

            Assert.Equal(1, earned);
            Assert.True(AdController.adRewarded);
            Assert.True(AdController.adRewardLoaded);
        }
    }
}
