using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// The error handler has the same Action&lt;string, Exception&gt; shape as
/// CallbackOptions.ErrorCallback, so one delegate can serve both.
/// </summary>
internal interface IOutputSink
{
	Action<string, Exception> GetErrorHandler();

	void SetErrorHandler(Action<string, Exception> handler);

	Action<string> GetInfoLogger();

	void SetInfoLogger(Action<string> logger);

	string GetLastMessage();

	void SetLastMessage(string message);

	ConfigEntry FindNode(string key);

	ConfigEntry ResolveNode(string key, string fallback, Func<string, string, ConfigEntry> resolver);

	string ReadText(ConfigEntry entry);
}

internal interface IPageSource
{
	ModelLink GetFirstPage();

	ModelLink GetLastPage();

	ModelLink GetNextPage();

	ModelLink GetPreviousPage();
}

internal interface IPluginConfigReader
{
	string ReadString(PluginConfigKey key);

	bool ReadBool(PluginConfigKey key);

	int ReadInt(PluginConfigKey key);

	double ReadDouble(PluginConfigKey key);

	IReadOnlyList<PluginVersionKey> ReadItems(ModelSourceApp app);
}

public interface IWindowHost
{
	string GetTitle();

	void SetTitle(string title);

	double GetWidth();

	void SetWidth(double width);

	SizeToContent GetSizeToContent();

	void SetSizeToContent(SizeToContent sizeToContent);

	double GetHeight();

	void SetHeight(double height);

	/// <summary>
	/// A CancelEventHandler gets CancelEventArgs, and setting Cancel to true asks that the close be
	/// stopped. RemoveClosing detaches only a delegate equal to the one added, so keep that
	/// instance rather than passing a new lambda.
	/// </summary>
	void AddClosing(CancelEventHandler handler);

	void RemoveClosing(CancelEventHandler handler);

	bool? GetDialogResult();

	bool? GetIsActive();

	void SetDialogResult(bool? result);

	void Close();

	BrowserControl GetContent();
}

internal interface IProjectContext : IPageSource
{
	ItemFile GetSession();

	CacheEntry GetSettings();

	bool IsOnline();

	long GetProjectId();
}

public interface IViewerPanel : IProjectInfo
{
	ComponentRegistry GetViewer();

	IHostServices GetToolbar();

	ConnectionSettings GetModel();

	SelectionSet GetSelection();

	/// <summary>
	/// Each Add/Remove pair relies on delegate equality. A handler is removed only by an equal
	/// delegate, and the same lambda written twice never matches.
	/// </summary>
	void AddSelectionChanged(EventHandler<SelectionChangedEventArgs> handler);

	void RemoveSelectionChanged(EventHandler<SelectionChangedEventArgs> handler);

	void AddLoaded(EventHandler<EventArgs> handler);

	void RemoveLoaded(EventHandler<EventArgs> handler);

	void AddModelChanged(EventHandler<ModelChangedEventArgs> handler);

	void RemoveModelChanged(EventHandler<ModelChangedEventArgs> handler);

	void Refresh();

	void AddCommand(DocumentInfo document);

	void RemoveCommand(DocumentInfo document);

	void Reset();
}

public interface ITreeNode
{
	EntityId GetKind();

	void SetKind(EntityId kind);

	string GetName();

	void SetName(string name);

	string GetPath();

	void SetPath(string path);

	bool GetIsVisible();

	void SetIsVisible(bool isVisible);

	bool GetIsExpanded();

	void SetIsExpanded(bool isExpanded);

	bool GetIsSelected();

	void SetIsSelected(bool isSelected);

	long? GetParentId();

	void SetParentId(long? parentId);

	List<CollabFeature> GetFeatures();

	void SetFeatures(List<CollabFeature> features);

	long? GetOwnerId();

	void SetOwnerId(long? ownerId);

	bool GetIsLocked();

	void SetIsLocked(bool isLocked);
}

public interface IItemCatalog
{
	void AddChanged(EventHandler<EventArgs> handler);

	void RemoveChanged(EventHandler<EventArgs> handler);

	string GetCaption();

	IProjectApi GetRoot();

	string GetCode();

	string GetDescription();

