using System;
using System.Collections.Generic;

internal sealed class DeliveryRecord
{
	public string Title;

	public List<DeliveryMember> Items;

	public bool IsDraft;

	public bool IsSent;

	public DeliveryMember Owner;

	public string Notes;
}

/// <summary>
/// Because CallbackOptions is a struct, Connect receives a copy, and later changes to a caller's
/// variable do not reach that session. IsEnabled is nullable, so null is a third state, separate
/// from false.
/// </summary>
public struct CallbackOptions
{
	public Action<string, Exception> ErrorCallback;

	public bool? IsEnabled;

	public Uri TargetUri;
}

/// <summary>
/// The EntityBase type argument is the type IEntityConverter.ConvertP returns for this request.
/// ModelBuildingRequest with ConvertO, ProjectScopedRequest with ConvertJ and LanguageRequest with
/// ConvertE pair the same way, so change the two together.
/// </summary>
internal sealed class ProjectFolderQuery : EntityBase<FolderQueryResult>
{
	public long ProjectID;

	public long FolderID;
}

internal sealed class ModelBuildingRequest : EntityBase<ResponseContext>
{
	public long ProjectID;

	public List<long> BuildingModelIds;
}

internal sealed class FolderInfo
{
	public long Id;

	public long? ParentID;

	public string Name;

	public bool CanWrite;

	public List<long> RequiredDrawingMetadata;

	public List<long> RequiredModelMetadata;
}

internal sealed class ViewBounds
{
	public double X;

	public double Y;

	public double Z;

	public double Scale;

	public bool IsLocked;
}

/// <summary>
/// None of the three lists is created here, so each stays null until assigned.
/// </summary>
internal sealed class ItemGroups<T>
{
	public List<T> Primary;

	public List<T> Secondary;

	public List<T> Tertiary;
}

internal sealed class StateChangedEventArgs : EventArgs
{
	public bool IsOpen;

	public bool IsBusy;
}

internal sealed class ImportRequest
{
	public string Title;

	public List<Entry> Items;

	public bool IsExpanded;

	public bool IsSelected;

	public ImportGroup Parent;

	public string Code;

	public bool IsEnabled;

	public bool IsHidden;
}

internal sealed class ExportInfo
{
	public string Name;

	public string Code;

	public string Description;

	public List<MappingEntry> Stages;

	public ExportOwner Owner;
}

internal sealed class LanguageEntry : ProjectNodeBase
{
	public string LanguageID;

	public string LanguageValue;

	public Dictionary<string, string> Translations;
}

[ByteFlag(2)]
[ByteArrayFlag(0)]
internal sealed class ModelNode
{
	public Part Geometry;

	public Part Material;

	public long Id;

	public double Weight;

	public int Depth;

	public int Order;

	public int Flags;

	public NodeBounds Bounds;

	/// <summary>
	/// Each node holds five plain references. Relinking one node leaves its parent and siblings
	/// pointing at the old place unless their fields are updated too.
	/// </summary>
	public ModelNode Parent;

	public ModelNode FirstChild;

	public ModelNode NextSibling;

	public ModelNode PreviousSibling;

	public ModelNode LastChild;

	public NodeMetadata Metadata;

	public ModelOwner Owner;

	internal bool IsVisible;

	internal NodeTag Tag;
}

public struct Point2D
{
	public double X;

	public double Y;
}

public sealed class SelectionChangedEventArgs : EventArgs
{
	public bool IsSelected;

	public bool IsCleared;

	public DocumentInfo Viewer;

	public string Label;
}

internal sealed class ConnectionInfo
{
	public string Host;

	public string UserName;

	public bool UseSsl;

	public bool IsTrusted;
}

internal sealed class FileUploadResult : ItemBase
{
	public List<FileRecord2> FileResponses;
}

internal sealed class UserPreferences : ProjectNodeBase
{
	public long? LatestProjectID;

	public DateTime? LastLogProjectOpen;
}

internal sealed class ProjectScopedRequest : EntityBase<ProjectScopedResult>
{
	public long ProjectID;
}

public struct Vector2D
{
	public double X;

	public double Y;
}

internal sealed class FolderTree : ProjectNodeBase
{
	public List<FolderInfo> Folders;
}

internal sealed class LanguageRequest : EntityBase<LanguageEntry>
{
	public long ProjectID;
}

internal sealed class MappingEntry
{
	public string Key;

	public double Scale;

	public int Row;

	public int Column;

	public int Width;

	public int Height;

	public double OffsetX;

	public double OffsetY;
}
