/*
 * Declares the contracts and plain data holders shared across a Revit 2018 plugin: configuration
 * reads, plugin sessions and a session manager, upload and export callbacks, level and property
 * mapping, project data loading, comment and model records, a font table, and room and plan
 * export. One static class holds the native imports for the Windows credential store. Interfaces
 * are tied together by the types they pass around: ICustomButtonProvider goes through
 * IUploadCallbacks, IPluginSession through ISessionManager, and IItemCursor comes back from
 * IItemIterable. Warnings are switched off and nullable context is disabled for the whole file, so
 * no reference type here carries a nullability promise.
 */
#pragma warning disable
#nullable disable

/// <summary>
/// Typed reads for one PluginConfigKey, which can be asked for as string, bool, int or double.
/// GetCadPrograms returns an IReadOnlyList, so callers can't add or remove VersionCheck entries
/// through this contract.
/// </summary>
internal interface IPluginConfigReader {
    string GetString(Calbedex.Plugins.Core.Config.PluginConfigKey p0);
    bool GetBool(Calbedex.Plugins.Core.Config.PluginConfigKey p0);
    int GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey p0);
    double GetDouble(Calbedex.Plugins.Core.Config.PluginConfigKey p0);
    System.Collections.Generic.IReadOnlyList<VersionCheck> GetCadPrograms(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram p0);
}

internal interface IUploadCallbacks {
    void OnCustomColumnAdded(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn p0);
    void SetCustomButtonProvider(ICustomButtonProvider p0);
    void SetBusy(bool p0);
}

/// <summary>
/// Mutable holder with public fields and no initializers, so every list field starts as null and
/// readers must check before iterating. Image, Thumbnail and Screenshot share the Vector3 type and
/// can be swapped without a compiler error.
/// </summary>
internal sealed class CommentSnapshot {
    public string Title;
    public LocationImage Location;
    public Vector3 Image;
    public Vector3 Thumbnail;
    public Vector3 Screenshot;
    public double Zoom;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.ClippingPlane> ClippingPlanes;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Component> Components;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Coloring> Colorings;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Component> HiddenComponents;
    public System.Collections.Generic.List<string> Tags;
    public ViewpointData Viewpoint;
    public bool IsLocked;
}

/// <summary>
/// Session contract that is also IDisposable, so its owner is responsible for calling Dispose. The
/// Closed handlers come as a subscribe/unsubscribe pair, and a handler must be removed with the
/// same delegate instance that was added.
/// </summary>
public interface IPluginSession : System.IDisposable {
    void SubscribeClosed(System.EventHandler p0);
    void UnsubscribeClosed(System.EventHandler p0);
    string GetSessionId();
    void Initialize(Category2 p0, string p1, SessionSettings p2);
    /// <summary>
    /// The new() and BaseClientService constraints let the session construct the service itself, so
    /// any service type passed here needs a public parameterless constructor.
    /// </summary>
    void RunService < ClientServiceType > (System.Action<ClientServiceType> p0) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();
    void Disconnect();
    void SendCommands < ServiceCommandsType > (ServiceCommandsType p0) where ServiceCommandsType : CommandModule;
    void NavigateTo(System.Uri p0);
    void Refresh();
    bool IsConnected();
}

/// <summary>
/// Options is write-only: a page receives the upload job but can't return it through this
/// interface, so changes must be made on the object that was passed in. NextEnabled and SkipPage
/// are read-only and are set by the page.
/// </summary>
internal interface IWizardPage {
    App.Cad.Api.ModelUploadJob Options {
        set;
    }
    string Title {
        get;
    }
    bool NextEnabled {
        get;
    }
    bool SkipPage {
        get;
    }
    void OnEnter();
    void OnLeave();
}

/// <summary>
/// WriteLevelRows returns nothing and takes a StringBuilder from the caller, so its text goes into
/// a buffer the caller owns and must read afterwards.
/// </summary>
internal interface ILevelBuilder {
    System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelData> BuildLevels(System.Collections.Generic.List<SourceLevel> p0, LevelMappingModel p1);
    System.Collections.Generic.List<CalbedexLevel> GetLevelKeys(LevelMappingModel p0);
    System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelData> ConvertLevels(System.Collections.Generic.List<SourceLevel> p0);
    void WriteLevelRows(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelData p0, System.Collections.Generic.List<CalbedexLevel> p1, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, double>> p2, System.Text.StringBuilder p3);
}

