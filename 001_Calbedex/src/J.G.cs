using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using NordeBex.ClientLib.UserService;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class SessionHost
{
    private IProjectService activeDocument;

    private XmlValueValidator activeProgram;

    private readonly ApplicationStorage authClient;

    private ErrorResponseHandler requestContext;

    private ShardSelector sessionRecord;

    private UserSessionClaims sessionClaims;

    public SessionHost(SessionManager sessionManager)
    {
        string text = SessionManager.GetSessionToken();
        FileLogger.Info(StringResolver.Resolve(539602984), null);
        CadProgram cad = PluginSession.GetProgramType();
        if (SessionManager.IsAdminProject())
        {
            SetActiveDocument(new PluginApiAdapter(text, sessionManager.GetSiteContext().tfo.GetLanguage(), TimeSpan.FromMinutes(20.0)));
        }
        else
        {
            SetActiveDocument(new CadServiceClient(text, cad, sessionManager.GetSiteContext().tfo.Code, TimeSpan.FromMinutes(20.0)));
        }
        Logger.cri().crw(GetActiveDocument());
        authClient = new ApplicationStorage(StringResolver.Resolve(539603133) + sessionManager.GetSession().dxj(), sessionManager.GetSiteContext().eux());
        FileLogger.Info(StringResolver.Resolve(539602960), null);
        ResponseSessionClaims responseSessionClaims = GetAuthClient().kow(text);
        FileLogger.Info(string.Format(StringResolver.Resolve(539603068), responseSessionClaims.Result), null);
        SetSessionClaims(responseSessionClaims.Value);
        bool flag = false;
        try
        {
            if (!SessionManager.IsDemoSite())
            {
                SetSessionRecord(ShardSelector.Create(GetSessionClaims().User.Guid, text, sessionManager.GetSiteContext()));
                if (GetSessionRecord() != null)
                {
                    XmlValueValidator hostProgram = GetSessionRecord().GetHostInfo();
                    if (hostProgram != null)
                    {
                        FileLogger.Info(StringResolver.Resolve(539603036), null);
                        ApplyProgram(hostProgram);
                        flag = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringResolver.Resolve(539603169), ex);
        }
        if (!flag)
        {
            ApplyProgram(text, (EntityId)(sessionManager.GetCurrentProject() == null ? 0 : sessionManager.GetCurrentProject().tin), sessionManager.GetSiteContext().tfo.GetRegion(), cad);
        }
        SetRequestContext(new ErrorResponseHandler(ErrorResponseHandler.CreateRequestInfo(text, string.Empty), sessionManager.GetSiteContext().tfo.GetSuffix()));
        sessionManager.AddProjectChanged(delegate
        {
        });
        sessionManager.AddSessionEnded(delegate
        {
        });
    }

    public IProjectService GetActiveDocument()
    {
        return activeDocument;
    }

    private void SetActiveDocument(IProjectService value)
    {
        activeDocument = value;
    }

    public XmlValueValidator GetActiveProgram()
    {
        return activeProgram;
    }

    private void SetActiveProgram(XmlValueValidator value)
    {
        activeProgram = value;
    }

    public ApplicationStorage GetAuthClient()
    {
        return authClient;
    }

    public ErrorResponseHandler GetRequestContext()
    {
        return requestContext;
    }

    public void SetRequestContext(ErrorResponseHandler value)
    {
        requestContext = value;
    }

    private ShardSelector GetSessionRecord()
    {
        return sessionRecord;
    }

    private void SetSessionRecord(ShardSelector value)
    {
        sessionRecord = value;
    }

    private UserSessionClaims GetSessionClaims()
    {
        return sessionClaims;
    }

    private void SetSessionClaims(UserSessionClaims value)
    {
        sessionClaims = value;
    }

    public void InitializeProgram(EntityId projectKey)
    {
        FileLogger.Info(string.Format(StringResolver.Resolve(539604896), MethodBase.GetCurrentMethod()?.Name, projectKey), null);
        string token = SessionManager.GetSessionToken();
        string siteCode = SessionManager.GetSiteCode();
        CADProgramEnum program = CadProgramConverter.ToCadProgramEnum(PluginSession.GetProgramType());
        SetActiveProgram(new XmlValueValidator(token, projectKey, siteCode, program));
    }

    public void ApplyProgram(string token, EntityId projectKey, string region, CadProgram program)
    {
        FileLogger.Info(MethodBase.GetCurrentMethod()?.Name + StringResolver.Resolve(539604967), null);
        SetActiveProgram(new XmlValueValidator(token, projectKey, region, CadProgramConverter.ToCadProgramEnum(program)));
    }

    public void ApplyProgram(XmlValueValidator program)
    {
        FileLogger.Info(MethodBase.GetCurrentMethod()?.Name + StringResolver.Resolve(539604967), null);
        SetActiveProgram(program);
    }

    public void SetRequestInfo(string token, ProjectState project, string suffix)
    {
        SetRequestContext(new ErrorResponseHandler(ErrorResponseHandler.CreateRequestInfo(token, project.ItemId), suffix));
    }

    public void PrepareRequest(SessionManager sessionManager)
    {
        CadProgram cad = PluginSession.GetProgramType();
        if (SessionManager.IsAdminProject())
        {
            SetActiveDocument(new PluginApiAdapter(sessionManager.GetSession().GetKey(), sessionManager.GetSiteContext().tfo.GetLanguage(), null));
        }
        else
        {
            SetActiveDocument(new CadServiceClient(sessionManager.GetSession().GetKey(), cad, sessionManager.GetSiteContext().tfo.Code, null));
        }
    }

    public ViewUser GetCurrentUser()
    {
        return GetSessionClaims()?.User;
    }

    public List<AuthenticationMethodReferenceEnum> GetAuthMethods()
    {
        return GetSessionClaims()?.AuthenticationMethods;
    }

    public ShardSelector GetCurrentSessionRecord()
    {
        return GetSessionRecord();
    }
}
internal class ProjectDataModel
{
    private bool isLoaded;

    private string projectName;

    private string fileName;

    private bool includeHidden;

    private int revisionId;

    private ApiSession projectContext;

    private BoxCADSettings boxSettings;

    private DisplayOptions syncOptions;

    private bool hasModelFile;

    private ComponentEntry modelData;

    private bool hasDrawingFile;

    private bfu drawingData;

    private UploadManifest programSelection;

    private List<FileUploadItem> modelElements;

    private string sourceName;

    private EntityId? projectRevision;

    private EntityId? previousRevision;

    private bool hasChanges;

    private bool isVerified;

    private string importFileName;

    public List<ExportOptions2> programFiles = new List<ExportOptions2>();

    public List<LevelUserEntry> elementEntries = new List<LevelUserEntry>();

    public Dictionary<long, string> elementNames = new Dictionary<long, string>();

    public Dictionary<string, string> guidRemap = new Dictionary<string, string>();

    public bool GetIsLoaded()
    {
        return isLoaded;
    }

    public void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    public string ProjectName
    {
        get
        {
            return projectName;
        }
        set
        {
            projectName = value;
        }
    }

    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            fileName = value;
        }
    }

    public bool GetIncludeHidden()
    {
        return includeHidden;
    }

    public void SetIncludeHidden(bool value)
    {
        includeHidden = value;
    }

    public int GetRevisionId()
    {
        return revisionId;
    }

    public void SetRevisionId(int value)
    {
        revisionId = value;
    }

    public ApiSession ProjectContext
    {
        get
        {
            return projectContext;
        }
        set
        {
            projectContext = value;
        }
    }

    public BoxCADSettings BoxSettings
    {
        get
        {
            return boxSettings;
        }
        set
        {
            boxSettings = value;
        }
    }

    public DisplayOptions GetSyncOptions()
    {
        return syncOptions;
    }

    public void SetSyncOptions(DisplayOptions value)
    {
        syncOptions = value;
    }

    public bool GetHasModelFile()
    {
        return hasModelFile;
    }

    public void SetHasModelFile(bool value)
    {
        hasModelFile = value;
    }

    public ComponentEntry ModelData
    {
        get
        {
            return modelData;
        }
        set
        {
            modelData = value;
        }
    }

    public bool GetHasDrawingFile()
    {
        return hasDrawingFile;
    }

    public void SetHasDrawingFile(bool value)
    {
        hasDrawingFile = value;
    }

    public bfu DrawingData
    {
        get
        {
            return drawingData;
        }
        set
        {
            drawingData = value;
        }
    }

    public UploadManifest GetProgramSelection()
    {
        return programSelection;
    }

    public void SetProgramSelection(UploadManifest value)
    {
        programSelection = value;
    }

    public List<FileUploadItem> ModelElements
    {
        get
        {
            return modelElements;
        }
        set
        {
            modelElements = value;
        }
    }

    public string GetSourceName()
    {
        return sourceName;
    }

    public void SetSourceName(string value)
    {
        sourceName = value;
    }

    public EntityId? GetProjectRevision()
    {
        return projectRevision;
    }

    public void SetProjectRevision(EntityId? value)
    {
        projectRevision = value;
    }

    public EntityId? GetPreviousRevision()
    {
        return previousRevision;
    }

    public void SetPreviousRevision(EntityId? value)
    {
        previousRevision = value;
    }

    public bool GetHasChanges()
    {
        return hasChanges;
    }

    public void SetHasChanges(bool value)
    {
        hasChanges = value;
    }

    public bool GetIsVerified()
    {
        return isVerified;
    }

    public void SetIsVerified(bool value)
    {
        isVerified = value;
    }

    public string GetImportFileName()
    {
        return importFileName;
    }

    private void SetImportFileName(string value)
    {
        importFileName = value;
    }

    public byte[] GetModelBytes()
    {
        return Encoding.UTF8.GetBytes(ModelData.Content.tiu);
    }

    public PluginFileBase FindItemByName(string name)
    {
        return GetAllItems().Find((PluginFileBase item) => item.GetNativeFileGuid() == name);
    }

    protected virtual void OnLoaded(UploadController controller, SessionManager sessionManager, ValidationReport report, DisplayOptions options, BoxCADSettings settings)
    {
    }

    public List<PluginFileBase> GetAllItems()
    {
        return ModelData.Items.Cast<PluginFileBase>().Concat(DrawingData.tmq.Cast<PluginFileBase>()).ToList();
    }

    public List<BoxCADFile> CollectCadFiles()
    {
        List<BoxCADFile> list = new List<BoxCADFile>();
        foreach (PluginFileBase item in GetAllItems())
        {
            if (item.BoxCadFile != null)
            {
                list.Add(item.BoxCadFile);
            }
        }
        return list;
    }

    public void LoadFromRequest(UploadController controller, SessionManager sessionManager, ValidationReport report, DisplayOptions options, BoxCADSettings settings)
    {
        FileName = sessionManager.GetSession().GetKey();
        ProjectContext = sessionManager.GetSiteContext();
        SetRevisionId(sessionManager.GetCurrentProject().tin);
        SetIncludeHidden(sessionManager.GetCurrentProject().HasQaOrFreeBimAccess());
        ProjectName = sessionManager.GetCurrentProject().tiq;
        SetIsVerified(sessionManager.GetCurrentProject().GetIsArchived());
        BoxSettings = settings;
        SetSyncOptions(options);
        SetSourceName(controller.GetFolderPath());
        SetProgramSelection(controller.Service);
        LoadModelData(controller, report);
        LoadDrawingData(controller, report);
        if (options.GetLevelsAllowed())
        {
            LoadLevels(controller, report);
        }
        OnLoaded(controller, sessionManager, report, options, settings);
    }

    private void LoadModelData(UploadController controller, ValidationReport report)
    {
        ArgumentGuard.RequireNotEmpty(report.Components(), StringResolver.Resolve(539564422), StringResolver.Resolve(539567388));
        ModelElements = report.Components().Select(FileUploadItem.FromSource).ToList();
        ModelData = new ComponentEntry
        {
            Content = controller.Source
        };
        List<PluginWeb_File> list = controller.Files.Where((PluginWeb_File file) => file.IsModel()).ToList();
        List<ExportOptionsData> kappsaboveGroups = report.Configurations();
        bool useGroups = GetSyncOptions()?.GetSurroundings() ?? false;
        ModelData.Items = FileConverter.ConvertToBoxFiles(list, report.Components(), kappsaboveGroups, useGroups, GetIncludeHidden());
        SetHasChanges(controller.ShowWarnings);
        SetHasModelFile(ModelData.Items.Exists((WebFileUpload item) => item.FileAssetType == DocumentKind.Model));
        PluginWeb_File pluginWeb_File = controller.FileCache.First((PluginWeb_File file) => file.FileAssetType == DocumentKind.Model);
        ModelData.Name = pluginWeb_File.NativeCadName;
    }

    private void LoadDrawingData(UploadController controller, ValidationReport report)
    {
        bool constructionDocs = controller.Files.Exists((PluginWeb_File file) => file.IsDrawing());
        SetHasDrawingFile(constructionDocs);
        DrawingData = new bfu();
        DrawingData.SetLabels(controller.GetLookup());
        List<PluginWeb_File> list = controller.Files.Where((PluginWeb_File file) => file.IsDrawing()).ToList();
        DrawingData.tmq = FileConverter.ConvertToDrawings(list, report.Elements(), GetIncludeHidden());
        PluginWeb_DisciplineSelection pluginWeb_DisciplineSelection = controller.Service.GetSecondaryDiscipline();
        DrawingData.SetHeaderStyle(new bag(pluginWeb_DisciplineSelection?.Discipline, pluginWeb_DisciplineSelection?.ConstantValueDiscipline));
        DrawingData.SetFooterStyle(new bag(pluginWeb_DisciplineSelection?.SubDiscipline, pluginWeb_DisciplineSelection?.ConstantValueSubDiscipline));
    }

    private void LoadLevels(UploadController controller, ValidationReport report)
    {
        List<ComponentModel2> groups = controller.Groups;
        elementEntries = new List<LevelUserEntry>();
        elementNames = new Dictionary<long, string>();
        guidRemap = new Dictionary<string, string>();
        foreach (ComponentModel2 item in groups)
        {
            if (!item.GetIsDirty() && FileUtilities.HasMatchingFile(item, controller, report, null))
            {
                string code = item.tob.GetDescription();
                LevelUserEntry entry = new LevelUserEntry();
                entry.SetCode(code);
                entry.Name = item.tob.Name;
                entry.SetElevation(item.tob.tep.Value);
                entry.SetIsActive(true);
                entry.SetDescription(item.tob.GetCategory());
                entry.SetUserType(item.tob.GetUserType());
                elementEntries.Add(entry);
                elementNames[item.GetLevelId()] = code;
                if (item.tob.GetDescription() != item.Guid)
                {
                    guidRemap.Add(item.Guid, item.tob.GetDescription());
                }
            }
        }
    }
}

