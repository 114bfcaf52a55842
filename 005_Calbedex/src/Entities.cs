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

internal sealed class NameValuePair
{
    public string Key;
    public string Value;
}

public struct PointD
{
    public double X;
    public double Y;
}