internal interface IPropertyMapper {
    System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> ToKeyValueList(System.Collections.Generic.Dictionary<string, string> p0);
    /// <summary>
    /// Because the results are an out parameter, the language requires every implementation to
    /// assign them on each return path, even when the method returns true.
    /// </summary>
    bool ValidateChanges(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> p0, out System.Collections.Generic.List<FluentValidation.Results.ValidationResult> p1);
    System.Collections.Generic.Dictionary<string, string> ToDictionary(System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> p0);
    System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PropertyValueForFile> ToPropertyValues(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> p0);
    bool DictionariesEqual(System.Collections.Generic.Dictionary<string, string> p0, System.Collections.Generic.Dictionary<string, string> p1);
    /// <summary>
    /// ComputeChanges and ComputeDifferences have identical parameter and return types, so the
    /// argument types alone don't tell a call to one apart from a call to the other.
    /// </summary>
    System.Collections.Generic.List<EntityId> ComputeChanges(System.Collections.Generic.Dictionary<string, string> p0, System.Collections.Generic.Dictionary<string, string> p1);
    System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> FromBoxProperties(System.Collections.Generic.List<BoxProperty> p0);
    System.Collections.Generic.List<EntityId> ComputeDifferences(System.Collections.Generic.Dictionary<string, string> p0, System.Collections.Generic.Dictionary<string, string> p1);
}

/// <summary>
/// Public mutable fields let a handler write IsCancelled, Result or Message back on the same args
/// object that the raiser then reads.
/// </summary>
internal sealed class SelectionEventArgs : System.EventArgs {
    public bool IsCancelled;
    public bool IsFinal;
    public ProjectRef Result;
    public string Message;
}

/// <summary>
/// Read side of the project: each Load method returns a List. ReadProperties returns a
/// string-to-string Dictionary, and ReadBytes returns a raw byte array for one string argument.
/// </summary>
internal interface IProjectDataLoader {
    System.Collections.Generic.List<DrawingInfo> LoadFileGroups();
    System.Collections.Generic.List<IdentifiedItem> LoadItems();
    System.Collections.Generic.List<CadFileSource> LoadDocuments();
    System.Collections.Generic.List<SourceLevel> LoadLevels();
    System.Collections.Generic.List<PluginDataFlags> LoadSheets();
    string GetProjectName();
    System.Collections.Generic.List<string> LoadTags();
    string ResolvePath(string p0, string p1);
    System.Collections.Generic.Dictionary<string, string> ReadProperties(string p0);
    byte[] ReadBytes(string p0);
    System.Collections.Generic.List<DrawingInfo> LoadFileGroupsByIds(System.Collections.Generic.List<string> p0);
    string ToFileName(string p0);
}

internal interface IExportService {
    void ExportFiles(System.Collections.Generic.List<string> p0, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_UploadExportSettings p1);
    bool CustomWindow(string p0, System.Collections.Generic.List<string> p1);
}

/// <summary>
/// Instances of this interface are handed to the host through
/// IUploadCallbacks.SetCustomButtonProvider. OnButtonClicked receives an AppContext and a list of
/// strings.
/// </summary>
internal interface ICustomButtonProvider {
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetCustomButton();
    void OnButtonClicked(AppContext p0, System.Collections.Generic.List<string> p1);
}

internal interface IStateSink {
    void Apply(XmlNodeBase p0);
    void SetLabel(string p0);
}

