using System;
using System.Collections.Generic;

public sealed class OperationEventArgs : EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
    public AccessItem Result;
    public string Message;
}

/// <summary>
/// Request for a project's folder list; the entity type parameter names the response type.
/// </summary>
internal sealed class ProjectGatewayRequest : EntityBase<FolderListResponse>
{
    public long ProjectID;
}

internal sealed class FileInfoModel
{
    public string FileName;
    public string GUID;
    public long FolderID;
}

internal sealed class FileItem
{
    public string Id;
    public string Name;
    public string Path;
    public SpatialBounds Location;
    public RangeFilter Metadata;
}

internal sealed class ProjectState : FileOperationResult
{
    /// <summary>
    /// Both members are nullable, so "no project yet" is told apart from id 0 or a default date.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

internal sealed class LanguageTranslation : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}

/// <summary>
/// A value type, so assignment copies X and Y.
/// </summary>
public struct Vertex2D
{
    public double X;
    public double Y;
}

internal sealed class PropertyValue
{
    public string Name;
    public string Value;
    public string Unit;
}

public sealed class ItemSettings
{
    public string Name;
    public string Description;
    public bool IsEnabled;
    public bool IsVisible;
    public bool IsRequired;
    public string Category;
    public string Unit;
}

internal sealed class ProjectBatchRequest : EntityBase<BatchResult>
{
    public long ProjectID;
}

/// <summary>
/// A value type, so it defaults to zero width and height.
/// </summary>
public struct Extent2D
{
    public double Width;
    public double Height;
}

internal sealed class RemoteFileInfo : OperationResult
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}

internal sealed class SpatialBounds
{
    public string Name;
    public string Code;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// The nullable transforms let an unset rotation, elevation or offset be told apart from 0.
    /// </summary>
    public double? Rotation;
    public double? Elevation;
    public double? OffsetX;
    public double? OffsetY;
    public double? OffsetZ;
}

public sealed class RoomExportData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool IncludeRooms;
    public bool IncludeAreas;
}

internal sealed class TextEntry
{
    public string Key;
    public string Text;
}

internal sealed class FileUpdateInfo : OperationResult
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}

internal sealed class NameValue
{
    public string Name;
    public string Value;
}
