using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Tests.WebBridge;
using Newtonsoft.Json.Linq;
using SolteNex;
using Xunit;
using static Calbedex.Tests.Folder009.UploadWindowFixture;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The upload window's pages: a page's call routed through RemoteCallSerializer to the command
    /// group its host registers, and on into the host, as the program joins them. The windows
    /// themselves (WPF: the upload window's ExportProvider, the sub-pages' BrowserWindow made by
    /// ClientServiceHost.RunCommands) are not made; each sub-page is followed up to its render
    /// options, whose layers are the groups its window would register.
    /// </summary>
    [Collection("StoreProvider")]
    public class UploadCommandsTests : IDisposable
    {
        // The host's Revit-side steps go through the context ThreadHelper captured (Revit's own).
        static UploadCommandsTests() => Capture(new SynchronizationContext());

        private static void Capture(SynchronizationContext revit)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(revit);
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        // As the start does (UpdateRunner): a message that cannot be rendered is logged.
        public UploadCommandsTests() => Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));

        public void Dispose() => StoreProvider.SetStoreFactory(null);

        /// <summary>Revit's thread: what is sent to it runs on a thread of its own.</summary>
        private sealed class RevitThread : SynchronizationContext
        {
            public readonly List<int> Threads = new List<int>();

            public override void Send(SendOrPostCallback d, object state)
            {
                var thread = new Thread(() => d(state));
                thread.Start();
                Threads.Add(thread.ManagedThreadId);
                thread.Join();
            }
        }

        /// <summary>The Upload model button's presenter (ElementLoader's base) with its failure and end seen.</summary>
        private sealed class Presenter : UploadPresenterBase<ModelFilter>
        {
            public int FailedOn;
            public ExportResult2 Result;
            public Presenter(UploadPluginBase plugin) : base(plugin, new SheetExporter.ViewExportStep(null)) { }
            protected override bool CheckPreconditions(out string message) { message = null; return true; }
            protected override void OnFailed(ExportResult2 result) => FailedOn = Thread.CurrentThread.ManagedThreadId;
            protected override void OnCompleted(ExportResult2 result) => Result = result;
        }

        [Fact]
        public void UploadPage_TheExportRunsOnRevitsThread()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            // Without the upload grant the load stops before the window (WPF); Run still hooks the export to the page's Upload.
            f.Store.Project.Actions = new List<PluginFeature>();
            var presenter = new Presenter(f.Open());
            presenter.Run();
            var revit = new RevitThread();
            Capture(revit);
            try
            {
                // The page's Upload (StartExport, which first logs through a hidden format) ends in the export-completed event.
                var completed = (EventHandler)typeof(UploadPluginBase).GetField("_exportCompleted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f.Window);
                completed(f.Window, EventArgs.Empty);
            }
            finally
            {
                Capture(new SynchronizationContext());
            }

            // Nothing was selected, so the context does not load and the export fails, on Revit's thread.
            Assert.Equal(ExportStatus.FAILED, presenter.Result.Status);
            Assert.Contains(presenter.FailedOn, revit.Threads);
        }

        [Fact]
        public void BuildingPage_ListsTheProjectsBuildingsAndItsCommitIsTheUploadPagesBuilding()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            var page = Page<BuildingSelectorCommands>(new BuildingSelectorHost(host, host.UploadModel()).GetRenderOptions());

            var buildings = (List<PluginWeb_Building>)Call(page, "Initialize");
            Call(page, "Commit", "{\"pluginWebBuildingCommitData\": {\"Building\": {\"BuildingId\": 11, \"BuildingBaseId\": 12, \"Name\": \"Main building\", \"IconUrl\": null}, \"BuildingModelFile\": null}}");

            Assert.Equal("Main building", Assert.Single(buildings).Name);
            Assert.Equal("Main building", Call(f.UploadPage(), "GetSelectedBuildingName"));
            Assert.Equal(12L, host.UploadModel().Target.FirstStamp);
            Assert.Equal(11L, host.UploadModel().Target.SecondStamp);
        }

        [Fact]
        public void FmBuildingPage_FindsTheLinkedBimBuildingInTheProject()
        {
            var f = new UploadWindowFixture(ApplicationCode.FM);
            var host = f.Open();
            var page = Page<BuildingSelectorFMCommands>(new FmBuildingCommand(host, host.UploadModel()).GetRenderOptions());

            var fm = (PluginWeb_FMBuilding)Call(page, "GetBuildingInBim", "{\"fmBuilding\": {\"MasterId\": 3, \"BimBuildingBaseId\": 12, \"Name\": null, \"Location\": null, \"Estate\": null, \"Address\": null, \"BimBuilding\": null}}");

            Assert.Equal("Main building", fm.BimBuilding.Name);
            Assert.Equal(new Identifier2(11), fm.BimBuilding.BuildingId);
        }

        [Fact]
        public void DisciplinePage_OffersTheModelsParametersAsTargets()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var page = Page<DisciplineMappingServiceCommands>(new DisciplineMapper(f.Open()).GetRenderOptions());

            var targets = (List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString>)Call(page, "GetTargetProperties");

            int first = DropdownBuilder.GetMinimumPropertyIndex();
            Assert.Equal(new long[] { -1, first, first - 1 }, targets.Select(t => (long)t.Key));
            Assert.Equal(new[] { "Discipline", "Phase" }, targets.Skip(1).Select(t => t.Value));
        }

        [Fact]
        public void PropertyPage_TargetsAreTheNameFormatKeysAndTheModelsFields()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            var page = Page<PropertyMappingServiceCommands>(new PropertyUploader(host).GetRenderOptions());

            var targets = (List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString>)Call(page, "GetTargetProperties");

            Assert.Equal((List<Identifier2>)Call(f.UploadPage(), "GetNameFormatKeys"), targets.Take(4).Select(t => t.Key));
            Assert.Equal(new[] { "Discipline", "Phase" }, targets.Skip(4).Select(t => t.Value));
        }

        [Fact]
        public void UploadPage_GetFolders_NestsTheProjectsFoldersAndKeepsThemOnTheSession()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            f.Store.Toolbar.Data.Folders = new List<FolderRecord> { Folder(1, null, "Plans"), Folder(2, 1, "Level 1"), Folder(3, null, "Models") };

            var folders = (List<PluginWeb_Folder>)Call(f.UploadPage(), "GetFolders");

            Assert.Equal(new[] { "Plans", "Models" }, folders.Select(x => x.Name));
            Assert.Equal("Level 1", Assert.Single(folders[0].Children).Name);
            Assert.Same(folders, host.UploadModel().GetFolders());
        }

        private static FolderRecord Folder(long id, long? parent, string name)
        {
            var folder = new FolderRecord();
            folder.SetId(new Identifier2(id));
            folder.SetParentId(parent.HasValue ? new Identifier2(parent.Value) : (Identifier2?)null);
            folder.SetName(name);
            return folder;
        }

        [Fact]
        public void IfcPage_ShowsTheSessionsConfigurationAndCommitsOnlyANamedOne()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            host.UploadModel().TryLoadSnapshot();
            host.UploadModel().ApplyDisciplineName("Coordination view");
            var page = Page<IFCConfigurationServiceCommands>(new IfcUploadController(host).GetRenderOptions());

            Assert.Equal("Coordination view", Call(page, "GetCurrentlySelectedIFCConfig"));
            Assert.Equal(false, Call(page, "CanCommit", "{\"obj\": \"\"}"));
            Assert.Equal(true, Call(page, "CanCommit", "{\"obj\": \"Reference view\"}"));
        }

        [Fact]
        public void LevelPage_OffersTheProjectsLevelsAndKeepsASyncedLevelsChoice()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            UploadSession session = host.UploadModel();
            session.Initialize(new ConfigSnapshot { FirstStamp = 12, SecondStamp = 11 }, "Main building");
            session.BuildCustomProperties(new ValidationRules(true), null, host.FileStore());
            var level = new CopiedRecord(new ViewOptions2 { Guid = "l2", Name = "Level 2" });
            level.SetElevation(3.0);
            ((GpsSyncedDateProperty)session.FindCustomProperty(p => p is GpsSyncedDateProperty)).SetItems(new List<CopiedRecord> { level });
            var projectLevel = new TaskRecord();
            projectLevel.SetTitle("Level 2");
            projectLevel.SetAmount(3.0);
            projectLevel.SetCode("p2");
            // Synced before to the project's Level 2 (new and replace options are offered only to
            // unsynced levels; their keys are hidden strings, so here they cannot be made).
            level.SetIsMapped(true);
            LevelMappingHelper.SetEntry("p2", projectLevel);
            level.SetMappedLevelCode("p2");
            f.Store.Toolbar.Api.Levels.SetPrimaryItems(new List<TaskRecord> { projectLevel });
            var page = Page<LevelMappingServiceCommands>(new LevelMappingUploader(host, new List<string>()).GetRenderOptions());

            var mappings = (List<PluginWeb_LevelMapping>)Call(page, "Initialize");

            Assert.Equal("l2", Assert.Single(mappings).Guid);
            Assert.Equal(3.0, mappings[0].Elevation);
            Assert.Equal("p2", mappings[0].CalbedexLevels.SelectedEntry.Id);
        }

        // The page's revert syncs the levels onto the drawings; a drawing whose chosen view is no
        // longer among its model view's items is left as it is.
        [Fact]
        public void LevelPage_RevertSkipsADrawingWhoseChosenViewIsGone()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var row = new ProjectInfo { Guid = "d1", Name = "Ground floor" };
            row.SetItems(new List<PluginEntry> { new PluginEntry { Guid = "e1", Name = "Plan", ItemCode = "l2" } });
            f.Models.Rows.Add(row);
            var host = f.Open();
            // The model's import, as the load takes it before its building selection (WPF).
            typeof(UploadPluginBase).GetField("_importResult", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(host, ImportResult.Load(host.FileStore()));
            UploadSession session = host.UploadModel();
            session.TryLoadSnapshot();
            session.BuildCustomProperties(new ValidationRules(true), null, host.FileStore());
            var level = new CopiedRecord(new ViewOptions2 { Guid = "l2", Name = "Level 2", Tags = new List<string> { "t1" } });
            ((GpsSyncedDateProperty)session.FindCustomProperty(p => p is GpsSyncedDateProperty)).SetItems(new List<CopiedRecord> { level });
            session.Disciplines.Lookup.Add("l2", level);
            var drawing = new PluginWeb_File { NativeFileGuid = "d1", FileAssetType = ModelType.Drawing };
            drawing.Properties.Add(new PluginWeb_Property { PropertyDefinitionMasterID = -997L, DropdownValue = new BoxPropertyDropdown { SelectedEntry = new BoxPropertyDropdownEntry { Id = "gone" } } });
            session.Files.Add(drawing);
            var page = Page<LevelMappingServiceCommands>(new LevelMappingUploader(host, new List<string>()).GetRenderOptions());

            Assert.Equal(true, Call(page, "RevertLevelMappingToLastUploadedState"));
        }

        // An id with no column before a known one: the known column's cells are still checked.
        [Fact]
        public void SetPropertiesEditable_GoesOnPastAnIdWithNoColumn()
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            UploadSession session = host.UploadModel();
            session.TryLoadSnapshot();
            var key = new Identifier2(DisciplineKeys.Discipline);
            session.ApplyLayout(new PluginWeb_UploadLayout { CustomColumns = new List<PluginWeb_CustomColumn> { new PluginWeb_CustomColumn { PropertyDefinitionMasterId = key } } });
            session.BuildCustomProperties(new ValidationRules(false), null, host.FileStore());
            var drawing = new PluginWeb_File { NativeFileGuid = "d1", FileAssetType = ModelType.Drawing };
            drawing.Properties.Add(new PluginWeb_Property { PropertyDefinitionMasterID = key, IsEditable = true });
            session.Files.Add(drawing);

            host.SetPropertiesEditable(new List<Identifier2> { new Identifier2(-123456), key }, true);

            Assert.False(drawing.GetPropertyIfExists(key).IsEditable); // the discipline column is never editable
        }
    }
}

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The upload window's surroundings for the Upload*Tests: the model's side (IDataProvider, the
    /// part RevitProjectExporter plays), the signed-in session that is also the store StoreProvider
    /// hands out, and the platform's services behind it. The host is UploadPluginBase as
    /// UploadWindowPlugin is, less its WPF window (ExportProvider).
    /// </summary>
    internal sealed class UploadWindowFixture
    {
        internal sealed class Model : IDataProvider
        {
            public List<PluginConfig> Records = new List<PluginConfig> { new PluginConfig { Guid = "m1", DisplayName = "Tower" } };
            public List<string> Names = new List<string> { "Discipline", "Phase" };
            /// <summary>Per parameter name: the value on each view or sheet, by its guid.</summary>
            public Dictionary<string, Dictionary<string, string>> Parameters = new Dictionary<string, Dictionary<string, string>>();
            public List<ProjectInfo> Rows = new List<ProjectInfo>();
            public List<ProjectInfo> GetItemsA() => Rows;
            public List<PluginData> Get3DViews() => new List<PluginData>();
            public List<PluginConfig> GetItemsC() => Records;
            public List<LinkedPluginData> GetItemsD() => new List<LinkedPluginData>();
            public List<ViewOptions2> GetItemsE() => new List<ViewOptions2>();
            public List<ProjectDataRecord> GetProjectDataRecords() => new List<ProjectDataRecord>();
            public string GetName() => "Tower.rvt";
            public List<string> GetNames() => Names;
            public string GetParameterValue(string uniqueId, string parameterName) => null;
            public Dictionary<string, string> GetParameterValues(string parameterName) => Parameters.TryGetValue(parameterName ?? string.Empty, out var values) ? values : new Dictionary<string, string>();
            public byte[] GetBytes(string name) => null;
            public List<ProjectInfo> GetItemsByNames(List<string> names) => new List<ProjectInfo>();
            public string GetSingleValue(string name) => null;
            public Dictionary<Plugin_AbstractData, string> GetLookup() => new Dictionary<Plugin_AbstractData, string>();
        }

        /// <summary>The platform's project API: buildings, stored upload records, building info.</summary>
        internal sealed class Api : IProjectApiService
        {
            public List<ExportOptions4> Buildings = new List<ExportOptions4>();
            public List<UploadRecord3> Records = new List<UploadRecord3>();
            public LayoutOptions BuildingInfo = new LayoutOptions();
            public ItemListStore Levels = new ItemListStore();
            public List<string> GetDisciplineNames(long projectId, ValueBox filter) => new List<string>();
            public ItemListStore GetItemList(long projectId, string name) => Levels;
            public List<ExportOptions4> GetItemsForProject(long projectId) => Buildings;
            public LayoutOptions GetBuildingInfo(long projectId, long? buildingId) => BuildingInfo;
            public List<UploadPayload> GetAccessibleProjects() => new List<UploadPayload>();
            public void SetToken(string token) { }
            public void UpdateUploadRecord(string fileId, long projectId, string name, CaptureType captureType, DateTime date, Statistics statistics) { }
            public FileMeta GetFileVersion(long projectId, string fileId) => null;
            public List<FileMeta> GetFileVersions(long projectId) => new List<FileMeta>();
            public List<ExportOptions4> GetModelFilesByName(long projectId, string name) => new List<ExportOptions4>();
            public List<TaskRecord> GetMappedEntries(long projectId, List<Annotation> annotations) => new List<TaskRecord>();
            public ElementGroups CreateUploadSession(string name, List<string> fileNames, string description, long projectId, bool overwrite) => null;
            public UploadRecord3 GetBuildingModel(long projectId, string name) => null;
            public List<UploadRecord3> GetBuildingModels(long projectId, string name) => Records;
            public ByteRange CreateFolder(long projectId, ElementProperties properties, string name) => null;
            public ByteRange CreateFolderFromSource(long projectId, SelectionState selection) => null;
            public List<RecordInfo2> GetFolderTree(long projectId) => new List<RecordInfo2>();
            public void Log(string message) { }
        }

        /// <summary>The project data source: here its folders.</summary>
        internal sealed class Data : IProjectDataSource
        {
            public List<FolderRecord> Folders = new List<FolderRecord>();
            public List<IIssueRecord> GetIssues() => new List<IIssueRecord>();
            public IIssueRecord GetIssue(Identifier2 id) => null;
            public List<FolderRecord> GetTags() => Folders;
            public List<Attachment> GetComments(long issueId) => new List<Attachment>();
            public IDisplayOptions GetDisplayOptions(long projectId) => null;
            public ConversionOptions GetCurrentUser() => null;
            public IIssueRecord GetSelectedIssue() => null;
            public SyncState GetFilter() => null;
            public Identifier2 CreateIssue(Identifier2 id, string title) => id;
            public void DeleteIssue(Identifier2 id) { }
            public ItemCollectionHolder GetItemCollection(long projectId, List<ExportOptions2> options) => null;
            public ItemGroup Priorities;
            public ItemGroup GetPriorities(long projectId, List<ExportRequest> requests) => Priorities;
            public void UpdateIssue(Identifier2 id, ViewFlags flags, List<TraceRecord> records, long projectId) { }
            public ReportOptions GetIssueHistory(Identifier2 id, List<ExportOptions> options) => null;
            public ExportResultCode GetRelatedIssues(Identifier2 id, List<long> ids) => ExportResultCode.Unknown;
        }

        internal sealed class Workspace : IWorkspace
        {
            public Api Api = new Api();
            public Data Data = new Data();
            public IProjectApiService GetDocument() => Api;
            public IProjectDataSource GetProjectData() => Data;
            public ServerErrorHandler GetSettings() => null;
            public ConfigProvider GetLogger() => null;
            public IProjectApiService OpenDocument(BimSoftware software, string path) => Api;
        }

        /// <summary>The signed-in session on a project; StoreProvider hands it out as the store.</summary>
        internal sealed class Session : IViewHost
        {
            public UploadItem Project;
            public Workspace Toolbar = new Workspace();
            public ModuleRegistry GetViewModel() => null;
            public IWorkspace GetToolbar() => Toolbar;
            public BuildConfiguration GetPanel() => null;
            public ProjectAccessor GetState() => new ProjectAccessor(Project);
            public void AddActivated(EventHandler<ActivationArgs> handler) { }
            public void RemoveActivated(EventHandler<ActivationArgs> handler) { }
            public void AddLoaded(EventHandler<EventArgs> handler) { }
            public void RemoveLoaded(EventHandler<EventArgs> handler) { }
            public void AddClosed(EventHandler<ItemEventArgs> handler) { }
            public void RemoveClosed(EventHandler<ItemEventArgs> handler) { }
            public void Show() { }
            public void AddChild(UploadItem item) { }
            public void RemoveChild(UploadItem item) { }
            public void Refresh() { }
            public string GetRootPath() => string.Empty;
            public DeploymentEnvironment GetOwner() => DeploymentEnvironment.None;
            public bool CanRead() => true;
            public bool CanWrite() => Project != null;
            public bool CanDelete() => false;
            public bool CheckAccess(PluginFeature feature, bool notify) => GetState().HasRole(feature);
            public string GetDisplayName() => "Ada Lovelace";
            public string GetDescription() => "ada@example.org";
        }

        private sealed class Views : IViewFactory
        {
            public IViewHost View;
            public IViewHost CreateView(IClientServiceHost host) => View;
        }

        /// <summary>UploadWindowPlugin's base with no window: the pages are served from a fixed address.</summary>
        internal sealed class Host : UploadPluginBase
        {
            public Host(IDataProvider model) : base(model) { }
            protected override IPluginContext CreatePluginContext() => null;
            protected override void OpenWindow() { }
            protected override void OnSessionEnding() { }
            public override string GetSessionId() => "https://pages.example.org";
        }

        public readonly Model Models = new Model();
        public readonly Session Store = new Session();
        public Host Window;

        /// <summary>A project of the given applications, with the upload module, on a signed-in session.</summary>
        public UploadWindowFixture(params ApplicationCode[] parts)
        {
            Store.Project = new UploadItem(new UploadPayload { FileName = "Hospital", FileSize = 42, Parts = parts.ToList() }) { Key = new Identifier2(7) };
            var building = new ExportOptions4();
            building.SetStartOffset(11);
            building.SetEndOffset(12);
            building.SetFormat("Main building");
            Store.Toolbar.Api.Buildings.Add(building);
            StoreProvider.SetStoreFactory(() => Store);
        }

        /// <summary>Makes the host as BexExport makes the upload window (CreateTool on the session).</summary>
        public Host Open()
        {
            Window = WebViewPluginBase.CreateTool<Host>(new ClientServiceHost(), new Views { View = Store }, Models);
            return Window;
        }

        /// <summary>The upload page's groups, as the host registers them for its window.</summary>
        public RemoteCallSerializer<PluginCommands, object> UploadPage()
        {
            var commands = new List<PluginCommands>();
            Window.AddCommands(ref commands);
            return SharedCommandsRoutingTests.Route(commands.OfType<Calbedex.Plugins.Core.Upload.RPC.Commands.UploadServiceCommands>().Single());
        }

        /// <summary>A sub-page's own group, as its render options list it for the window they open.</summary>
        public static RemoteCallSerializer<PluginCommands, object> Page<T>(RenderOptions options) where T : PluginCommands
        {
            return SharedCommandsRoutingTests.Route(options.GetLayers().OfType<T>().Single());
        }

        public static object Call(RemoteCallSerializer<PluginCommands, object> page, string method, string json = "{}")
        {
            return page.Invoke(method, JObject.Parse(json));
        }
    }
}