/// <summary>
/// Manager over IPluginSession objects; it is IDisposable itself. RunService has the same
/// constraints as IPluginSession.RunService but takes the target session as an explicit argument.
/// DispatchCommands takes a session, a list of commands and a Uri.
/// </summary>
internal interface ISessionManager : System.IDisposable {
    void Attach(IPluginSession p0);
    void Reset();
    void DispatchCommands < CommandType > (IPluginSession p0, System.Collections.Generic.List<CommandType> p1, System.Uri p2) where CommandType : CommandModule;
    void Detach(IPluginSession p0);
    IPluginSession OpenSession(string p0);
    IPluginSession GetActiveSession();
    IPluginSession GetDefaultSession();
    void CloseAll();
    void RunService < ClientServiceType > (IPluginSession p0, System.Action<ClientServiceType> p1) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();
    bool IsSessionAlive(IPluginSession p0);
    void Navigate(string p0);
}

/// <summary>
/// A cursor that is also an IItemSource and an IFlushable. GetCurrent is a method, not a property,
/// and it returns the element type T0.
/// </summary>
internal interface IItemCursor<T0> : IItemSource, IFlushable {
    T0 GetCurrent();
}

/// <summary>
/// Progress listeners receive LoginInfo and status listeners receive a bool. Both OpenFile
/// overloads return LoginInfo, and the second adds a CadProgram argument.
/// </summary>
public interface IConnectionService {
    void AddProgressListener(System.EventHandler<LoginInfo> p0);
    void RemoveProgressListener(System.EventHandler<LoginInfo> p0);
    void AddStatusListener(System.EventHandler<bool> p0);
    void RemoveStatusListener(System.EventHandler<bool> p0);
    LoginInfo OpenFile(string p0, System.IntPtr p1);
    LoginInfo OpenFile(string p0, System.IntPtr p1, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram p2);
    void Close();
    System.Net.NetworkCredential GetCredentials();
}

/// <summary>
/// P/Invoke declarations for the Windows Credential Manager and CredUI. SetLastError is true on
/// each one, so after a false or error return the native code can be read with
/// Marshal.GetLastWin32Error before another native call overwrites it.
/// </summary>
internal static class NativeCredentials {
    /// <summary>
    /// Splits a full user name into user and domain parts, written into two StringBuilders that the
    /// caller allocates. The int after each builder is that builder's capacity in characters, so
    /// the builder must be created with at least that capacity. A zero result code means success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern ResultCode ParseUserName(string p0, System.Text.StringBuilder p1, int p2, System.Text.StringBuilder p3, int p4);

    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool DeleteCredential(string p0, CredType p1, int p2);

    /// <summary>
    /// On success the out pointer refers to a CREDENTIAL block allocated by the system. Read it
    /// with Marshal.PtrToStructure into CredentialData, copy out any strings or blob, and only then
    /// pass the pointer to FreeCredential. Otherwise the memory leaks, or the copies read freed
    /// memory.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool ReadCredential(string p0, CredType p1, int p2, out System.IntPtr p3);

    /// <summary>
    /// The struct is passed by reference as input only. The uint is the flags argument of
    /// CredWriteW.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool WriteCredential([System.Runtime.InteropServices.In] ref CredentialData p0, [System.Runtime.InteropServices.In] uint p1);

    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool FreeCredential([System.Runtime.InteropServices.In] System.IntPtr p0);

    /// <summary>
    /// Sequential layout with Unicode charset mirrors the native CREDENTIALW field order, so
    /// reordering, adding or retyping fields breaks marshalling. String fields are IntPtr, so the
    /// marshaller does not manage them. When writing, the caller allocates and frees them; when
    /// reading, they point into the block released by FreeCredential.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct CredentialData {
        public uint Flags;
        public CredType CredentialType;
        public System.IntPtr TargetName;
        public System.IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Size in bytes, not characters: a Unicode secret of three characters gives a blob size of
        /// 6.
        /// </summary>
        public uint CredentialBlobSize;
        public System.IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public System.IntPtr Attributes;
        public System.IntPtr TargetAlias;
        public System.IntPtr UserName;
    }
}

