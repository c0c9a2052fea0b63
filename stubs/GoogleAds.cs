// Stand-in for Google's mobile ads SDK (Android.Gms.Ads, .DoubleClick and .Rewarded). Every load
// succeeds at once through the given listener or callback; a shown interstitial is opened and
// closed, a shown rewarded ad is opened, earns its reward and is closed. A shown ad writes one
// line to standard output.
using Android.Content;
using Android.Gms.Ads.Rewarded;
using System;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>
        /// This stub does nothing here, unlike the SDK, which starts the ads runtime for the app.
        /// </summary>
        public static void Initialize(Context context, string applicationCode)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdListener
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
    }

    public class InterstitialAd
    {
        private bool _isLoaded;

        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request)
        {
            _isLoaded = true;
            AdListener?.OnAdLoaded();
        }

        public void Show()
        {
            if (!_isLoaded)
            {
                return;
            }

            _isLoaded = false;
            Console.WriteLine($"Ad: interstitial {AdUnitId} shown");
            AdListener?.OnAdOpened();
            AdListener?.OnAdClosed();
        }
    }
}

namespace Android.Gms.Ads.DoubleClick
{
    public class PublisherAdRequest
    {
        public class Builder
        {
            public PublisherAdRequest Build()
            {
                return new PublisherAdRequest();
            }
        }
    }

    public class PublisherAdView : Android.Views.View
    {
        public PublisherAdView(Context context)
            : base(context)
        {
        }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }

        /// <summary>
        /// This stub ignores the sizes, whereas the SDK's view takes them as the banner sizes it
        /// may show.
        /// </summary>
        public void SetAdSizes(params AdSize[] adSizes)
        {
        }

        public void LoadAd(PublisherAdRequest request)
        {
            AdListener?.OnAdLoaded();
        }
    }
}

namespace Android.Gms.Ads.Rewarded
{
    public interface IRewardItem
    {
    }

    public class RewardedAdLoadCallback
    {
        public virtual void OnRewardedAdLoaded() { }
        public virtual void OnRewardedAdFailedToLoad(int errorCode) { }
    }

    public class RewardedAdCallback
    {
        public virtual void OnRewardedAdOpened() { }
        public virtual void OnUserEarnedReward(IRewardItem reward) { }
        public virtual void OnRewardedAdClosed() { }
    }

    public class RewardedAd
    {
        private readonly string _adUnitId;
        private bool _isLoaded;

        public RewardedAd(Context context, string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request, RewardedAdLoadCallback callback)
        {
            _isLoaded = true;
            callback.OnRewardedAdLoaded();
        }

        public void Show(Android.App.Activity activity, RewardedAdCallback callback)
        {
            if (!_isLoaded)
            {
                return;
            }

            _isLoaded = false;
            Console.WriteLine($"Ad: rewarded {_adUnitId} shown");
            callback.OnRewardedAdOpened();
            callback.OnUserEarnedReward(new RewardItem());
            callback.OnRewardedAdClosed();
        }

        private class RewardItem : IRewardItem
        {
        }
    }
}
