/*
 * Declares small contracts for other code to implement: adding and removing sink items by id,
 * reading a record's owner key, key name and source id, getting and setting an untyped value, and
 * saving, loading and removing stored values by string key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IItemSink
{
    void AddItem(SinkItem item);

    void RemoveItem(string id);
}

internal interface IRecordIdentity
{
    ModelKey GetOwner();

    string GetKeyName();

    string GetSourceId();
}

internal interface ITimestampedRecord : IRecordIdentity, IExporter
{
    DateTime GetCreatedAt();
}

internal interface IValueHolder
{
    object GetValue();

    void SetValue(object value);
}

/// <summary>
/// The new modifier hides an inherited GetResult, so callers of this interface get a typed T.
/// </summary>
internal interface IValueSource<T> : IAwaitableValue, IRefreshable
{
    new T GetResult();
}

internal interface IValueStore
{
    void SaveValue(string key, StoredValue value);

    StoredValue LoadValue(string key);

    void RemoveValue(string key);
}

public interface IDeliveryDetails
{
    string DeliveryId { get; set; }

    string DeliveryDescription { get; set; }

    Calbedex.Plugins.Core.Collab.Delivery.DeliveryType DeliveryKind { get; set; }

    List<string> RecipientIds { get; set; }
}
