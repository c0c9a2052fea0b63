// Stand-in for Plugin.InAppBilling and the Play store behind it. The store answers unpaid: a
// purchase gives none and the store holds no purchases, unless a test's own call to MarkPaid set a
// product paid. The stand-in store has no signed data to hand to the verifier, so it calls none.
// InAppBillingSecurity decodes nothing and refuses every signature.
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased
    }

    public enum PurchaseError
    {
        UserCancelled
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;

        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        private readonly HashSet<string> _paidProducts = new HashSet<string>();

        /// <summary>
        /// For tests alone: the store holds the product as paid from now on.
        /// </summary>
        public void MarkPaid(string productId)
        {
            _paidProducts.Add(productId);
        }

        public Task<bool> ConnectAsync()
        {
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            return Task.FromResult(_paidProducts.Select(Purchased).ToList().AsEnumerable());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            return Task.FromResult(_paidProducts.Contains(productId) ? Purchased(productId) : null);
        }

        private static InAppBillingPurchase Purchased(string productId)
        {
            return new InAppBillingPurchase { ProductId = productId, State = PurchaseState.Purchased };
        }

        public static class InAppBillingSecurity
        {
            public static string TransformString(string key, int index)
            {
                return key;
            }

            public static bool VerifyPurchase(string publicKey, string signedData, string signature)
            {
                return false;
            }
        }
    }
}
