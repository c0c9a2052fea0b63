/*
 * Records in-app purchases as flags in Xamarin.Essentials SecureStorage, under the key "purchase_"
 * plus the product id, and reads them back. PurchaseItem and RestorePurchased connect to the store
 * through CrossInAppBilling when billing is supported, write "True" for items in the Purchased
 * state, report the outcome in a MessageBox and disconnect in a finally block. HasBeenPurchased
 * and HasBeenPurchasedAny read only the stored flags and never contact the store, so a purchase
 * counts only after one of the two store methods has written it.
 */
using Microsoft.AppCenter.Crashes;
using Microsoft.Xna.Framework.Input;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SingleLine
{
    public static class PurchaseManager
    {
        /// <summary>
        /// Checks the ids in order and stops at the first one with a stored purchase; with no ids
        /// it returns false.
        /// </summary>
        public static async Task<bool> HasBeenPurchasedAny(params string[] productIds)
        {
            foreach (var productId in productIds)
            {
                if (await HasBeenPurchased(productId))
                {
                    return true;
                }
            }

            return false;
        }

        public static async Task<bool> HasBeenPurchased(string productId)
        {
            // For id "pro" the key is "purchase_pro"; the value is what PurchaseItem or
            // RestorePurchased stored, which is "True" from true.ToString().
            var storageString = await SecureStorage.GetAsync("purchase_" + productId);

            // A missing key, or any text that bool.TryParse rejects, counts as not purchased.
            if (bool.TryParse(storageString, out var purchased))
            {
                return purchased;
            }

            return false;
        }

        public static async Task<bool> RestorePurchased()
        {
            // Returns false without showing any message on platforms without billing support.
            if (!CrossInAppBilling.IsSupported)
            {
                return false;
            }

            var billing = CrossInAppBilling.Current;

            try
            {
                // The DisconnectAsync call in the finally block still runs after this early
                // return.
                if (!await billing.ConnectAsync())
                {
                    await MessageBox.Show("Keine Verbindung", "Es konnte keine Verbindung zum Store hergestellt werden.", new string[] { "Ok" });

                    return false;
                }

                var verifyPurchase = new InAppPurchaseVerify();

                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase, verifyPurchase);

                var itemsRestored = new List<string>();

                // Only Purchased entries are written, and other states leave existing flags as
                // they are, so this loop never clears a flag.
                foreach (var purchase in purchases)
                {
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        await SecureStorage.SetAsync("purchase_" + purchase.ProductId, true.ToString());

                        itemsRestored.Add(purchase.ProductId);
                    }
                }
                // This message is shown and true is returned even when the store reported no
                // purchases.
                await MessageBox.Show("Käufe", "Ihre getätigten Käufe wurden wiederhergestellt.", new string[] { "Ok" });

                return true;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // A user cancel ends without a message; any other purchase error shows the generic
                // error; both paths return false after disconnecting.
                if (purchaseEx.PurchaseError != PurchaseError.UserCancelled)
                {
                    await MessageBox.Show("Fehler", "Bei der Wiederherstellung ist leider ein Fehler aufgetreten.", new string[] { "Ok" });
                }
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Fehler", "Bei der Wiederherstellung ist leider ein Fehler aufgetreten.", new string[] { "Ok" });
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return false;
        }

        public static async Task<bool> PurchaseItem(string productId, string payload)
        {
            if (!CrossInAppBilling.IsSupported)
            {
                return false;
            }

            var billing = CrossInAppBilling.Current;

            try
            {
                if (!await billing.ConnectAsync())
                {
                    await MessageBox.Show("Keine Verbindung", "Es konnte keine Verbindung zum Store hergestellt werden.", new string[] { "Ok" });

                    return false;
                }

                var verifyPurchase = new InAppPurchaseVerify();
                
                // The payload is passed to the store unchanged.
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, payload, verifyPurchase);

                // A null result shows an error, while a non-null purchase in any state other than
                // Purchased falls through to false without a message.
                if (purchase == null)
                {
                    await MessageBox.Show("Fehler", "Beim Kauf ist leider ein Fehler aufgetreten.", new string[] { "Ok" });
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    // The flag is written before the success dialog is awaited, so it is stored
                    // however that dialog ends.
                    await SecureStorage.SetAsync("purchase_" + productId, true.ToString());
                    await MessageBox.Show("Kauf erfolgreich", "Der Kauf war erfolgreich.", new string[] { "Ok" });

                    return true;
                }

                return false;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                if (purchaseEx.PurchaseError != PurchaseError.UserCancelled)
                {
                    await MessageBox.Show("Fehler", "Beim Kauf ist leider ein Fehler aufgetreten.", new string[] { "Ok" });
                }
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Fehler", "Beim Kauf ist leider ein Fehler aufgetreten.", new string[] { "Ok" });
            }
            finally
            {
                // Runs on every path once billing has been obtained, including the return after a
                // failed connection.
                await billing.DisconnectAsync();
            }

            return false;
            }
    }
}
