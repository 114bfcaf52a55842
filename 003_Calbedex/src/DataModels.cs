using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ValidationEventArgs : EventArgs
{
    public bool IsValid;
    public bool IsChanged;
}

internal sealed class ImportFields
{
    public string Value1;
    public string Value2;
    public string Value3;
    public string Value4;
    public string Value5;
    public string Value6;
    public string Value7;
}

internal sealed class ProgressEventArgs : EventArgs
{
    public bool IsComplete;
    public bool IsCancelled;
    public ProgressResult Result;
    public string Message;
}

/// <summary>
/// A struct, so assignment copies X and Y and changing the copy leaves the original unchanged.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}

/// <summary>
/// IsEmpty is a stored field, not computed from the bounds, so whoever sets MinX through MaxY must
/// also keep it consistent.
/// </summary>
internal sealed class Rectangle2D
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsEmpty;
}

/// <summary>
/// A value type whose default has zero width and height.
/// </summary>
public struct Size2D
{
    public double Width;
    public double Height;
}

internal sealed class Margins
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}

internal sealed class DataBundle
{
    public string Name;
    public string Code;
    public string Label;
    public List<BundleItem> Items;
    public BundleSettings Settings;
}

internal sealed class WorkItem
{
    public string Title;
    public List<WorkItemNode> Children;
    public bool IsExpanded;
    public bool IsSelected;
    public WorkItemNode Parent;
    public string Description;
}

internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Token;
}

internal sealed class CameraState
{
    public string Name;
    public string Id;
    public double X;
    public double Y;
    public double Z;
    public double Scale;
    /// <summary>
    /// A null angle, field of view or distance means no value was given, which differs from zero.
    /// </summary>
    public double? Pitch;
    public double? Yaw;
    public double? Roll;
    public double? FieldOfView;
    public double? Distance;
}

internal sealed class ModelEntry
{
    public string Id;
    public string Name;
    public string Path;
    public CameraState Camera;
    public ModelMetadata Metadata;
}

internal sealed class ModelBundle
{
    public bool IsLoaded;
    public List<ModelEntry> Models;
    public List<DataBundle> Groups;
    public string Version;
}

internal sealed class ModelMetadata
{
    public string Format;
    public List<string> Tags;
}

/// <summary>
/// TypeName and MethodName are stored apart from Method and are not derived from it.
/// </summary>
internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public MethodBase Method;
    public object[] Arguments;
    public bool IsAsync;
}

public sealed class PluginOptions : Plugin_AbstractData
{
    public bool IsEnabled;
    public bool IsDefault;
}

internal sealed class ReportSettings
{
    public string Name;
    public List<MemberModel> Columns;
    public bool IsVisible;
    public bool IsLocked;
    public SortingMode Sorting;
    public string Filter;
    public bool IsDefault;
    public bool IsShared;
}
