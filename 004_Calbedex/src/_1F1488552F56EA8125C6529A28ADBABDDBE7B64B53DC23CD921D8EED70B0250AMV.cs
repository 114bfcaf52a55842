using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Exposes one file's mapping state to the mapping dialog; the id comes from IIdentifiable.
/// </summary>
public interface IFileMappingContext : IIdentifiable
{
    string GetDisplayName();
    List<ViewKind> GetFileItems();
    PropertyValueKind GetSourceType();
    bool IsMapped();
    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> GetKeyValues();
}

public interface IIdentifiable
{
    EntityId GetId();
}

internal interface IPropertyMappingSource
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueRpc_IdString> GetSourceProperties();
    List<KeyValueRpc_IdString> GetTargetProperties();
    /// <summary>
    /// Looks up the values of one property across several files of a project. An empty fileIds list
    /// asks for no files.
    /// </summary>
    List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileIds, string propertyId, EntityId projectId);
    List<KeyValueRpc_IdString> GetSavedMappings();
    List<KeyValueRpc_IdString> GetSavedUserInputMappings();
    /// <summary>
    /// Returns whether the revert took place, so callers can tell a no-op from a real reset.
    /// </summary>
    bool RevertMappingToInitialState();
}

/// <summary>
/// Each command module declares the namespace its commands are grouped under.
/// </summary>
public abstract class CommandModuleBase
{
    public abstract string CommandsNamespace
    {
        get;
    }
}

public interface IProjectCatalog
{
    List<IFileMappingContext> GetFileContexts();
    /// <summary>
    /// Gives a count for one entity id in the catalog.
    /// </summary>
    int CountFor(EntityId id);
    bool HasAccess();
    List<IFileGroupItem> GetCatalogEntries();
}

/// <summary>
/// Typed collection whose enumerator is the wrapper below, not IEnumerator&lt;T&gt;.
/// </summary>
internal interface IItemCollection<T> : IEnumerableSource
{
    IEnumeratorWrapper<T> GetEnumerator();
}

public interface IRevitExportService
{
    double GetScale();
    string GetProjectName();
    Dictionary<string, object> GetParameters();
    ModelLevel FindLevel(string name, double elevation);
    ModelLevel AddLevel(string name, double elevation);
    /// <summary>
    /// This overload takes polygons plus an X/Y offset; the one below takes raw outlines and
    /// applies no offset.
    /// </summary>
    void ExportRooms(string name, List<ModelLevel> levels, List<ModelLayer> layers, List<ModelPolygon> polygons, double height, double offsetX, double offsetY);
    void ExportRooms(string name, List<ModelLevel> levels, List<ModelLayer> layers, List<List<Point2D3>> outlines, double height);
    void ExportLevels(string name, List<ModelLayer> layers, List<ModelPolygon> polygons);
    void ExportLevels(string name, List<ModelLayer> layers, List<List<Point2D3>> outlines, double elevation);
    void ExportGroups(string name, List<ModelLayer> layers, List<List<Point2D3>> outlines);
    ModelLayerSet GetRoomLayers();
    ModelLayerSet GetLevelLayers();
    void SetOutputPath(string path);
}

public interface IFileGroupItem
{
    /// <summary>
    /// Owner and parent ids are nullable, so an item may have no owner or sit at the top level.
    /// </summary>
    EntityId? GetOwnerId();
    void SetOwnerId(EntityId? ownerId);
    List<IFileVersionInfo> GetVersions();
    string GetGroupName();
    EntityId? GetParentId();
    string GetGroupCode();
}

internal interface IAssetResolver
{
    FileKey ResolveFileKey(string fileId, long projectId);
}

/// <summary>
/// One version of a file; the upload date is nullable and may be missing.
/// </summary>
public interface IFileVersionInfo : IIdentifiable
{
    string GetVersionLabel();
    DateTime? GetUploadDate();
    KeyValueStringString GetMetadata();
}

internal interface IHierarchyNode
{
    string GetNodeName();
    /// <summary>
    /// Returns an IHierarchyNode, so calls can be chained.
    /// </summary>
    IHierarchyNode Attach(IHierarchyNode node);
    bool IsRoot();
}

