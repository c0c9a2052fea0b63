/*
 * Names the store product IDs for in-app purchases and checks purchase signatures for the billing
 * plugin. GetUnlockKey maps a zero-based stage index to its unlock product ID. InAppPurchaseVerify
 * rebuilds a license key from three transformed parts and passes it, along with the signed data
 * and signature, to the plugin's verifier.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.Rewarded;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SingleLine
{
    static class InAppProducts
    {
        public const string TestProduct = "android.test.purchased";
        public const string NoAds = "singleline_noads";
        public const string UnlockAll = "singleline_unlockall";
        public const string UnlockStage1 = "singleline_unlockstage1";
        public const string UnlockStage2 = "singleline_unlockstage2";
        public const string UnlockStage3 = "singleline_unlockstage3";
        public const string UnlockStage4 = "singleline_unlockstage4";
        public const string UnlockStage5 = "singleline_unlockstage5";

        /// <summary>
        /// The stage is zero-based: stage 2 returns UnlockStage3. Any value outside 0 to 4,
        /// including negatives, returns String.Empty.
        /// </summary>
        public static string GetUnlockKey(int stage)
        {
            switch(stage)
            {
                case 0:
                    return UnlockStage1;
                case 1:
                    return UnlockStage2;
                case 2:
                    return UnlockStage3;
                case 3:
                    return UnlockStage4;
                case 4:
                    return UnlockStage5;
                default:
                    return String.Empty;
            }
        }
    }

    public class InAppPurchaseVerify : IInAppBillingVerifyPurchase
    {
        private const string key1 = "YOUR_LICENSE_KEY_PART1";
        private const string key2 = "YOUR_LICENSE_KEY_PART2";
        private const string key3 = "YOUR_LICENSE_KEY_PART3";

        /// <summary>
        /// The check runs synchronously, and its result is wrapped in a finished Task to fit the
        /// plugin interface.
        /// </summary>
        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            // Each part is transformed with its own index (1, 2 or 3), and the results are joined
            // in that order to form the key.
            var key1pt1 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key1, 1);
            var key2pt2 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key2, 2);
            var key3pt3 = Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.TransformString(key3, 3);
            
            return Task.FromResult(Plugin.InAppBilling.InAppBillingImplementation.InAppBillingSecurity.VerifyPurchase(key1pt1 + key2pt2 + key3pt3, signedData, signature));
        }
    }
}