	List<KeyValuePair<string, ITreeNode>> GetChildren(out bool hasMore);

	void SelectById(long id);

	void SelectByName(string name);
}

internal interface IModelFactory
{
	RoomModel CreateFromRoom(RoomData room);

	Project CreateFromLevel(ProjectReference level);

	FileModel CreateFromFile(FileData file);

	ExistingFileReference CreateFromSheet(SheetData sheet);

	FileUploadResult CreateFromView(ViewData view);

	GroupModel CreateFromGroup(FileReference group);

	DownloadableFile CreateFromElement(ElementData element);
}

internal interface ISettingsStore
{
	void SaveSetting(string key, FileMetadata metadata);

	FileMetadata LoadSetting(string key);

	void DeleteSetting(string key);
}

public interface IViewFactory
{
	IViewerPanel CreateViewer(IPluginHost host);
}

public interface IViewRegistry
{
	void Register(IViewerPanel panel);

	void Unregister();
}

/// <summary>
/// For the request types in DataModels, each result is the type their EntityBase base names. For
/// example, ConvertP turns a ProjectFolderQuery into a FolderQueryResult.
/// </summary>
internal interface IEntityConverter
{
	SiteRights ConvertA(SiteRightsRecord record);

	UserProjectAccess ConvertB(UserAccessRequest request);

	ProjectReference2 ConvertC(ProjectReferenceRequest request);

	FolderTree ConvertD(ProjectOptionsRequest request);

	LanguageEntry ConvertE(LanguageRequest request);

	SheetList ConvertF(SheetListRequest request);

	UserPreferences ConvertG(PreferencesRequest request);

	ProjectErrorResult ConvertH(ProjectError error);

	StageInfo ConvertI(StageRequest request);

	ProjectScopedResult ConvertJ(ProjectScopedRequest request);

	ProjectContext ConvertK(ProjectDataRequest request);

	LinkInfo ConvertL(LinkRequest request);

	MetadataInfo ConvertM(MetadataRequest request);

	TemplateInfo ConvertN(TemplateRequest request);

	ResponseContext ConvertO(ModelBuildingRequest request);

	FolderQueryResult ConvertP(ProjectFolderQuery query);
}

public interface IXmlAttachmentReader
{
	byte[] ReadBytes(XElement element, string name);

	Stream ReadStream(XElement element, string name);
}

internal interface ICommitter<TItem, TState>
{
	void Commit(TItem item);

	bool CanCommit(TItem item);

	TState Initialize();
}

public interface IProjectApi
{
	List<ITreeNode> GetNodes();

	ITreeNode GetNode(EntityId id);

	List<TreeNodeInfo> GetItems();

	List<DirectoryNode> GetDirectories(long projectId);

	IFlagStore GetLink(long projectId);

	ProjectSettings GetSettings();

	ITreeNode GetRootNode();

	EntryInfo GetUser();

	EntityId CreateNode(EntityId parentId, string name);

	void DeleteNode(EntityId id);

	FileNode GetFileNode(long projectId, List<FileFilter> filters);

	SheetCollection GetSheets(long projectId, List<SheetFilter> filters);

	void UploadDocument(EntityId parentId, DocumentUpload document, List<UploadPart> parts, long size);

	QueryParameters GetFiles(EntityId parentId, List<FileQuery> queries);

	ModelCollection GetModels(EntityId parentId, List<long> modelIds);
}

public interface IProjectRepository
{
	List<string> GetNames(long projectId, NameFilter filter);

	ProjectItem GetByName(long projectId, string name);

	List<BimBuilding> GetList(long projectId);

	RepositoryEntry GetEntry(long projectId, long? entryId);

	List<SiteInfo> GetSites();

	void Delete(string id);

	void Save(string id, long projectId, string name, SourceKind kind, DateTime timestamp, ScalarBlock data);

	StoredRecord Find(long projectId, string id);

	List<StoredRecord> FindAll(long projectId);

	List<BimBuilding> GetMatches(long projectId, string text);

	List<LevelInfo> GetMapped(long projectId, List<LevelQuery> levels);

	PageStore Create(string name, List<string> items, string owner, long projectId, bool isShared);

	RepositoryItem GetItem(long projectId, string id);

	List<RepositoryItem> GetItems(long projectId, string id);

