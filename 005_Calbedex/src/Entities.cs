using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class FolderContainer : BaseEntity
{
    public List<MetadataGroup> Folders;
}

internal sealed class AccessibleProjectsHolder : BaseEntity
{
    public List<ProjectAccess> AccessibleProjects;
}

internal sealed class LocalPreferences : BaseEntity
{
    /// <summary>
    /// Both values are nullable because there may be no project opened yet.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

internal sealed class FileRecord
{
    public string FileName;
    public string GUID;
    public long FolderID;
}

internal sealed class ModelMetrics
{
    public string Label;
    public double Weight;
    public int ItemCount;
    public int Capacity;
    public int Rank;
    public int Level;
    public double Offset;
    public double Threshold;
}

internal sealed class ModelBundle
{
    public string Title;
    public string Location;
    public string Revision;
    public List<ModelMetrics> Models;
    public ProjectSettings Settings;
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

internal sealed class ViewportSettings
{
    public string Name;
    public List<string> Tags;
    public double? MinX;
    public double? MaxX;
    public double? MinY;
    public double? MaxY;
}

/// <summary>
/// Splits a set of changes into added, updated and removed items. Any of the lists may be null.
/// </summary>
internal sealed class PartitionedList<T>
{
    public List<T> Added;
    public List<T> Updated;
    public List<T> Removed;
}

public struct PointD
{
    public double X;
    public double Y;
}

public struct RequestOptions
{
    public Action<string, Exception> ErrorHandler;
    /// <summary>
    /// A null value means the caller has not chosen, as opposed to true or false.
    /// </summary>
    public bool? RetryOnFailure;
    public Uri BaseAddress;
}
