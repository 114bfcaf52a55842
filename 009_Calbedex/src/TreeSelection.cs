/*
 * Holds the selected LinkedPluginData, an optional section matched by GUID at initialization and a
 * text summary, and tells subscribers when the selection changes. SetItem is the path that logs
 * and raises selectionChanged, while Initialize assigns the item silently and resolves the matched
 * section from the upload configuration and import result. ComputeLocation derives an angle and a
 * point from the selected item, and IsPositioned and GetPointY read from it.
 */
using System;
using System.Threading;

internal sealed class TreeSelection
{
    private LinkedPluginData item;
    private LinkedPluginData matchedItem;
    private bool hasGuid;
    private string summary;
    private EventHandler<MessageEventArgs> selectionChanged;

    public void SubscribeSelectionChanged(EventHandler<MessageEventArgs> handler)
    {
        // Lock-free add: combine with a snapshot and publish only if the field still holds it; if
        // another thread changed the field meanwhile, CompareExchange returns the newer value and
        // the loop retries with it.
        EventHandler<MessageEventArgs> current = selectionChanged;
        EventHandler<MessageEventArgs> expected;
        do
        {
            expected = current;
            var combined = (EventHandler<MessageEventArgs>)Delegate.Combine(expected, handler);
            current = Interlocked.CompareExchange(ref selectionChanged, combined, expected);
        }
        while (current != expected);
    }

    public void UnsubscribeSelectionChanged(EventHandler<MessageEventArgs> handler)
    {
        EventHandler<MessageEventArgs> current = selectionChanged;
        EventHandler<MessageEventArgs> expected;
        do
        {
            expected = current;
            // Delegate.Remove returns the list unchanged when the handler is absent, and null once
            // the last handler is removed.
            var removed = (EventHandler<MessageEventArgs>)Delegate.Remove(expected, handler);
            current = Interlocked.CompareExchange(ref selectionChanged, removed, expected);
        }
        while (current != expected);
    }

    public IDocumentItem GetSelectedItem()
    {
        return item;
    }

    public IDocumentItem GetMatchedItem()
    {
        return matchedItem;
    }

    public bool GetHasGuid()
    {
        return hasGuid;
    }

    public bool IsPositioned()
    {
        // ComputeLocation returns the item itself, so this is true exactly when an item is set.
        return ComputeLocation(out double angle, out Vector32 point) != null;
    }

    public double GetPointY()
    {
        ComputeLocation(out double angle, out Vector32 point);
        return point.Y;
    }

    public string GetName()
    {
        if (item == null)
        {
            return StringTable.kjf(1874098971);
        }
        return item.Name;
    }

    public void SetItem(LinkedPluginData value)
    {
        if (value == null) throw new ArgumentNullException(StringTable.kjf(1874098960));
        // An equal value causes no log entry and no event.
        if (object.Equals(item, value)) return;

        LinkedPluginData oldValue = item;
        item = value;
        FileLogger.Info(string.Format(StringTable.kjf(1874098949), item, oldValue), null);
        if (selectionChanged != null)
        {
            // Handlers run synchronously on the caller's thread and receive the new item's Guid.
            selectionChanged.Invoke(this, new MessageEventArgs(item.Guid));
        }
    }

    internal IDocumentItem ComputeLocation(out double angle, out Vector32 point)
    {
        angle = 0d;
        point = Vector32.Zero();
        if (item != null)
        {
            angle = item.GetSize();
            point = item.GetCreatedAt();
            // CreatedAt minus UpdatedAt rotated about Y by the item's GetSize value; the next line
            // turns that difference a further quarter turn about Y.
            point = point - Matrix4x4.CreateRotationY(angle).TransformPoint(item.GetUpdatedAt());
            point = Matrix4x4.CreateRotationY(Math.PI / 2).TransformPoint(point);
        }
        // Added in both cases, so with no item the caller gets angle π/2 (about 1.5708) and a zero
        // point.
        angle = angle + Math.PI / 2;
        return item;
    }

    internal void Initialize(LinkedPluginData data, ImportResult importResult, UploadConfiguration configuration)
    {
        // Unlike SetItem, there is no null check, log entry or event here.
        item = data;
        // With a null configuration, hasGuid and matchedItem keep their earlier values; a null
        // importResult likewise leaves matchedItem as it was.
        if (configuration != null)
        {
            string targetGuid = configuration.GetDefaultName();
            hasGuid = !string.IsNullOrEmpty(targetGuid);
            if (hasGuid)
            {
                if (importResult != null)
                {
                    // Looks for the section whose Guid equals the configured default name; a miss
                    // leaves matchedItem null and is logged as an error.
                    matchedItem = importResult.GetSections().Find(section => section.Guid == targetGuid);
                    if (matchedItem == null)
                    {
                        FileLogger.Error(StringTable.kjf(1874098905) + targetGuid + StringTable.kjf(1874098929), null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the summary that the file preview shows from the item chosen now (its name, or the
    /// default name while there is none).
    /// </summary>
    public void UpdateSpaceInfoForFiles()
    {
        // GetName is evaluated now, so a later SetItem leaves the summary stale until this runs
        // again.
        summary = GetName();
    }

    /// <summary>
    /// The summary as of the last UpdateSpaceInfoForFiles; null before the first.
    /// </summary>
    public string GetCountOfSpaces()
    {
        return summary;
    }
}