	ImportResult Import(long projectId, ImportSource source, string name);

	ImportResult ImportFrom(long projectId, ImportPackage package);

	List<HistoryEntry> GetHistory(long projectId);
}

public interface IClientSession : IDisposable
{
	void AddExpired(EventHandler handler);

	void RemoveExpired(EventHandler handler);

	string GetToken();

	void Connect(HostEnvironment environment, string token, CallbackOptions options);

	/// <summary>
	/// The constraint requires a BaseClientService subtype with a public parameterless constructor.
	/// The service is handed to the callback instead of being returned.
	/// </summary>
	void GetService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

	void Disconnect();

	void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandModuleBase;

	void SetEndpoint(Uri endpoint);

	void Reconnect();

	bool IsConnected();

	/// <summary>
	/// nint is pointer-sized, which is 64 bits in a 64-bit process. Keeping the handle in an int
	/// would truncate it.
	/// </summary>
	nint GetHandle();

	void SetHandle(nint handle);
}

/// <summary>
/// The constraint ties T to the implementing record type itself, which must be a class with a
/// public parameterless constructor.
/// </summary>
internal interface IRecordBase<T> where T : class, IRecordBase<T>, new()
{
	void Load(AbstractEntityStore store);

	void Store(AbstractEntityStore store);
}

internal interface IUserSession : IAuthContext, ISessionInfo
{
	DateTime GetExpiry();
}

internal interface ILogWriter
{
	void WriteLine(string line);
}

internal interface IMappingBuilder
{
	List<PluginWeb_LevelMapping> BuildMapping(List<RevitLevel> levels, List<LevelInfo> targets);

	/// <summary>
	/// offsets is a list of pairs, not a dictionary, so a key may appear twice and the order is
	/// kept. BuildReport returns the builder itself, so the caller can append more before calling
	/// ToString.
	/// </summary>
	StringBuilder BuildReport(List<PluginWeb_LevelMapping> mappings, List<LevelInfo> targets, List<KeyValuePair<string, double>> offsets);
}

public interface IProjectInfo
{
	string GetProjectName();

	ProjectStage GetStage();

	bool GetIsActive();

	bool GetIsArchived();

	bool GetIsShared();

	bool HasFeature(CollabFeature feature, bool defaultValue);

	string GetRegion();

	string GetOwner();
}

internal interface IRefreshable
{
	void Refresh();
}

internal interface IColumnWriter
{
	void WriteColumn(PluginWeb_CustomColumn column);

	void WriteRow(ICustomButtonProvider provider);

	void SetHeaderVisible(bool isVisible);
}

public interface IUploadSession : IDisposable
{
	void SetError(ErrorFactory.FormattedError error);

	void SetFileName(string fileName);

	void Finish();

	void SetCompressed(bool isCompressed);
}

internal interface IMappingSource
{
	MappingResult BuildMapping(List<MappingInput> inputs);

	MappingData LoadMapping(List<long> ids);
}

public interface ICharacterMap
{
	RouteRequest GetFont();

	bool GetIsBold();

	bool GetIsItalic();

	double GetSize();

	double GetWidth(uint glyph);

	BoundingBox2 GetGlyph(uint glyph);

	/// <summary>
	/// Glyphs are addressed by uint, but a char is one UTF-16 unit. GetChar and GetCode therefore
	/// cannot carry a character above U+FFFF, since that needs a surrogate pair.
	/// </summary>
	char GetChar(uint glyph);

	uint GetCode(char character);

	double GetKerning(uint left, uint right);

	double GetAdvance(uint glyph);

	List<List<Point2D3>> GetLines(uint glyph);

	/// <summary>
	/// Under the Try pattern, read name only when the call returns true. An out parameter is still
	/// assigned on false, but that value carries no result.
	/// </summary>
	bool TryGetName(TextElement element, bool useFallback, out string name);

	bool TryGetValue(string key, out string value);

	void FillIndices(uint glyph, int[] indices);

	uint GetGlyphIndex(uint code);

	void Clear();
}

internal interface IStageBuilder
{
	GeneratorBase BuildStage(StageTemplate template, List<ImportRequest> requests, List<Entry> entries, int index);
}

