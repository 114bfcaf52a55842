using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The session's project data source (ApiCacheClient): which failures of the platform's API
    /// count as the client's own error; the project picker's check of a picked project
    /// (EntryLoader); the project's file list as the project-query service reads it.
    /// </summary>
    public class SessionTests
    {
        private sealed class Session : IViewHost
        {
            public bool SignedInWithMfa;
            public IWorkspace Workspace;
            public ModuleRegistry GetViewModel() => null;
            public IWorkspace GetToolbar() => Workspace;
            public BuildConfiguration GetPanel() => new BuildConfiguration(DeploymentEnvironment.Dev);
            public ProjectAccessor GetState() => new ProjectAccessor(null);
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
            public string GetRootPath() => null;
            public DeploymentEnvironment GetOwner() => DeploymentEnvironment.None;
            public bool CanRead() => true;
            public bool CanWrite() => false;
            public bool CanDelete() => SignedInWithMfa;
            public bool CheckAccess(PluginFeature feature, bool defaultValue) => false;
            public string GetDisplayName() => string.Empty;
            public string GetDescription() => string.Empty;
        }

        /// <summary>The platform as the picker asks it: the user's sites and projects.</summary>
        private sealed class Platform : IWorkspace, IProjectApiService, IProjectDataSource
        {
            public List<UploadPayload> Sites = new List<UploadPayload>();
            public List<IIssueRecord> Projects = new List<IIssueRecord>();
            public IProjectApiService GetDocument() => this;
            public IProjectDataSource GetProjectData() => this;
            public ServerErrorHandler GetSettings() => null;
            public ConfigProvider GetLogger() => null;
            public IProjectApiService OpenDocument(BimSoftware software, string path) => this;
            public List<UploadPayload> GetAccessibleProjects() => Sites;
            public List<IIssueRecord> GetIssues() => Projects;
            public List<string> GetDisciplineNames(long projectId, ValueBox filter) => null;
            public ItemListStore GetItemList(long projectId, string name) => null;
            public List<ExportOptions4> GetItemsForProject(long projectId) => null;
            public LayoutOptions GetBuildingInfo(long projectId, long? buildingId) => null;
            public void SetToken(string token) { }
            public void UpdateUploadRecord(string fileId, long projectId, string name, CaptureType captureType, DateTime date, Statistics statistics) { }
            public FileMeta GetFileVersion(long projectId, string fileId) => null;
            public List<FileMeta> GetFileVersions(long projectId) => null;
            public List<ExportOptions4> GetModelFilesByName(long projectId, string name) => null;
            public List<TaskRecord> GetMappedEntries(long projectId, List<Annotation> annotations) => null;
            public ElementGroups CreateUploadSession(string name, List<string> fileNames, string description, long projectId, bool overwrite) => null;
            public UploadRecord3 GetBuildingModel(long projectId, string name) => null;
            public List<UploadRecord3> GetBuildingModels(long projectId, string name) => null;
            public ByteRange CreateFolder(long projectId, ElementProperties properties, string name) => null;
            public ByteRange CreateFolderFromSource(long projectId, SelectionState selection) => null;
            public List<RecordInfo2> GetFolderTree(long projectId) => null;
            public void Log(string message) { }
            public IIssueRecord GetIssue(Identifier2 id) => null;
            public List<FolderRecord> GetTags() => null;
            public List<Attachment> GetComments(long issueId) => null;
            public IDisplayOptions GetDisplayOptions(long projectId) => null;
            public ConversionOptions GetCurrentUser() => null;
            public IIssueRecord GetSelectedIssue() => null;
            public SyncState GetFilter() => null;
            public Identifier2 CreateIssue(Identifier2 id, string title) => id;
            public void DeleteIssue(Identifier2 id) { }
            public SolteNex.ItemCollectionHolder GetItemCollection(long projectId, List<ExportOptions2> options) => null;
            public ItemGroup GetPriorities(long projectId, List<ExportRequest> requests) => null;
            public void UpdateIssue(Identifier2 id, ViewFlags flags, List<TraceRecord> records, long projectId) { }
            public ReportOptions GetIssueHistory(Identifier2 id, List<ExportOptions> options) => null;
            public ExportResultCode GetRelatedIssues(Identifier2 id, List<long> ids) => ExportResultCode.Unknown;
        }

        private static IIssueRecord Project(long id, string title, long site, bool favorite)
        {
            var project = new IssueRecord();
            project.SetIssueId(id);
            project.SetTitle(title);
            project.SetAssigneeId(site);
            project.SetClosed(favorite);
            project.SetTypes(new List<PluginFeature>());
            return project;
        }

        [Fact]
        public void PickerList_JoinsProjectsToTheirSites_FavoritesFirstThenByName()
        {
            var platform = new Platform();
            platform.Sites.Add(new UploadPayload { FileName = "Zeta", FileSize = 1, Timestamp = 7, Parts = new List<ApplicationCode> { ApplicationCode.Transfer } });
            platform.Sites.Add(new UploadPayload { FileName = "Alpha", FileSize = 2, Timestamp = 8, Parts = new List<ApplicationCode> { ApplicationCode.Transfer } });
            platform.Projects.Add(Project(100, "Alpha", 8, true));   // joins the site it is assigned to
            platform.Projects.Add(Project(200, "Mid", 99, false));   // no site of its own: an entry of its own

            List<UploadItem> entries = new EntryLoader(new Session { Workspace = platform }).LoadAllEntries();

            Assert.Equal(new[] { "Alpha", "Mid", "Zeta" }, entries.Select(e => e.FileName));
            Assert.Equal(new Identifier2(100), entries[0].Key);
            Assert.True(entries[0].IsFavorite());
            Assert.Null(entries[2].Key);
        }

        [Theory]
        [InlineData(true, false, "Failure")] // a pending project to upload to needs an MFA sign-in
        [InlineData(true, true, "Success")]
        [InlineData(false, false, "Success")]
        public void PickedProject_PendingUploadProjectNeedsMfa(bool pending, bool mfa, string expected)
        {
            var project = new UploadItem(new UploadPayload { FileName = "Tower", Parts = new List<ApplicationCode> { ApplicationCode.Transfer } });
            project.SetPending(pending);

            Assert.Equal(expected, EntryLoader.ValidateEntry(new Session { SignedInWithMfa = mfa }, project).GetStatus().ToString());
            Assert.Equal(ValidationStatus.Warning, EntryLoader.ValidateEntry(new Session(), null).GetStatus());
        }

        [Theory]
        [InlineData(HttpStatusCode.BadRequest, true)]
        [InlineData((HttpStatusCode)499, true)]
        [InlineData(HttpStatusCode.InternalServerError, false)]
        [InlineData(HttpStatusCode.Redirect, false)]
        public void StatusErrorIsTheClientsOnlyFrom400To499(HttpStatusCode status, bool clientError)
        {
            Assert.Equal(clientError, ApiCacheClient.IsClientError<ProjectKey>(new HttpStatusException("failed", status)));
        }

        /// <summary>The project-query service's client, answering the file list with the platform's reply read as ApiClientBase reads one.</summary>
        private sealed class FileListReply(string json) : IEntityConverter
        {
            public FileListResponse ConvertFifth(ProjectRequest source) => JsonConvert.DeserializeObject<FileListResponse>(json);
            public UserGroupInfo ConvertFirst(UserGroupDto source) => throw new NotSupportedException();
            public FilterSet ConvertSecond(ProjectRequest3 source) => throw new NotSupportedException();
            public ProjectFileInfo ConvertThird(ProjectFile source) => throw new NotSupportedException();
            public FileOptionSetting ConvertFourth(FileOptionDto source) => throw new NotSupportedException();
            public FileHashRecord ConvertSixth(FileLink source) => throw new NotSupportedException();
            public ModelSet ConvertSeventh(FileReference source) => throw new NotSupportedException();
        }

        [Fact]
        public void ProjectFiles_AreReadFromTheListAsThePlatformAnswersIt()
        {
            // The service's own client is made from hidden strings (absent here), so the service is
            // made without its constructor and given the client.
            var service = (ProjectFileService)FormatterServices.GetUninitializedObject(typeof(ProjectFileService));
            typeof(ProjectFileService).GetField("_client", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, new FileListReply(
                "{\"FileResponses\": [{\"FileId\": \"6f9619ff-8b86-d011-b42d-00cf4fc964ff\", \"FileName\": \"A.rvt\", \"UpdatedDate\": \"2024-05-01T00:00:00\", \"DisciplineId\": 7}]}"));

            StoredItem file = Assert.Single(service.GetCategories().RequireValue());

            Assert.Equal("6f9619ff-8b86-d011-b42d-00cf4fc964ff", file.GetInfo().ToString());
            Assert.Equal("A.rvt", file.GetKey());
            Assert.Equal(new DateTime(2024, 5, 1), file.GetCreated());
            Assert.Equal(7, file.GetLength()); // the discipline that shared it
        }

        [Fact]
        public void OtherFailuresAreNotClientErrors()
        {
            Assert.False(ApiCacheClient.IsClientError<ProjectKey>(new WebException("offline")));
        }
    }
}