/// <summary>
/// Most methods take an int as their first argument. GetLevel, GetSheet, GetSummary and
/// SaveRoomRecord take a nullable int? that callers may pass as null. SaveRoomRecord and GetCounts
/// take several adjacent string parameters, so arguments must be passed in the implementation's
/// order.
/// </summary>
internal interface IProjectRepository {
    System.Collections.Generic.List<string> GetFileNames(int p0, FileFilter p1);
    ExportResult2 GetExportResult(int p0);
    LevelMappingModel GetLevel(int p0, int? p1);
    System.Collections.Generic.List<DropdownEntryModel> GetSpaces(int p0);
    ViewOptions GetSheet(int p0, int? p1);
    System.Collections.Generic.List<ProjectSummary> GetProjects();
    void RemoveFile(string p0);
    void RemoveFileRecord(string p0);
    void RegisterFile(string p0, int p1, string p2, CaptureKind p3, System.DateTime p4, FileOrigin p5);
    IndexedName GetFileRecord(int p0, string p1);
    System.Collections.Generic.List<IndexedName> GetFileRecords(int p0);
    System.Collections.Generic.List<DropdownEntryModel> GetSpacesByName(int p0, string p1);
    System.Collections.Generic.List<CalbedexLevel> GetMatchingItems(int p0, System.Collections.Generic.List<ExportRoomInfo> p1);
    AllocationResultModel CreateCadProgram(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram p0, System.Collections.Generic.List<string> p1, string p2, int p3, bool p4);
    IValueStore GetValue(int p0, string p1);
    System.Collections.Generic.List<IValueStore> GetValues(int p0, string p1);
    OptionsBase GetRoomRecord(int p0, SheetProperties p1);
    OptionsBase GetDrawingRecord(int p0, DrawingProperties p1);
    ReportData GetReport(int p0, string p1);
    System.Collections.Generic.List<IValueStore> GetAllValues(int p0);
    DocumentInfo GetDocument(int p0, string p1, string p2, int p3);
    ProjectData GetSummary(int p0, int? p1);
    OptionsBase SaveRoomRecord(System.Collections.Generic.List<ExportRoomInfo> p0, System.Collections.Generic.List<ExportContext2> p1, System.Collections.Generic.List<string> p2, int p3, int? p4, bool p5, string p6, string p7, string p8, string p9);
    ConflictInfo GetCounts(int p0, int p1, int? p2, string p3, string p4);
    void ClearCache();
}

internal interface IModelSource {
    CommandDefinition GetModelTree();
}

/// <summary>
/// Abstract adapter: T0 is what ReadFile reads from and T1 is what WriteFile writes into.
/// ConvertFile goes between PluginWeb_File and CAD_BoxFile. A concrete subclass must override all
/// three.
/// </summary>
internal abstract class FileAdapter<T0, T1> {
    public abstract Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File ReadFile(T0 p0);
    public abstract void WriteFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File p0, T1 p1);
    public abstract void ConvertFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File p0, Calbedex.Plugins.Core.RPC.CAD_BoxFile p1);
}

internal interface IWorkflowRunner {
    ProxyGeneratorBase Run(ExportOptions3 p0, System.Collections.Generic.List<ExportOptionsRecord> p1, System.Collections.Generic.List<ReportItem> p2, int p3);
}

/// <summary>
/// Glyphs are addressed by uint index. GetGlyphIndex maps a char to an index and GetChar maps back,
/// while GetKerning takes an ordered pair of indices. SetTable takes a uint and an int array, and
/// MapIndex maps one uint to another.
/// </summary>
public interface IFontTable {
    FontMetrics GetMetrics();
    bool IsLoaded();
    bool IsValid();
    double GetAscent();
    double GetAdvance(uint p0);
    BoundingBox3 GetGlyph(uint p0);
    char GetChar(uint p0);
    uint GetGlyphIndex(char p0);
    double GetKerning(uint p0, uint p1);
    double GetLineHeight(uint p0);
    System.Collections.Generic.List<System.Collections.Generic.List<Point2D2>> GetContours(uint p0);
    bool TryGetName(PathText p0, bool p1, out string p2);
    bool TryGetName(string p0, out string p1);
    void SetTable(uint p0, int[] p1);
    uint MapIndex(uint p0);
    void Reset();
}

