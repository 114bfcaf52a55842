using System.Collections.Generic;

internal sealed class ConnectionInfo2
{
    public string Host;
    public string Username;
    public string Token;
}

public sealed class ExportSettings {
    public string FileName;
    public string Title;
    public bool IncludeSheets;
    public bool IncludeViews;
    public bool Overwrite;
    public string OutputFolder;
    public string Format;
}

internal sealed class MappingEntry2
{
    public string Key;
    public string Label;
    public string Value;
    /// <summary>
    /// Measurements and Options may be null when no bounds or details exist.
    /// </summary>
    public BoundingBoxInfo Measurements;
    public ItemDetails Options;
}

internal sealed class BoundingBoxInfo
{
    public string Code;
    public string Description;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// The nullable members are optional; null means not supplied, which is not the same as 0.
    /// </summary>
    public double? OffsetX;
    public double? OffsetY;
    public double? Scale;
    public double? Rotation;
    public double? Elevation;
}

internal sealed class NameValuePair
{
    public string Name;
    public string Value;
}

public sealed class PluginDataOptions : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool EnableExport;
    public bool ShowHidden;
}

/// <summary>
/// A mutable struct: changing a copy, such as a list element or a return value, leaves the original
/// unchanged.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}

/// <summary>
/// A copy of this struct still shares the same Children list.
/// </summary>
public struct ElementBundle
{
    public IClientSession Element;
    public BrowserWindow Metadata;
    public List<CommandModuleBase> Children;
}

internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public System.Reflection.MethodBase Method;
    public object[] Arguments;
    public bool IsAsync;
}

internal sealed class ConfigEntry
{
    public string Key;
    public string Value;
}

internal sealed class RectangleBounds
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}

internal sealed class MappingBundle
{
    public bool IsLocked;
    public List<MappingEntry2> Mappings;
    public List<ExportInfo> Rules;
    public string Source;
}

internal sealed class PageQuery
{
    public ErrorFactory.IError Api;
    /// <summary>
    /// A null PageSize means no page size was requested.
    /// </summary>
    public int? PageSize;
}
