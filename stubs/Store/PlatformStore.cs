// Stand-in for the platform store behind in-app purchase (Google Play billing, reached in the game through Unity IAP): no store and no payment here; a purchase stays pending and unpaid until a test's own call to Complete or Fail answers it.
using System;
using System.Collections.Generic;

public static class PlatformStore
{
    private class Purchase
    {
        public string productId;
        public Action<string> onPaid;
        public Action<string> onFailed;
    }

    private static readonly List<string> products = new List<string>();
    private static readonly List<Purchase> pending = new List<Purchase>();

    /// <summary>
    /// Registers the products the app sells; a purchase of any other product fails at once.
    /// </summary>
    public static void Initialize(IEnumerable<string> productIds)
    {
        products.Clear();
        products.AddRange(productIds);
    }

    /// <summary>
    /// Starts a purchase. onPaid gets the receipt and onFailed the reason, once, when the purchase
    /// is answered; here nothing answers it but Complete or Fail.
    /// </summary>
    public static void Buy(string productId, Action<string> onPaid, Action<string> onFailed)
    {
        if (!products.Contains(productId))
        {
            onFailed("product unavailable: " + productId);
            return;
        }
        Purchase p = new Purchase();
        p.productId = productId;
        p.onPaid = onPaid;
        p.onFailed = onFailed;
        pending.Add(p);
    }

    public static IList<string> PendingProductIds
    {
        get { return pending.ConvertAll(p => p.productId); }
    }

    /// <summary>
    /// Answers the oldest pending purchase of productId as paid, with the given receipt. False
    /// when none is pending.
    /// </summary>
    public static bool Complete(string productId, string receipt)
    {
        Purchase p = pending.Find(x => x.productId == productId);
        if (p == null)
        {
            return false;
        }
        pending.Remove(p);
        p.onPaid(receipt);
        return true;
    }

    /// <summary>
    /// Answers the oldest pending purchase of productId as failed (cancelled by the user, declined).
    /// </summary>
    public static bool Fail(string productId, string reason)
    {
        Purchase p = pending.Find(x => x.productId == productId);
        if (p == null)
        {
            return false;
        }
        pending.Remove(p);
        p.onFailed(reason);
        return true;
    }
}