/// <summary>
/// This is a struct, so assignment copies it. The copy still refers to the same Session, Model and
/// Commands list, so adding a command through one copy is visible through the other.
/// </summary>
internal struct SessionBundle {
    public IPluginSession Session;
    public CommandDefinition Model;
    public System.Collections.Generic.List<CommandModule> Commands;
}

internal sealed class ModelMetadata {
    public string Name;
    public string Path;
    public string Owner;
    public CadSettings Settings;
    public LayoutInfo Layout;
}

/// <summary>
/// AddItem and Commit both take a T0, which Create is the only member here that produces. AddRange
/// takes a collection of T1 directly and needs no T0.
/// </summary>
internal interface IBatchCollector<T0, T1> {
    T0 Create();
    void AddItem(T0 p0, ChangeEventArgs<T1> p1);
    void AddRange(System.Collections.Generic.ICollection<T1> p0);
    void Commit(T0 p0);
}

/// <summary>
/// The two ExportRoom overloads and the two ExportRoomSummary overloads take several unnamed
/// doubles in a row, so the argument order must match the implementation; the types won't catch a
/// swap.
/// </summary>
public interface IRoomExporter {
    double GetArea();
    string GetRoomName();
    System.Collections.Generic.Dictionary<string, object> GetRoomData();
    void SetRoomProperty(string p0, string p1);
    LabelPair CreateRoomValue(string p0, double p1);
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room p0, string p1, System.Collections.Generic.List<LabelPair> p2, System.Collections.Generic.List<RoomSegment> p3, System.Collections.Generic.List<RoomFeature> p4, double p5, double p6, double p7);
    void ExportRoom(string p0, System.Collections.Generic.List<LabelPair> p1, System.Collections.Generic.List<RoomSegment> p2, System.Collections.Generic.List<System.Collections.Generic.List<Point2D2>> p3, double p4);
    void ExportRoomSummary(string p0, System.Collections.Generic.List<RoomSegment> p1, System.Collections.Generic.List<System.Collections.Generic.List<Point2D2>> p2, double p3);
    void ExportRoomSummary(string p0, string p1, long p2, double p3, System.Collections.Generic.List<RoomSegment> p4, System.Collections.Generic.List<RoomFeature> p5);
    RoomConfig GetRoomSettings();
    RoomConfig GetRoomDefaults();
    void SetRoomLabel(string p0);
}

internal interface IPlanExporter {
    PlanResult BuildPlan(System.Collections.Generic.List<PlanSource> p0, int p1, int p2);
    void ApplyLevels(Context p0, Options2 p1, System.Collections.Generic.List<LevelRecord> p2);
    ValidationResult2 ResolvePlanIds(System.Collections.Generic.List<int> p0);
}

/// <summary>
/// ComVisible(false) keeps this interface out of COM even if the assembly is otherwise exposed to
/// COM.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public interface IDialogWindow {
    string Title {
        get;
        set;
    }
    double GetHeight();
    void SetHeight(double p0);
    System.Windows.SizeToContent GetSizeToContent();
    void SetSizeToContent(System.Windows.SizeToContent p0);
    double Width {
        get;
        set;
    }
    void SubscribeClosing(System.ComponentModel.CancelEventHandler p0);
    void UnsubscribeClosing(System.ComponentModel.CancelEventHandler p0);
    bool? GetResult();
    bool? GetDefaultResult();
    void SetResult(bool? p0);
    void Close();
    ContentHost GetContent();
}

/// <summary>
/// SplitMappings returns a tuple whose two lists have the same types that MapFiles takes as its
/// third and fourth arguments, so one call's output can be fed into the other.
/// </summary>
internal interface ILocalFileMapper {
    System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LocalFileMappingData> MapFiles(System.Collections.Generic.List<CadFileSource> p0, System.Collections.Generic.List<DrawingInfo> p1, System.Collections.Generic.List<BimModelInfo> p2, System.Collections.Generic.List<EntryGroup> p3);
    System.ValueTuple<System.Collections.Generic.List<BimModelInfo>, System.Collections.Generic.List<EntryGroup>> SplitMappings(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LocalFileMappingData> p0);
    System.Collections.Generic.List<BimModelInfo> GetFiles();
    System.Collections.Generic.List<EntryGroup> GetFolders();
}

