// Stand-in for the Google Analytics plugin for Unity (GoogleAnalyticsV3 component, hit builders, Fields):
// every hit is written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

public class Field
{
    readonly string parameter;

    public Field(string parameter) { this.parameter = parameter; }

    public override string ToString() => parameter;
}

public class Fields
{
    public static readonly Field USER_ID = new Field("&uid");
}

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
    readonly List<string> values = new List<string>();

    protected T Set(string name, object value)
    {
        values.Add(name + "=" + value);
        return (T)this;
    }

    public T SetCustomDimension(int dimensionNumber, string value) => Set("cd" + dimensionNumber, value);

    public override string ToString() => string.Join(", ", values);
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    public EventHitBuilder SetEventCategory(string eventCategory) => Set("category", eventCategory);
    public EventHitBuilder SetEventAction(string eventAction) => Set("action", eventAction);
    public EventHitBuilder SetEventLabel(string eventLabel) => Set("label", eventLabel);
    public EventHitBuilder SetEventValue(long eventValue) => Set("value", eventValue);
}

public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
    public ItemHitBuilder SetTransactionID(string transactionID) => Set("transaction", transactionID);
    public ItemHitBuilder SetName(string name) => Set("name", name);
    public ItemHitBuilder SetSKU(string sku) => Set("sku", sku);
    public ItemHitBuilder SetCategory(string category) => Set("category", category);
    public ItemHitBuilder SetPrice(double price) => Set("price", price);
    public ItemHitBuilder SetQuantity(long quantity) => Set("quantity", quantity);
    public ItemHitBuilder SetCurrencyCode(string currencyCode) => Set("currency", currencyCode);
}

public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
    public TransactionHitBuilder SetTransactionID(string transactionID) => Set("transaction", transactionID);
    public TransactionHitBuilder SetAffiliation(string affiliation) => Set("affiliation", affiliation);
    public TransactionHitBuilder SetRevenue(double revenue) => Set("revenue", revenue);
    public TransactionHitBuilder SetTax(double tax) => Set("tax", tax);
    public TransactionHitBuilder SetShipping(double shipping) => Set("shipping", shipping);
    public TransactionHitBuilder SetCurrencyCode(string currencyCode) => Set("currency", currencyCode);
}

public class GoogleAnalyticsV3 : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The value is only written to the log: it is not stored, so later hits carry no user id. The
    /// real plugin sets the field on its tracker, and every hit sent after that includes it.
    /// </summary>
    public void SetOnTracker(Field fieldName, object value) => Log("set " + fieldName + "=" + value);

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
        => Log("event category=" + eventCategory + ", action=" + eventAction + ", label=" + eventLabel + ", value=" + value);

    public void LogEvent(EventHitBuilder builder) => Log("event " + builder);

    public void LogScreen(string title) => Log("screen " + title);

    public void LogItem(ItemHitBuilder builder) => Log("item " + builder);

    public void LogTransaction(TransactionHitBuilder builder) => Log("transaction " + builder);

    static void Log(string hit) => UnityEngine.Debug.Log("GoogleAnalytics: " + hit);
}
