using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using Calbedex.Tests.Start;
using Calbedex.Tests.WebBridge;
using Newtonsoft.Json.Linq;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The collaboration pages: their calls routed to the command groups their hosts register, the
    /// shared models' status and actions on a Revit model (the stand-in). The hosts are made the
    /// way the Collab button makes its window (CreateTool
    /// on a session), with a session and a platform standing in; their WPF windows are not.
    /// </summary>
    [Collection("Dialogs")]
    public class CollabCommandsTests
    {
        static CollabCommandsTests()
        {
            // Revit calls go through the context ThreadHelper captured (Revit's own, in the host).
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        private sealed class Session : IViewHost
        {
            public UploadItem Project;
            public ModuleRegistry GetViewModel() => null;
            public IWorkspace GetToolbar() => null;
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
            public DeploymentEnvironment GetOwner() => default;
            public bool CanRead() => true;
            public bool CanWrite() => true;
            public bool CanDelete() => false;
            public bool CheckAccess(PluginFeature feature, bool defaultValue) => defaultValue;
            public string GetDisplayName() => string.Empty;
            public string GetDescription() => string.Empty;
        }

        private sealed class Views : IViewFactory
        {
            public IViewHost View;
            public IViewHost CreateView(IClientServiceHost host) => View;
        }

        /// <summary>The platform's side: its shared models, their hashes and their download.</summary>
        private sealed class Platform : IProjectDataService
        {
            public readonly Dictionary<Identifier, string> Hashes = new Dictionary<Identifier, string>();
            public List<ValueBinding> Shared = new List<ValueBinding>();
            public List<FileSource> Local = new List<FileSource>();
            public Func<Identifier, OperationResult2> Download = id => new OperationResult2(id.ToString(), true);
            public Result2<string> GetDisplayName(Identifier identifier) => Hashes[identifier];
            public Result2<string> GetNameByKey(string key) => Result2<string>.CreateMissing(key);
            public Result2<List<ValueBinding>> GetAllCategories() => Shared;
            public Result2<List<FileSource>> GetAllLevels() => Local;
            public OperationResult2 GetDetails(Identifier identifier) => Download(identifier);
            public OperationResult2 UploadFile(IUploadTarget target) => new OperationResult2(target.GetTargetName(), true);
            public Identifier CreateEntry(string name, long parentId) => default;
        }

        internal sealed class SharedModelsHost : CollabHost
        {
            public List<PluginCommands> Commands;
            public SharedModelsHost(IProjectDataService client) => Client = client;
            protected override void AddOwnCommands(ref List<PluginCommands> commands)
            {
                base.AddOwnCommands(ref commands);
                Commands = commands;
            }
            protected override IPluginContext CreateSessionState() => null;
            protected override void OpenWindow() { }
            protected override void OnSessionEnding() { }
        }

        private static T Open<T>(UploadItem project, params object[] args) where T : WebViewPluginBase
        {
            return WebViewPluginBase.CreateTool<T>(new ClientServiceHost(), new Views { View = new Session { Project = project } }, args);
        }

        private static UploadItem Project(params ApplicationCode[] licensed)
        {
            return new UploadItem(new UploadPayload { FileName = "Hospital", FileSize = 42, Parts = licensed.ToList() });
        }

        private static RemoteCallSerializer<PluginCommands, object> Page(List<PluginCommands> commands, Type group)
        {
            return SharedCommandsRoutingTests.Route(commands.Single(c => c.GetType() == group));
        }

        /// <summary>
        /// A project with shared models A and B, A listed among the local files but not downloaded
        /// yet. Models are linked into the active document through RevitLinkManager. A kept file's
        /// hash is computed through hidden strings (no text here), so the cases below compare none.
        /// </summary>
        private sealed class SharedProject
        {
            public readonly Platform Platform = new Platform();
            public readonly UIApplication App = RevitModel.Open();
            public readonly RevitLinkManager Links;
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "CalbedexCollab" + Guid.NewGuid().ToString("N"));
            public readonly Identifier A = new Identifier(Guid.NewGuid()), B = new Identifier(Guid.NewGuid());

            public SharedProject()
            {
                Directory.CreateDirectory(Folder);
                Links = new RevitLinkManager(App);
                Platform.Shared.Add(Model(A, "A.rvt", 7));
                Platform.Shared.Add(Model(B, "B.rvt", 8));
                Platform.Local.Add(Platform.Shared[0].GetRecordBody());
            }

            public string PathOf(Identifier id) => Path.Combine(Folder, id + ".rvt");

            private ValueBinding Model(Identifier id, string name, long discipline)
            {
                Platform.Hashes[id] = "hash-" + name;
                var record = new ExportRecord(id, name, new DateTime(2024, 5, 1), Platform);
                return new ValueBinding(record, new FileSource(id, name, PathOf(id), Links), discipline);
            }
        }

        [Fact]
        public void SharedModelsPage_ListsTheLocallyKeptSharedModels()
        {
            var project = new SharedProject();
            var host = Open<SharedModelsHost>(Project(), project.Platform);

            var files = (List<PluginWeb_LinkedFile>)Page(host.Commands, typeof(CollabSharedModelsCommands)).Invoke("GetAllLocalFiles", new JObject());

            Assert.Equal(project.A.ToString(), Assert.Single(files).FileId);
            Assert.Equal("A.rvt", files[0].Name);
            Assert.Equal("7", files[0].DisciplineId);
            Assert.Contains(host.Commands, c => c is WebViewSharedCommands);
        }

        [Fact]
        public void DownloadPage_ListsEveryModelButNoDisciplinesWithoutTheProjectService()
        {
            var project = new SharedProject();
            var host = Open<SharedModelsHost>(Project(), project.Platform);
            var page = SharedCommandsRoutingTests.Route(new CollabDownloadAdapter(host).GetRenderOptions().GetLayers()
                .Single(c => c is Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend.CollabDownloadCommands));

            var files = (List<PluginWeb_LinkedFile>)page.Invoke("GetAllLinkedFiles", new JObject());
            var disciplines = (List<PluginWeb_UserGroupInfo>)page.Invoke("GetAllCollabDisciplines", new JObject());

            Assert.Equal(new[] { "A.rvt", "B.rvt" }, files.Select(f => f.Name));
            Assert.Empty(disciplines);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SharedModelStatus_AModelNotKeptLocallyNeedsADownloadAndIsRemovableOnlyWhenLinked(bool linked)
        {
            var project = new SharedProject();
            if (linked)
            {
                project.Links.ResolvePath(project.PathOf(project.A));
            }

            var status = new PluginWeb_LinkedFile(project.Platform.Shared[0]);

            Assert.Equal(LinkedFileStatus.Synced, status.Status);
            Assert.Equal(linked, status.CanRemove);
        }

        [Fact]
        public void DownloadPage_FetchesTheChosenMissingFilesThenLinksThem()
        {
            var project = new SharedProject();
            project.Platform.Download = id =>
            {
                File.WriteAllText(project.PathOf(id), "v1");
                return new OperationResult2(id.ToString(), true);
            };
            var host = Open<SharedModelsHost>(Project(), project.Platform);
            host.GetLinkedFiles();
            var page = SharedCommandsRoutingTests.Route(new CollabDownloadAdapter(host).GetRenderOptions().GetLayers()
                .Single(c => c is Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend.CollabDownloadCommands));

            var one = (OperationResult2)page.Invoke("DownloadFileFromProjectFileBrowser", new JObject { ["fileKey"] = project.A.ToString() });
            var all = (Dictionary<Identifier, OperationResult2>)page.Invoke("DownloadFilesFromProjectFileBrowser", new JObject { ["fileKeys"] = new JArray(project.B.ToString()) });

            Assert.True(one.Success);
            Assert.True(all[project.B].Success);
            Assert.True(project.Links.Exists(project.PathOf(project.A)));
            Assert.True(project.Links.Exists(project.PathOf(project.B)));
        }

        [Fact]
        public void DownloadAndLink_AFailedDownloadLinksNothing()
        {
            var project = new SharedProject();
            project.Platform.Download = id => new OperationResult2(id.ToString(), false, "offline");
            var host = Open<SharedModelsHost>(Project(), project.Platform);
            host.GetLinkedFiles();

            OperationResult2 result = host.GetFileDetails(project.A);

            Assert.Equal("offline", result.Message);
            Assert.False(project.Links.Exists(project.PathOf(project.A)));
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void RemovingAModelFile_IsRefusedWhileAnotherProjectLinksIt(bool otherProject, bool removed)
        {
            var project = new SharedProject();
            string file = project.PathOf(project.A);
            var store = new MetadataStore();
            store.SetSetting(file, new ModelIdentity { FileId = project.A, Name = "A.rvt", Hash = "h" });
            project.Links.ResolvePath(file);
            if (otherProject)
            {
                ModelIdentity identity = store.GetSetting(file);
                identity.LinkedModelGuids.Add("other-project");
                store.SetSetting(file, identity);
            }
            var host = Open<SharedModelsHost>(Project(), project.Platform);
            host.GetLinkedFiles();
            File.WriteAllText(file, "v1");

            OperationResult2 result = host.GetFileData(project.A);

            Assert.Equal(removed, result.Success);
            Assert.Equal(removed, !File.Exists(file));
            Assert.Equal(removed, store.GetSetting(file) == null);
            Assert.Equal(!removed, project.Links.Exists(file));
        }

        [Fact]
        public void GetFileOutOfTheCache_IsAFailure()
        {
            var host = Open<SharedModelsHost>(Project(), new Platform());

            Assert.False(host.GetFileInfo(new Identifier(Guid.NewGuid())).Success);
        }
    }
}