/// <summary>
/// Node linked to other nodes through Parent, Left, Right, Sibling and Child. Each link is null
/// until assigned, so traversals must check each link before following it. IsMarked and Payload are
/// internal, while the other fields are public.
/// </summary>
internal sealed class DataNode {
    public ProjectInfo2 Source;
    public ProjectInfo2 Target;
    public long Length;
    public double Weight;
    public int Depth;
    public int Index;
    public int Rank;
    public NodeMeta Meta;
    public DataNode Parent;
    public DataNode Left;
    public DataNode Right;
    public DataNode Sibling;
    public DataNode Child;
    public LoopNode Header;
    public Contour Details;
    internal bool IsMarked;
    internal NodePayload Payload;
}

internal interface IItemIterable<T0> : IHasRoot {
    /// <summary>
    /// Returns the cursor type declared above, which also exposes the root through IHasRoot.
    /// </summary>
    IItemCursor<T0> GetEnumerator();
}

internal interface IBoxCommentPicker {
    void SelectFile(string p0);
    void SelectModel(Calbedex.Plugins.Core.RPC.BoxCommentLocationModel p0);
    Calbedex.Plugins.Core.RPC.BoxCommentLocationModel GetModel();
    string GetScreenShot();
    bool CanCreate();
}

/// <summary>
/// The handler receives a ScriptContext, an object array and a float array, and returns an untyped
/// object that the caller has to cast.
/// </summary>
internal delegate object ScriptHandler(ScriptContext p0, object[] p1, float[] p2);

/// <summary>
/// Shares its four list fields and IsLocked with CommentSnapshot, but its Viewpoint is a Section
/// rather than ViewpointData, so values can't be assigned across the two classes without
/// conversion.
/// </summary>
internal sealed class CommentPayload {
    public string Name;
    public ExportBundle Bundle;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.ClippingPlane> ClippingPlanes;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Component> Components;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Coloring> Colorings;
    public System.Collections.Generic.List<Calbedex.Plugins.Core.Comments.Models.Component> HiddenComponents;
    public bool IsLocked;
    public Section Viewpoint;
}

internal sealed class ModelGroup {
    public bool IsActive;
    public System.Collections.Generic.List<ModelMetadata> Models;
    public System.Collections.Generic.List<CommentRecord> Comments;
    public string Title;
}

internal sealed class CommentRecord {
    public string Name;
    public string Author;
    public string Status;
    public System.Collections.Generic.List<MeasurementRecord> Measurements;
    public CommentSource Source;
}

internal interface IHasRoot {
    IItemSource GetRoot();
}

/// <summary>
/// Each of the five getters takes an AuthMethod, so the caller chooses the authentication method
/// separately for each client it asks for.
/// </summary>
internal interface IShardClientFactory {
    Calbedex.ShardDiscoveryService.IPaymentAgreementClient GetPaymentAgreementClient(AuthMethod p0);
    Calbedex.ShardDiscoveryService.IObfuscatedTenderClient GetTenderClient(AuthMethod p0);
    Calbedex.ShardDiscoveryService.IProjectClient GetProjectClient(AuthMethod p0);
    Calbedex.ShardDiscoveryService.IShardClient GetShardClient(AuthMethod p0);
    Calbedex.ShardDiscoveryService.ISiteRightClient GetSiteRightClient(AuthMethod p0);
}

internal interface IPermissionManager {
    void GrantPermission(UserAccount p0, string p1);
    /// <summary>
    /// Takes an IEnumerable, so a lazily built sequence is enumerated only when the implementation
    /// iterates it.
    /// </summary>
    void GrantPermissions(UserAccount p0, System.Collections.Generic.IEnumerable<string> p1);
    bool HasPermission(string p0);
}

internal interface IDocumentInfo {
    string NativeCadName {
        get;
    }
    string Title {
        get;
    }
    string FileName {
        get;
    }
    string NativeFileGuid {
        get;
    }
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property GetPropertyIfExists(EntityId p0);
}
