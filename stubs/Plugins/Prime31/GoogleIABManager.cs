// Stand-in of Prime31 GoogleIABManager (Google in-app billing events): raises the answers of GoogleIAB one frame later.
// RaisePurchaseSucceeded is for tests only: nothing in the game or the stand-ins calls it. A purchase it marks paid
// is owned until the game consumes it, as Google Play keeps it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static readonly List<Action> s_Pending = new List<Action>();
    static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();
    static GoogleIABManager s_Instance;

    /// <summary>Test only: raises purchaseSucceededEvent at once, as if the player had paid for this purchase.</summary>
    public static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        s_Owned.Add(purchase);
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void Answer(Action raise)
    {
        if (s_Instance == null)
        {
            s_Pending.Clear();
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<GoogleIABManager>();
        }
        s_Pending.Add(raise);
    }

    internal static void RaiseBillingSupported()
    {
        if (billingSupportedEvent != null)
        {
            billingSupportedEvent();
        }
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (queryInventorySucceededEvent != null)
        {
            queryInventorySucceededEvent(purchases, skus);
        }
    }

    internal static void RaisePurchaseFailed(string error, int response)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(error, response);
        }
    }

    // The paid purchase of this product, taken off the owned ones; null when none was paid.
    internal static GooglePurchase TakeOwned(string sku)
    {
        GooglePurchase owned = s_Owned.Find(delegate(GooglePurchase p) { return p.productId == sku; });
        s_Owned.Remove(owned);
        return owned;
    }

    internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null)
        {
            consumePurchaseSucceededEvent(purchase);
        }
    }

    internal static void RaiseConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null)
        {
            consumePurchaseFailedEvent(error);
        }
    }

    void Update()
    {
        Action[] pending = s_Pending.ToArray();
        s_Pending.Clear();
        foreach (Action raise in pending)
        {
            raise();
        }
    }
}
