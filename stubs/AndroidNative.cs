// Stand-in for the Android native plugin: its singleton pattern, Google Analytics and Firebase logging
// (what is sent is logged, and the log keeps it), native dialogs (logged) and Google Play billing. The
// billing client answers on a later frame, as from the device. Its catalogue (SKU, title, local price)
// is given by whoever sets it up. It answers unpaid: a purchase fails and nothing is owned, unless a
// test's own call marks that SKU paid or owned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance { get { return instance ?? (instance = new T()); } }
    }
}

namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        public static void LogEvent(string name, Dictionary<string, object> parameters) { Debug.Log("Firebase event " + name); }
    }
}

public class AndroidGoogleAnalytics
{
    public void StartTracking() { Debug.Log("Analytics: tracking started"); }
    public void SetTrackerID(string trackerId) { Debug.Log("Analytics: tracker " + trackerId); }
    public void SendView(string screenName) { Debug.Log("Analytics view " + screenName); }
    public void SendEvent(string category, string action, string label) { Debug.Log("Analytics event " + category + "/" + action + "/" + label); }
    public void SendEvent(string category, string action, string label, long value) { Debug.Log("Analytics event " + category + "/" + action + "/" + label + "=" + value); }
}

public static class AndroidMessage
{
    public static void Create(string title, string message) { Debug.Log("Dialog " + title + ": " + message); }
}

public class GoogleProductTemplate
{
    public string SKU, Title, LocalizedPrice;
    public string OriginalJson { get { return "{\"productId\":\"" + SKU + "\",\"title\":\"" + Title + "\",\"price\":\"" + LocalizedPrice + "\"}"; } }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    // Google Play's response codes: 0 is OK.
    public const int OK = 0, USER_CANCELED = 1, ITEM_NOT_OWNED = 8;
    public int Response;
    public string Message;
    public GooglePurchaseTemplate Purchase;
    public bool IsSuccess { get { return Response == OK; } }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    internal HashSet<string> owned = new HashSet<string>();
    public GoogleProductTemplate GetProductDetails(string SKU) { return Products.Find(p => p.SKU == SKU); }
    public bool IsProductPurchased(string SKU) { return owned.Contains(SKU); }
}

public class AndroidInAppPurchaseManager
{
    public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;
    public static AndroidInAppPurchaseManager Client { get; private set; }
    public AndroidInventory Inventory = new AndroidInventory();
    readonly HashSet<string> paid = new HashSet<string>();

    static AndroidInAppPurchaseManager() { Reset(); }

    internal static void Reset()
    {
        ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
        Client = new AndroidInAppPurchaseManager();
    }

    // The store's catalogue, set up by the host.
    public void AddProduct(string SKU, string title, string localizedPrice)
    {
        Inventory.Products.Add(new GoogleProductTemplate { SKU = SKU, Title = title, LocalizedPrice = localizedPrice });
    }

    // Only tests call these: the player pays for SKU, or owns it from before.
    internal void MarkPaid(string SKU) { paid.Add(SKU); }
    internal void MarkOwned(string SKU) { Inventory.owned.Add(SKU); }

    public void Connect() { Answer(() => ActionBillingSetupFinished, BillingResult.OK, "Billing connected", null); }
    public void RetrieveProducDetails() { Answer(() => ActionRetrieveProducsFinished, BillingResult.OK, "Products retrieved", null); }

    public void Purchase(string SKU)
    {
        bool ok = paid.Contains(SKU) && Inventory.GetProductDetails(SKU) != null;
        if (ok) Inventory.owned.Add(SKU);
        Answer(() => ActionProductPurchased, ok ? BillingResult.OK : BillingResult.USER_CANCELED, ok ? "Purchased" : "Not paid", SKU);
    }

    public void Consume(string SKU)
    {
        bool ok = Inventory.owned.Remove(SKU);
        Answer(() => ActionProductConsumed, ok ? BillingResult.OK : BillingResult.ITEM_NOT_OWNED, ok ? "Consumed" : "Item not owned", SKU);
    }

    // The event is read when the answer comes, so a handler subscribed after the call still hears it.
    static void Answer(Func<Action<BillingResult>> handlers, int response, string message, string SKU)
    {
        BillingResult result = new BillingResult { Response = response, Message = message };
        if (SKU != null) result.Purchase = new GooglePurchaseTemplate { SKU = SKU };
        Engine.Later(() => handlers()?.Invoke(result));
    }
}
