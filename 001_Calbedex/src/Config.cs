/*
 * Holds four small helper types: a list of ItemList values that joins its items into one string,
 * an ExportedFile subclass that returns fixed element names, an immutable pair of a message and a
 * status, and a holder whose Get and Set read and write one value under a lock.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PointList2 : List<ItemList>
{
    /// <summary>
    /// Calls each item's Join with the same index and appends "\n\r" after every item, so the
    /// result ends with the separator; for items "a" and "b" it gives "a\n\rb\n\r", and an empty
    /// list gives an empty string.
    /// </summary>
    public string Join(int this_is_index)
    {
        ItemList i = null; string toret = string.Empty;
        foreach (var prob in this)
        {
            i = prob;
            toret += i.Join(this_is_index) + "\n\r";
        }
        return toret;
    }
}
internal sealed class NamedItem2 : ExportedFile
{
    public override string CreateElementName() { return "connectAs_label"; }
    public override string GetElementName() { return ""; }
}
internal sealed class LayoutResult
{
    private readonly ExportStatus _status;
    private readonly ErrorCatalog.DocumentRef _err_msg;

    /// <summary>
    /// Both values are set once here and only exposed through getters.
    /// </summary>
    public LayoutResult(ErrorCatalog.DocumentRef message, ExportStatus status) { this._err_msg = message; this._status = status; }
    public ExportStatus Status { get { var b = this; return b._status; } }
    public ErrorCatalog.DocumentRef Message { get { var b = this; return b._err_msg; } }
}
internal sealed class SynchronizedValue<T0>
{
    private T0 _value = default(T0);
    private readonly object _thread_id = new object();
    public T0 Get()
    {
        var lockObject = this.GetSyncRoot();
        bool lockTaken = false;
        try
        {
            // lockTaken lets the finally block call Exit only if Enter actually acquired the lock.
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            return _value;
        }
        finally
        {
            if (lockTaken)
                System.Threading.Monitor.Exit(lockObject);
        }
    }
    public void Set(T0 value)
    {
        var lockObject = this.GetSyncRoot();
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            _value = value;
        }
        finally
        {
            if (lockTaken)
                System.Threading.Monitor.Exit(lockObject);
        }
    }

    /// <summary>
    /// Returns the same private object that Get and Set lock on. Monitor locks are reentrant, so a
    /// caller holding it can call Get and Set inside one critical section.
    /// </summary>
    public object GetSyncRoot()
    {
        var b = this;
        return b._thread_id;
    }
}
