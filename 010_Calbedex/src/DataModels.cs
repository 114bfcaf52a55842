/*
 * Plain data holders with public fields and no behaviour: selection lists, view bounds with
 * optional offsets, key-value and label pairs, server connection settings, tree node state,
 * mapping rows, and event arguments that report an import's success, cancellation, payload and
 * message.
 */
using System;
using System.Collections.Generic;

internal sealed class SelectionState
{
    public bool IsEnabled;
    public List<ExportItem> Entries;
    public List<MappingRow> Groups;
    public string SourceName;
}

internal sealed class ViewSettings
{
    public string Label;
    public string Unit;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// These fields are nullable, so an unset offset, padding or tolerance can be told apart from a
    /// value of zero.
    /// </summary>
    public double? StartOffset;
    public double? EndOffset;
    public double? PaddingTop;
    public double? PaddingBottom;
    public double? Tolerance;
}

internal sealed class NameValuePair
{
    public string Key;
    public string Value;
}

internal sealed class ServerSettings
{
    public string Host;
    public string UserName;
    public string Secret;
}

/// <summary>
/// Splits a collection of T into added, removed and unchanged lists; nothing here stops one item
/// from appearing in more than one list.
/// </summary>
internal sealed class GroupedItems<T>
{
    public List<T> Added;
    public List<T> Removed;
    public List<T> Unchanged;
}

internal sealed class ExportItem
{
    public string Code;
    public string Title;
    public string Notes;
    public ViewSettings ViewSettings;
    public FilterRule Filter;
}

internal sealed class NodeState
{
    public string Key;
    public List<TreeNode> Children;
    public bool IsExpanded;
    public bool IsSelected;
    /// <summary>
    /// Parent and Children refer to TreeNode objects, not to NodeState.
    /// </summary>
    public TreeNode Parent;
    public string Label;
}

internal sealed class LabelPair
{
    public string Label;
    public string Description;
}

internal sealed class MappingRow
{
    public string Code;
    public string Name;
    public string Kind;
    public List<GridCell> Items;
    public MappingRule Rule;
}

public sealed class StatusChangedEventArgs : EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
    public ImportPayload Payload;
    public string Message;
}

public struct PointD
{
    public double X;
    public double Y;
}

public struct CallbackOptions
{
    public Action<string, Exception> ErrorHandler;
    public bool? Confirm;
    public Uri Endpoint;
}