public interface IDeliveryConfig
{
	string GetHost();

	string GetAccount();

	string GetToken();

	string GetEndpoint();

	bool GetIsEnabled();

	bool GetIsDebug();

	ModelLink GetPath(string name);

	ModelLink GetBackupPath(string name);

	ModelLink GetTempPath(string name);

	bool HasKey(string key);

	List<string> GetKeys(string prefix);
}

internal interface IValueHolder
{
	bool HasValue();

	object GetValue();

	void Reset();
}

/// <summary>
/// IEquatable does not change GetHashCode. An implementer that defines equality must give equal
/// identifiers equal hash codes, or dictionaries and hash sets will miss them.
/// </summary>
internal interface IIdentifier : IEquatable<IIdentifier>
{
	string GetName();

	IReadOnlyList<string> GetParts();

	IIdentifier GetParent();

	IIdentifier GetRoot();

	bool IsEmpty();
}

internal interface IClashService
{
	List<ClashTests> GetClashTests();

	void Refresh();

	ClashTestModel GetClashTest(string id);

	List<ClashResultModel> GetClashResults(string testId, int offset, int count);

	void SetStatus(string resultId, string status);
}

public interface IPluginHost : IDisposable
{
	void Attach(IClientSession session);

	void Detach();

	void RunCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri endpoint) where CommandType : CommandModuleBase;

	void Remove(IClientSession session);

	IClientSession GetSession(string name);

	IClientSession GetCurrentSession();

	IClientSession GetDefaultSession();

	void Reset();

	/// <summary>
	/// This has the same constraint as IClientSession.GetService, with the session passed
	/// explicitly.
	/// </summary>
	void GetService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

	bool IsAttached(IClientSession session);

	void SetName(string name);

	nint GetHandle();
}

public interface IDeliveryDetails
{
	string DeliveryName2 { get; set; }

	string DeliveryDescription { get; set; }

	DeliveryType DeliveryType2 { get; set; }

	List<string> Recipients { get; set; }
}

internal interface IKeyValueStore
{
	/// <summary>
	/// The value travels as object, so a value type is boxed and must be unboxed to its exact type.
	/// An int read back as long throws InvalidCastException.
	/// </summary>
	object GetValue();

	void SetValue(object value);
}

internal interface IProjectDataSource
{
	List<DataItem> GetItemsA();

	List<DataRecord> GetItemsB();

	List<SourceFile> GetItemsC();

	List<PluginSettings> GetItemsD();

	List<ProjectSetting> GetItemsE();

	List<PluginDataOptions> GetItemsF();

	string GetTitle();

	List<string> GetNames();

	string GetValue(string section, string key);

	Dictionary<string, string> GetDictionary(string section);

	byte[] GetBytes(string key);

	List<DataItem> GetItemsByName(List<string> names);

	string GetText(string key);

	Dictionary<Plugin_AbstractData, string> GetDataMap();
}

internal interface IDataLoader<TItem, TKey>
{
	TItem Create();

	void Load(TItem item, ViewRequest<TKey> request);

	void LoadAll(ICollection<TKey> keys);

	void Unload(TItem item);
}

internal interface IFileUploader
{
	void Upload(byte[] data, string fileName, string contentType, string target);

	/// <summary>
	/// offset and totalSize are long, so files larger than int.MaxValue bytes (2,147,483,647, about
	/// 2 GB) can be described. An int would overflow at that size.
	/// </summary>
	void UploadChunk(byte[] data, string fileName, string contentType, long offset, long totalSize, string target);
}

internal interface IBackgroundJobs
{
	void Schedule(string name, Action action);

	void ScheduleOnce(string name, Action action);

	void Cancel();
}

internal interface IAuthContext
{
	FileKey GetCredentials();

	string GetName();

	string GetEmail();
}

internal interface IAsyncFactory<T>
{
	Task<T> CreateAsync();
}

internal interface IPageCommands
{
	ModelLink GoToFirst();

	ModelLink GoToPrevious();

	ModelLink GoToNext();
}

internal interface IPermissionChecker
{
	void Grant(PermissionScope scope, string permission);

	void GrantMany(PermissionScope scope, IEnumerable<string> permissions);

	bool IsGranted(string permission);
}