internal interface IStringConverter<T>
{
    string ToText(T value);
    /// <summary>
    /// Takes object, not T, so values of any runtime type can arrive for parsing.
    /// </summary>
    T ParseValue(object value);
}

internal interface IUploadListener
{
    void OnCompleted(Parent parent);
    void OnError(string message);
}

internal interface ICustomButtonProvider
{
    PluginWeb_CustomButton GetCustomButton();
    void RunButtonAction(ExecutionContext context, List<string> fileIds);
}

internal interface ICommentBox
{
    void BoxCommentShow(EntityId id);
    void BoxCommentAdd();
}

internal interface IProgressTracker
{
    string GetTaskName();
    EntityId? GetTaskId();
    void Reset();
    void SetProgress(double progress);
    bool IsComplete();
}

internal interface IMappingResolver
{
    ExportResponse ResolveMapping(MappingRequest request, List<ContentFolder> folders);
}

public interface IFlagStore
{
    bool IsDirty();
    void SetDirty(bool value);
    bool IsLocked();
    void SetLocked(bool value);
    bool IsVisible();
    void SetVisible(bool value);
}

internal abstract class AbstractEntityStore
{
    /// <summary>
    /// The new() constraint lets Create build an empty record before Load fills it by ref.
    /// </summary>
    public abstract void Save<T>(IKeyValueStore store) where T : class, IRecordBase<T>, new();
    public abstract T Create<T>() where T : class, IRecordBase<T>, new();
    public abstract void Load<T>(ref T item) where T : class, IRecordBase<T>, new();
}

public interface IIdentityInfo
{
    long GetUserId();
    void SetUserId(long userId);
    string GetEmail();
    void SetEmail(string email);
    string GetDisplayName();
    void SetDisplayName(string displayName);
}

internal interface IEnumeratorWrapper<T> : IValueHolder, IRefreshable
{
    /// <summary>
    /// Hides the untyped IValueHolder.GetValue with a typed version; both stay callable.
    /// </summary>
    new T GetValue();
}

internal interface IPermissionSet : IAuthContext, IPageCommands
{
    string GetRoleName();
    bool CanEdit();
    bool CanView();
    bool CanAdmin();
}

/// <summary>
/// Parallel to IRevitExportService but built on ExportLevel and ExportLayer types; the two are not
/// interchangeable.
/// </summary>
public interface IRevitExporter
{
    double GetScale();
    string GetProjectName();
    void SetProjectInfo(string name, string number);
    ExportLevel FindLevel(string name, double elevation);
    /// <summary>
    /// Takes the Revit Room itself, so it runs only where the Revit API is loaded.
    /// </summary>
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<ExportLevel> levels, List<ExportLayer> layers, List<ComponentBuffer> components, double height, double offsetX, double offsetY);
    void ExportRooms(string name, List<ExportLevel> levels, List<ExportLayer> layers, List<List<Point2D3>> outlines, double height);
    void ExportLevels(string name, List<ExportLayer> layers, List<List<Point2D3>> outlines, double elevation);
    void ExportLevelSet(string name, string levelId, long elementId, double elevation, List<ExportLayer> layers, List<ComponentBuffer> components);
    ExportLayerSet GetRoomLayers();
    ExportLayerSet GetLevelLayers();
    void SetOutputPath(string path);
}

internal interface IEnumerableSource
{
    IValueHolder GetEnumeratorSource();
}

internal interface INamedItem
{
    string Name
    {
        get;
    }

    string Guid
    {
        get;
    }
}

internal interface IClashItem : INamedItem
{
    Vector3 GetLocation();
    Vector3 GetDirection();
    double GetTolerance();
    bool IsResolved();
}

internal interface IDocumentInfo
{
    string NativeCadName
    {
        get;
    }

    string Title
    {
        get;
    }

    string FileName
    {
        get;
    }

    string NativeFileGuid
    {
        get;
    }

    /// <summary>
    /// The name suggests no exception when the property is absent; check the implementation for its
    /// return value.
    /// </summary>
    PluginWeb_Property GetPropertyIfExists(EntityId id);
}

internal interface IExportHost
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings settings);
    bool CustomWindow(string title, List<string> files);
}