internal sealed class LoggingBridge
{
    private static bool loggingEnabled;

    public static bool IsLoggingEnabled()
    {
        return loggingEnabled;
    }

    public static void SetLoggingEnabled(bool value)
    {
        loggingEnabled = value;
    }

    public static void LogInfo(string value)
    {
        DrawingExporter.SetToolPath(value);
    }

    public static void LogWarning(string value)
    {
        DrawingExporter.SetDataFolder(value);
    }

    public static void SetLogWriter(Action<MethodBase, string> writer)
    {
        DrawingExporter.SetLogger(writer);
    }

    public static void StartUpload(string source, string target, Dictionary<string, string[]> items, PageSettings settings)
    {
        ExportRequest request = new ExportRequest();
        ObjectCollectionExtensions.LoadItems(request, source, items);
        PageExporter.SaveToFile(settings, request, target, false);
    }

    public static void StartUpload(List<LayoutElement> elements, List<DrawingLoader.LayerInfo> layers, string target, PageSettings settings)
    {
        ExportRequest request = new ExportRequest();
        ObjectCollectionExtensions.SetItems(request, elements, layers);
        PageExporter.SaveToFile(settings, request, target, false);
    }

    public static bool CheckItemExists(string path, List<LayoutElement> elements)
    {
        return ThumbnailHelper.CompressDocumentImages(path, elements);
    }
}
