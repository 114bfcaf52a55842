/*
 * Sealed data holders and a point struct, all public fields with no behaviour; ReportRequest
 * bundles the clash items and export options for one report.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class FileRecord
{
    public string FileName;
    public string GUID;
    public long FolderID;
}

internal sealed class ReportRequest
{
    public string Title;
    public List<ClashItem> Items;
    public bool IncludeHidden;
    public bool IncludeSubItems;
    public ExportFormat Format;
    public string OutputPath;
    public bool Compressed;
    public bool Overwrite;
}

internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public MethodBase Method;
    public object[] Arguments;
    public bool Succeeded;
}

internal sealed class NameValuePair
{
    public string Key;
    public string Value;
}

/// <summary>
/// A struct, so assignment copies X and Y rather than sharing one point.
/// </summary>
public struct PointD
{
    public double X;
    public double Y;
}
