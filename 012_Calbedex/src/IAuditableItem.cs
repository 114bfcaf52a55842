/// <summary>
/// Versioned, handle-holding item that also reports a non-nullable last-modified time.
/// </summary>
internal interface IAuditableItem : IVersionedItem, IHandleHolder
{
    DateTime GetLastModified();
}
