// Stand-in of Prime31 GoogleIAB (Google in-app billing calls): billing is there but the player never pays.
// Answers come a frame later through GoogleIABManager, as the plugin's do.
using System.Collections.Generic;

public static class GoogleIAB
{
    // Google Play's BILLING_RESPONSE_RESULT_USER_CANCELED.
    const int UserCanceled = 1;

    public static void init(string publicKey)
    {
        GoogleIABManager.Answer(GoogleIABManager.RaiseBillingSupported);
    }

    // Lists the products asked for, with no price known (ISO 4217 "XXX": no currency), and nothing bought.
    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> listed = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            listed.Add(new GoogleSkuInfo { productId = sku, title = "", description = "", price = "", type = "inapp", priceCurrencyCode = "XXX", priceAmountMicros = 0 });
        }
        GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), listed); });
    }

    public static void purchaseProduct(string sku)
    {
        GoogleIABManager.Answer(delegate { GoogleIABManager.RaisePurchaseFailed("User canceled: " + sku + " was not paid", UserCanceled); });
    }

    // Only a purchase a test marked paid is owned, and can be consumed once.
    public static void consumeProduct(string sku)
    {
        GooglePurchase owned = GoogleIABManager.TakeOwned(sku);
        if (owned != null)
        {
            GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseConsumePurchaseSucceeded(owned); });
        }
        else
        {
            GoogleIABManager.Answer(delegate { GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku); });
        }
    }
}
