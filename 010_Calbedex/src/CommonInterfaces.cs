using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IItemSink
{
    void AddItem(SinkItem item);

    void RemoveItem(string id);
}

/// <summary>
/// Implementers should keep Equals(object) and GetHashCode consistent with
/// Equals(ISemanticVersion), or hash-based collections misbehave.
/// </summary>
internal interface ISemanticVersion : IEquatable<ISemanticVersion>
{
    string FormatVersion();

    IReadOnlyList<string> GetSegments();

    ISemanticVersion Increment();

    ISemanticVersion Decrement();

    bool IsPrerelease();
}

internal interface IBoundsProvider
{
    ModelInfo GetViewBounds();

    ModelInfo GetSheetBounds();

    ModelInfo GetModelBounds();
}

internal interface IRecordIdentity
{
    ModelKey GetOwner();

    string GetKeyName();

    string GetSourceId();
}

internal interface IFolderLinkProvider
{
    ModelInfo GetPrimaryTarget();

    ModelInfo GetSecondaryTarget();

    ModelInfo GetReferenceTarget();

    ModelInfo GetFallbackTarget();
}

public interface IProjectReference
{
    BuildingModelId GetProjectId();
}

/// <summary>
/// Implementers must supply owner, key name, source id and export info as well as the creation
/// time.
/// </summary>
internal interface ITimestampedRecord : IRecordIdentity, IExporter
{
    DateTime GetCreatedAt();
}

internal interface IExporter
{
    ModelInfo GetExportInfo();
}

internal interface IValueHolder
{
    object GetValue();

    void SetValue(object value);
}

public interface IIdentifiedEntity
{
    long GetRevisionNumber();

    void SetRevisionNumber(long revisionNumber);

    string GetFileHash();

    void SetFileHash(string fileHash);

    string GetDisplayTitle();

    void SetDisplayTitle(string title);
}

internal interface IValueSource<T> : IAwaitableValue, IRefreshable
{
    /// <summary>
    /// The new modifier hides IAwaitableValue.GetResult. Implementers supply both, and a call
    /// through IAwaitableValue returns object.
    /// </summary>
    new T GetResult();
}

internal interface INamedGuidItem
{
    string Name { get; }

    /// <summary>
    /// Guid is a string, so comparisons use string equality, which by default is ordinal and
    /// case-sensitive.
    /// </summary>
    string Guid { get; }
}

internal interface IValueStore
{
    void SaveValue(string key, StoredValue value);

    StoredValue LoadValue(string key);

    void RemoveValue(string key);
}

internal interface IDrawingElement : INamedGuidItem
{
    Point3 GetStartPoint();

    Point3 GetEndPoint();

    double GetLength();

    bool IsHidden();
}

/// <summary>
/// T must be a reference type with a public parameterless constructor that itself implements
/// IMergeable&lt;T&gt;.
/// </summary>
internal interface IMergeable<T> where T : class, IMergeable<T>, new()
{
    void Merge(RepositoryBase source);

    void Combine(RepositoryBase source);
}

internal interface IAuthContextProvider
{
    IAwaitableValue GetAwaitable();
}

internal interface IAwaitableValue
{
    bool IsDone();

    object GetResult();

    void Wait();
}

internal interface IOperationQueue
{
    void Register(string name, Action action);

    void RegisterFallback(string name, Action action);

    void Execute();
}

internal interface IAsyncValueProvider<T>
{
    Task<T> ToTask();
}

public interface IDeliveryDetails
{
    string DeliveryId { get; set; }

    string DeliveryDescription { get; set; }

    Calbedex.Plugins.Core.Collab.Delivery.DeliveryType DeliveryKind { get; set; }

    List<string> RecipientIds { get; set; }
}
