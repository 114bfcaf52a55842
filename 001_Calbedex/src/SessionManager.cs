/*
 * Keeps one process-wide session and exposes it through static accessors. OpenSession creates the
 * instance lazily, and Initialize logs in through StoreGateway, builds the site context and
 * SessionHost, and raises the Initialized and SiteChanged events. LoadProject then picks the
 * last-used project and configures the host for a site (FM access) or offline (QA/FreeBim access)
 * project. Most static accessors check IsInstanceCreated first and return null, empty, false or a
 * default when there is no session. A logout from StoreGateway runs Release, then EndSession,
 * which clears the static instance so the next OpenSession starts from scratch. SwitchProject
 * later replaces the current project, repeats the same host setup and raises ProjectChanged.
 */
using NordeBex.ClientLib.UserService;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

internal sealed class SessionManager
{
    /// <summary>
    /// Null means no session exists. It is set back to null by EndSession and whenever OpenSession
    /// fails to initialize or load a project.
    /// </summary>
    private static Lazy<SessionManager> instance;

    private ConfigChangedEventArgs session;

    private ViewUser user;

    /// <summary>
    /// Set to true only when OpenSession built a new instance and loaded a project, and to false
    /// when an instance already existed. A new open from a SessionPlugin caller leaves it
    /// unchanged.
    /// </summary>
    private static bool isNewlyCreated;

    private ApiSession siteContext;

    private SessionHost pluginHost;

    private ProjectState currentProject;

    private event EventHandler<EventArgs> SessionEnded;

    private event EventHandler<ContextEventArgs> SiteChanged;

    private event EventHandler<EventArgs> Initialized;

    private event EventHandler<ExportEventArgs> ProjectChanged;

    /// <summary>
    /// Wraps construction in a Lazy, so the SessionManager itself is built on the first read of
    /// Value. Later calls reuse it until something sets instance back to null.
    /// </summary>
    private static SessionManager GetInstance()
    {
        if (!IsInstanceCreated())
        {
            instance = new Lazy<SessionManager>(() => new SessionManager());
        }

        return instance.Value;
    }

    public ConfigChangedEventArgs GetSession()
    {
        return session;
    }

    private void SetSession(ConfigChangedEventArgs value)
    {
        session = value;
    }

    public ViewUser GetUser()
    {
        return user;
    }

    private void SetUser(ViewUser value)
    {
        user = value;
    }

    /// <summary>
    /// Returns an empty string rather than null when there is no session.
    /// </summary>
    public static string GetSessionToken()
    {
        if (IsInstanceCreated())
        {
            return GetInstance().GetSession().GetKey();
        }

        return string.Empty;
    }

    public static bool IsInstanceCreated()
    {
        return instance != null;
    }

    /// <summary>
    /// Does nothing without an instance. EndSession nulls the static instance, and only after that
    /// is the plugin config cache reset.
    /// </summary>
    public static void Release()
    {
        if (IsInstanceCreated())
        {
            GetInstance().EndSession();
            PluginConfigCache.Reset();
        }
    }

    /// <summary>
    /// Returns false when login yields no session or an empty key, and OpenSession then discards
    /// the instance. The logged-out handler is attached only after a successful login, matching the
    /// removal in EndSession. The site context must be stored before RaiseSiteChanged, because that
    /// method reads the site address from it.
    /// </summary>
    private bool Initialize()
    {
        SetSession(StoreGateway.GetCurrentState().Login(StringResolver.Resolve(539605707), Process.GetCurrentProcess().MainWindowHandle));
        if (GetSession() == null || string.IsNullOrEmpty(GetSession().GetKey()))
        {
            return false;
        }

        StoreGateway.GetCurrentState().AddLoggedOut(OnLoggedOut);
        var context = new ApiSession(EnvironmentParser.ParseEnvironment(GetSession()));
        SetSiteContext(context);
        var host = new SessionHost(this);
        SetPluginHost(host);
        SetUser(host.GetCurrentUser());
        RaiseInitialized();
        RaiseSiteChanged();
        ValidationLanguageManager.Register();
        ActionRunner.Initialize();
        StoreGateway.Attach(this);
        FileLogger.Info(StringResolver.Resolve(539610167), null);
        return true;
    }

    /// <summary>
    /// Needs the site context and plugin host that Initialize sets, and the guards enforce this.
    /// Returns false only when no ready project results, and OpenSession then discards the whole
    /// instance.
    /// </summary>
    private bool LoadProject(ISessionManager sessionManager)
    {
        ArgumentGuard.RequireNotNull(GetSiteContext(), StringResolver.Resolve(539610124), StringResolver.Resolve(539610236));
        ArgumentGuard.RequireNotNull(GetPluginHost(), StringResolver.Resolve(539607957), StringResolver.Resolve(539607942));
        try
        {
            // During the first load the current project is still null here, so IsAdminProject is
            // true. LoadAvailableProjects therefore queries through PluginApiAdapter on this path.
            SetCurrentProject(LoadLastProject());
            if (GetCurrentProject() != null)
            {
                // A loaded project is dropped if it fails the CadModuleFilter validation. It is
                // also dropped if it has QA/FreeBim access, requires MFA and the user is not
                // MFA-authenticated. The && terms bind tighter than ||.
                if (!ValidationExtensions2.ValidateSingle(new CadModuleFilter(), GetCurrentProject()).IsValid || GetCurrentProject().HasQaOrFreeBimAccess() && GetCurrentProject().GetMfaRequired() && !IsMfaAuthenticated())
                {
                    SetCurrentProject(null);
                }
            }
        }
        catch (XmlApiClientBase.NetworkFault timeoutException)
        {
            FileLogger.Error(StringResolver.Resolve(539607840), timeoutException);
        }
        catch (XmlApiClientBase.CancelError responseException)
        {
            FileLogger.Error(StringResolver.Resolve(539607901), responseException);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539607696), exception);
        }

        // With no project left, control passes to SessionPlugin.Start with the same sessionManager
        // before readiness is checked again.
        if (!HasCurrentProject())
        {
            FileLogger.Trace(StringResolver.Resolve(539607772), null);
            SessionPlugin.Start(sessionManager);
            FileLogger.Trace(StringResolver.Resolve(539607580), null);
        }

        // A project is ready only if it has FM access and a non-empty ItemId, or QA/FreeBim access
        // and a ProjectId. Otherwise the project is cleared and the open fails.
        if (!IsProjectReady())
        {
            FileLogger.Info(StringResolver.Resolve(539607648), null);
            SetCurrentProject(null);
            return false;
        }

        // The site and offline checks are independent, so a project reporting both kinds of access
        // goes through both blocks. Each block ends by recomputing the archived flag after
        // ConfigureRequest.
        if (IsSiteProject())
        {
            FileLogger.Info(string.Format(StringResolver.Resolve(539607427), GetCurrentProject()?.ItemId, GetCurrentProject()?.SiteId), null);
            GetPluginHost().SetRequestInfo(GetSession().GetKey(), GetCurrentProject(), GetSiteContext().Layout.GetSuffix());
            ConfigureRequest();
            if (GetCurrentProject() != null)
            {
                GetCurrentProject().SetIsArchived(ResolveIsArchived(GetCurrentProject(), GetPluginHost()));
            }
        }

        // InitializeProgram runs only when a ProjectId exists. The update run and ConfigureRequest
        // happen either way.
        if (IsOfflineProject())
        {
            FileLogger.Info(string.Format(StringResolver.Resolve(539607498), GetCurrentProject()?.ProjectId, GetCurrentProject()?.SiteId), null);
            ProjectState project = GetCurrentProject();
            if (project != null && project.ProjectId.HasValue)
            {
                GetPluginHost().InitializeProgram(GetCurrentProject().ProjectId.Value);
            }

            UpdateRunner.ExecuteWithLogging(GetSession().GetKey(), GetPluginHost().GetActiveProgram(), false);
            ConfigureRequest();
            if (GetCurrentProject() != null)
            {
                GetCurrentProject().SetIsArchived(ResolveIsArchived(GetCurrentProject(), GetPluginHost()));
            }
        }

        return true;
    }

    public void AddSessionEnded(EventHandler<EventArgs> handler)
    {
        SessionEnded += handler;
    }

    public void RemoveSessionEnded(EventHandler<EventArgs> handler)
    {
        SessionEnded -= handler;
    }

    /// <summary>
    /// The logged-out handler is removed first, so a later logout notice cannot re-enter Release.
    /// Handler exceptions are logged so that the host and the static instance are still cleared
    /// afterwards.
    /// </summary>
    private void EndSession()
    {
        StoreGateway.GetCurrentState().RemoveLoggedOut(OnLoggedOut);
        SetSession(null);
        FileLogger.Info(StringResolver.Resolve(539607314), null);
        try
        {
            SessionEnded?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539607411), exception);
        }

        SetPluginHost(null);
        // From here on, IsInstanceCreated is false and every static accessor returns its
        // no-session default.
        instance = null;
    }

    /// <summary>
    /// The bool argument is ignored, so any logged-out notification ends the session.
    /// </summary>
    private void OnLoggedOut(object sender, bool loggedOut)
    {
        Release();
    }

    public static bool IsNewlyCreated()
    {
        return isNewlyCreated;
    }

    /// <summary>
    /// Returns null when sessionManager is missing, when login fails, or when no ready project can
    /// be loaded. In the last two cases the static instance is reset to null first. An existing
    /// instance is returned as is, without logging in again.
    /// </summary>
    public static SessionManager OpenSession(ISessionManager sessionManager, Type callerType)
    {
        if (!CheckHelpers.IsPresent(sessionManager, StringResolver.Resolve(539607219)))
        {
            return null;
        }

        if (instance == null)
        {
            if (!GetInstance().Initialize())
            {
                instance = null;
                return null;
            }

            // A SessionPlugin caller gets an initialized session with no project loaded, and
            // isNewlyCreated is not touched.
            if (callerType != typeof(SessionPlugin))
            {
                if (!GetInstance().LoadProject(sessionManager))
                {
                    FileLogger.Info(StringResolver.Resolve(539607287), null);
                    instance = null;
                    return null;
                }

                isNewlyCreated = true;
            }
        }
        else
        {
            isNewlyCreated = false;
        }

        return GetInstance();
    }

    /// <summary>
    /// Requires both a session object and an access token from StoreGateway.
    /// </summary>
    public bool HasAuthentication()
    {
        if (GetSession() == null)
        {
            return false;
        }

        return StoreGateway.GetCurrentState().GetAccessToken() != null;
    }

    /// <summary>
    /// Reads instance.Value directly, which assumes the plugin host has not been cleared.
    /// </summary>
    public static IPluginContext GetPluginSettings()
    {
        if (IsInstanceCreated())
        {
            return instance.Value.GetPluginHost().GetCurrentSessionRecord();
        }

        return null;
    }

    public ApiSession GetSiteContext()
    {
        return siteContext;
    }

    private void SetSiteContext(ApiSession value)
    {
        siteContext = value;
    }

    public void AddSiteChanged(EventHandler<ContextEventArgs> handler)
    {
        SiteChanged += handler;
    }

    public void RemoveSiteChanged(EventHandler<ContextEventArgs> handler)
    {
        SiteChanged -= handler;
    }

    /// <summary>
    /// The address is read outside the try, so a failure while reading it propagates. Failures
    /// while creating the arguments or inside handlers are logged instead. Handlers receive a null
    /// sender.
    /// </summary>
    private void RaiseSiteChanged()
    {
        string address = GetSiteAddress();
        try
        {
            ContextEventArgs args = ContextEventArgs.Create(GetSiteContext(), address);
            SiteChanged?.Invoke(null, args);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539607047), exception);
        }
    }

    public string GetSiteAddress()
    {
        return GetSiteContext().GetAddress();
    }

    public string GetSiteTitle()
    {
        return GetSiteContext().GetTitle();
    }

    /// <summary>
    /// Returns null when there is no session.
    /// </summary>
    public static string GetSiteCode()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }

        return GetInstance().GetSiteContext().GetCode();
    }

    public SessionHost GetPluginHost()
    {
        return pluginHost;
    }

    private void SetPluginHost(SessionHost value)
    {
        pluginHost = value;
    }

    public void AddInitialized(EventHandler<EventArgs> handler)
    {
        Initialized += handler;
    }

    public void RemoveInitialized(EventHandler<EventArgs> handler)
    {
        Initialized -= handler;
    }

    private void RaiseInitialized()
    {
        try
        {
            Initialized?.Invoke(null, EventArgs.Empty);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539607047), exception);
        }
    }

    public void AddProjectChanged(EventHandler<ExportEventArgs> handler)
    {
        ProjectChanged += handler;
    }

    public void RemoveProjectChanged(EventHandler<ExportEventArgs> handler)
    {
        ProjectChanged -= handler;
    }

    public ProjectState GetCurrentProject()
    {
        return currentProject;
    }

    private void SetCurrentProject(ProjectState value)
    {
        currentProject = value;
    }

    /// <summary>
    /// Only a project with FM access and no QA/FreeBim access can be archived, and then only if the
    /// host's request context enables archiving. For example, an FM-only project with archiving
    /// enabled gives true, while a project with both kinds of access gives false.
    /// </summary>
    private static bool ResolveIsArchived(ProjectState project, SessionHost host)
    {
        if (project.HasQaOrFreeBimAccess())
        {
            return false;
        }

        if (!project.HasFmAccess())
        {
            return false;
        }

        return host.GetRequestContext().IsArchiveEnabled();
    }

    /// <summary>
    /// Null either when there is no session or when no project is selected.
    /// </summary>
    public static EntityId? GetCurrentProjectId()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }

        ProjectState project = GetInstance().GetCurrentProject();
        if (project == null)
        {
            return null;
        }

        return project.ProjectId;
    }

    public static string GetCurrentProjectName()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }

        SessionManager manager = GetInstance();
        if (manager == null)
        {
            return null;
        }

        ProjectState project = manager.GetCurrentProject();
        if (project == null)
        {
            return null;
        }

        return project.Name;
    }

    public static string GetCurrentProjectCode()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }

        SessionManager manager = GetInstance();
        if (manager == null)
        {
            return null;
        }

        ProjectState project = manager.GetCurrentProject();
        if (project == null)
        {
            return null;
        }

        return project.ProjectCode;
    }

    public bool HasCurrentProject()
    {
        return GetCurrentProject() != null;
    }

    /// <summary>
    /// FM access is checked first, so a project with both kinds of access needs only a non-empty
    /// ItemId.
    /// </summary>
    public bool IsProjectReady()
    {
        if (!HasCurrentProject())
        {
            return false;
        }

        if (GetCurrentProject().HasFmAccess())
        {
            return !string.IsNullOrEmpty(GetCurrentProject().ItemId);
        }

        if (GetCurrentProject().HasQaOrFreeBimAccess())
        {
            return GetCurrentProject().ProjectId.HasValue;
        }

        return false;
    }

    public static bool CanSaveChanges()
    {
        bool? result;
        if (!IsInstanceCreated())
        {
            result = true;
        }
        else
        {
            SessionManager manager = GetInstance();
            if (manager == null)
            {
                result = null;
            }
            else
            {
                result = manager.GetCurrentProject().GetIsBlocked();
            }
        }

        return result.GetValueOrDefault(true);
    }

    public static Calbedex.Plugins.Core.RPC.KeyValueStringString GetKeyValueSettings()
    {
        return UpdateRunner.ToKeyValue(Localizer.Current);
    }

    /// <summary>
    /// These three checks assume a current project exists once an instance exists. They read its
    /// access flags without a null check.
    /// </summary>
    private static bool IsFreeBimProject()
    {
        return IsInstanceCreated() && GetInstance().GetCurrentProject().Applications.Contains(ApplicationKind.CalbedexFreeBim);
    }

    public static bool IsSiteProject()
    {
        return IsInstanceCreated() && GetInstance().GetCurrentProject().HasFmAccess();
    }

    public static bool IsOfflineProject()
    {
        return IsInstanceCreated() && GetInstance().GetCurrentProject().HasQaOrFreeBimAccess();
    }

    /// <summary>
    /// With a session but no current project this returns true. That is the state during the
    /// initial project load, and it steers LoadAvailableProjects to PluginApiAdapter.
    /// </summary>
    public static bool IsAdminProject()
    {
        if (IsInstanceCreated())
        {
            ProjectState project = GetInstance().GetCurrentProject();
            if (project == null)
            {
                return true;
            }

            return project.GetIsArchived();
        }

        return false;
    }

    /// <summary>
    /// False with no session, for FreeBim projects and for site projects. Otherwise the project's
    /// folder-access flag decides.
    /// </summary>
    public static bool IsRestricted()
    {
        if (!IsInstanceCreated() || IsFreeBimProject() || IsSiteProject())
        {
            return false;
        }

        return GetInstance().GetCurrentProject().GetHasFolderAccess();
    }

    private static Calbedex.Plugins.Core.RPC.FieldLevelEnum GetFieldLevel()
    {
        return GetInstance().GetCurrentProject().GetFieldLevel();
    }

    public static bool IsDemoSite()
    {
        if (!IsInstanceCreated())
        {
            return false;
        }

        return GetInstance().GetSiteContext().IsDemo();
    }

    /// <summary>
    /// Builds and stores a new SessionHost when the instance exists but its host is null. Returns
    /// null only when there is no session.
    /// </summary>
    public static SessionHost GetOrCreatePluginHost()
    {
        if (!IsInstanceCreated())
        {
            return null;
        }

        SessionHost host = instance.Value.GetPluginHost();
        if (host == null)
        {
            SessionManager manager = instance.Value;
            SessionHost created = new SessionHost(GetInstance());
            manager.SetPluginHost(created);
            host = created;
        }

        return host;
    }

    /// <summary>
    /// Fails with an error log when there is no session or the project has no CAD rights list. A
    /// module missing from the list fails with a debug log of the granted rights, and the
    /// access-denied dialog is shown first when showDialog is set.
    /// </summary>
    public static bool CheckCadModuleAccess(Calbedex.Plugins.Core.RPC.CADModulesEnum module, bool showDialog)
    {
        if (!IsInstanceCreated())
        {
            FileLogger.Error(string.Format(StringResolver.Resolve(539607118), module), null);
            return false;
        }

        if (GetInstance().GetCurrentProject().CadRights == null)
        {
            FileLogger.Error(string.Format(StringResolver.Resolve(539608975), module), null);
            return false;
        }

        if (GetInstance().GetCurrentProject().CadRights.Contains(module))
        {
            return true;
        }

        if (showDialog)
        {
            ShowAccessDeniedDialog();
        }

        FileLogger.Debug(string.Format(StringResolver.Resolve(539608889), module, string.Join(StringResolver.Resolve(539609530), GetInstance().GetCurrentProject().CadRights)), null);
        return false;
    }

    /// <summary>
    /// Shows a YesNo message with one extra default-kind button. Both the button's click action and
    /// the message callback are empty.
    /// </summary>
    public static void ShowAccessDeniedDialog()
    {
        string title = Localizer.Translate(StringResolver.Resolve(539597300));
        string message = Localizer.Translate(StringResolver.Resolve(539608904));
        var button = new MessageBoxButtonDefinition();
        button.ButtonKind = MessageBoxButtons2.Default;
        button.ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087));
        button.ClickAction = () => { };
        StoreGateway.ShowMessage(title, message, MessageBoxButtons.YesNo, () => { }, new MessageBoxButtonDefinition[] { button });
    }

    /// <summary>
    /// A null project is ignored. When the new project has QA/FreeBim access, sameness is decided
    /// by SiteId. Otherwise, when the current project has FM access, it is decided by ItemId. A
    /// match returns early without events.
    /// </summary>
    public void SwitchProject(ProjectState project)
    {
        if (project == null)
        {
            return;
        }

        bool isSameProject = false;
        if (GetCurrentProject() != null && project.HasQaOrFreeBimAccess())
        {
            isSameProject = GetCurrentProject().SiteId == project.SiteId;
        }
        else if (GetCurrentProject() != null && GetCurrentProject().HasFmAccess())
        {
            isSameProject = GetCurrentProject().ItemId == project.ItemId;
        }

        if (isSameProject)
        {
            FileLogger.Debug(string.Format(StringResolver.Resolve(539608628), project.SiteId), null);
            return;
        }

        FileLogger.Debug(string.Format(StringResolver.Resolve(539608586), project.Name, project.SiteId), null);
        // The new project must be current before host setup, because ConfigureRequest and the
        // access checks below read GetCurrentProject.
        SetCurrentProject(project);
        ShardSelector selector = GetPluginHost().GetCurrentSessionRecord();
        // Navigation applies only to QA/FreeBim projects when a session record exists. A
        // navigation failure is logged as a warning and the switch continues.
        if (selector != null && project.HasQaOrFreeBimAccess())
        {
            try
            {
                selector.NavigateTo(project.GetSummary());
            }
            catch (Exception exception)
            {
                FileLogger.Warn(StringResolver.Resolve(539608662) + project.Name + StringResolver.Resolve(539608486) + exception.Message, exception);
            }
        }

        if (GetCurrentProject().HasFmAccess())
        {
            GetPluginHost().SetRequestInfo(GetSession().GetKey(), GetCurrentProject(), GetSiteContext().Layout.GetSuffix());
            project.SetIsArchived(ResolveIsArchived(project, GetPluginHost()));
            ConfigureRequest();
        }
        else if (GetCurrentProject().HasQaOrFreeBimAccess())
        {
            if (GetCurrentProject().ProjectId.HasValue)
            {
                GetPluginHost().InitializeProgram(GetCurrentProject().ProjectId.Value);
                project.SetIsArchived(ResolveIsArchived(project, GetPluginHost()));
                ConfigureRequest();
                CheckProjectConnection();
            }
        }

        string siteAddress = GetSiteAddress();
        var args = new ExportEventArgs();
        args.IsCompleted = true;
        args.Button = GetCurrentProject();
        args.Message = siteAddress + StringResolver.Resolve(539597057);
        args.IsCancelled = true;
        FileLogger.Info(string.Format(StringResolver.Resolve(539608551), GetCurrentProject()), null);
        // Only QA/FreeBim projects trigger the update run, and it happens before ProjectChanged is
        // raised with a null sender.
        if (GetCurrentProject().HasQaOrFreeBimAccess())
        {
            UpdateRunner.ExecuteWithLogging(GetSession().GetKey(), GetPluginHost()?.GetActiveProgram(), false);
        }

        ProjectChanged?.Invoke(null, args);
    }

    /// <summary>
    /// Mode 1 is chosen only for an FM project in the Prod or Stage environment. For example, an FM
    /// project in any other environment, or a QA project in Prod, gets mode 0. The mode is set
    /// before the host prepares the request.
    /// </summary>
    private void ConfigureRequest()
    {
        if (GetCurrentProject().HasFmAccess() && (GetEnvironment() == Calbedex.Plugins.Core.RPC.Environment.Prod || GetEnvironment() == Calbedex.Plugins.Core.RPC.Environment.Stage))
        {
            GetSiteContext().SetMode(1);
        }
        else
        {
            GetSiteContext().SetMode(0);
        }

        GetPluginHost().PrepareRequest(this);
    }

    /// <summary>
    /// Returns an empty string with no session or no user. Otherwise it joins the first and last
    /// names with a resolved separator.
    /// </summary>
    public static string GetUserFullName()
    {
        ViewUser viewUser = IsInstanceCreated() ? GetInstance().GetUser() : null;
        if (viewUser == null)
        {
            return string.Empty;
        }

        return string.Join(StringResolver.Resolve(539593378), new string[] { viewUser.FirstName, viewUser.LastName });
    }

    public static string GetUserEmail()
    {
        ViewUser viewUser = IsInstanceCreated() ? GetInstance().GetUser() : null;
        if (viewUser == null)
        {
            return string.Empty;
        }

        return viewUser.EMail;
    }

    public static bool IsAuthenticated()
    {
        return IsInstanceCreated() && GetInstance().HasAuthentication();
    }

    /// <summary>
    /// True only when the session is authenticated and the host's authentication methods include
    /// MFA.
    /// </summary>
    public static bool IsMfaAuthenticated()
    {
        if (IsAuthenticated())
        {
            List<AuthenticationMethodReferenceEnum> methods = GetInstance().GetPluginHost().GetAuthMethods();
            return methods != null && methods.Contains(AuthenticationMethodReferenceEnum.MFA);
        }

        return false;
    }

    /// <summary>
    /// Copies the CAD rights and blocked flag from the active program's setting for the current
    /// ProjectId. Without an id it only logs a warning and leaves the project unchanged.
    /// </summary>
    public void ApplyProjectRights()
    {
        EntityId? projectId = GetCurrentProjectId();
        if (projectId.HasValue)
        {
            Calbedex.Plugins.Core.RPC.PluginProjectSetting setting = GetPluginHost().GetActiveProgram().GetProjectSettingFor(projectId.Value);
            GetCurrentProject().SetCadRightsAndBlocked(setting.CADRights, setting.IsBlocked);
            return;
        }

        FileLogger.Warn(StringResolver.Resolve(539608372), null);
    }

    /// <summary>
    /// Queries every layout of the site context and concatenates the results. A failing layout is
    /// logged and skipped, so the result may be partial or empty but is never null. Admin mode uses
    /// PluginApiAdapter with the layout's language, and otherwise a CadServiceClient is used with
    /// the layout code.
    /// </summary>
    public List<ProjectBase> LoadAvailableProjects()
    {
        var projects = new List<ProjectBase>();
        string key = GetSession().GetKey();
        foreach (ExportLayout layout in GetSiteContext().GetLayouts())
        {
            try
            {
                IProjectService service;
                if (IsAdminProject())
                {
                    service = new PluginApiAdapter(key, layout.GetLanguage(), null);
                }
                else
                {
                    service = new CadServiceClient(key, PluginSession.GetProgramType(), layout.Code, null);
                }

                List<ProjectBase> found = service.GetAllProjects();
                projects.AddRange(found);
            }
            catch (XmlApiClientBase.NetworkFault timeoutException)
            {
                FileLogger.Error(StringResolver.Resolve(539608424), timeoutException);
            }
            catch (XmlApiClientBase.CancelError responseException)
            {
                FileLogger.Error(StringResolver.Resolve(539608223), responseException);
            }
            catch (XmlApiClientBase.ValidationException2 requestException)
            {
                FileLogger.Error(StringResolver.Resolve(539608286), requestException);
            }
            catch (Exception exception)
            {
                FileLogger.Error(StringResolver.Resolve(539608092), exception);
            }
        }

        return projects;
    }

    /// <summary>
    /// Without a last product it falls back to the saved project setting. It also falls back when
    /// the user's last project-open time is at or after the product's last use. For example, an
    /// open at 10:00 and a use at 09:00 go to the setting path, and so do equal times.
    /// </summary>
    private ProjectState LoadLastProject()
    {
        Calbedex.Plugins.Core.RPC.ProductItem product = GetLastProduct();
        if (product == null)
        {
            return LoadLastProjectSetting();
        }

        Calbedex.Plugins.Core.RPC.PluginUserData userData = GetPluginHost().GetActiveProgram().GetUserData(GetUser()?.Guid);
        DateTime? lastOpened = userData?.LastLogProjectOpen;
        DateTime lastUse = product.LastUseDate;
        bool openedAfterUse = lastOpened.HasValue && lastOpened.GetValueOrDefault() >= lastUse;
        if (userData?.LastLogProjectOpen != null && openedAfterUse)
        {
            return LoadLastProjectSetting();
        }

        // Otherwise the product is matched to an available project by SiteUserId. Its state is
        // built from that project plus the product item, and the archived flag is computed here.
        ProjectBase match = LoadAvailableProjects()?.Find(x => x.SiteUserId == (long)product.SiteUserId);
        if (match == null)
        {
            return null;
        }

        var project = new ProjectState(match);
        project.ApplyProductItem(product);
        project.SetIsArchived(ResolveIsArchived(project, GetPluginHost()));
        return project;
    }

    /// <summary>
    /// Matches the saved setting to an available project by SiteId. Null results when there is no
    /// setting or no match.
    /// </summary>
    private ProjectState LoadLastProjectSetting()
    {
        Calbedex.Plugins.Core.RPC.PluginProjectSetting setting = GetLastProjectSetting();
        if (setting == null)
        {
            return null;
        }

        ProjectBase match = LoadAvailableProjects()?.Find(x => x.SiteId == setting.SiteID);
        if (match == null)
        {
            return null;
        }

        var project = new ProjectState(match);
        project.ApplyProjectSetting(setting);
        return project;
    }

    /// <summary>
    /// Skipped when there is no ProjectId or it is negative. Any connection failure is logged and
    /// not rethrown.
    /// </summary>
    private void CheckProjectConnection()
    {
        if (!GetCurrentProject().ProjectId.HasValue || (long)GetCurrentProject().ProjectId.Value < 0L)
        {
            return;
        }

        try
        {
            GetPluginHost().GetActiveProgram()?.CheckConnection();
        }
        catch (XmlValueValidator.MissingElementException missingException)
        {
            FileLogger.Error(StringResolver.Resolve(539608148), missingException);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539614093), exception);
        }
    }

    /// <summary>
    /// GetActiveProgram is called outside the try, so its failures propagate. A failure while
    /// reading the setting is logged and yields null.
    /// </summary>
    private Calbedex.Plugins.Core.RPC.PluginProjectSetting GetLastProjectSetting()
    {
        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.Resolve(539614154), null);
        XmlValueValidator program = GetPluginHost().GetActiveProgram();
        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.Resolve(539613997), null);
        try
        {
            Calbedex.Plugins.Core.RPC.PluginProjectSetting setting = program.GetProjectSetting(GetUser()?.Guid);
            FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.Resolve(539613964) + setting?.ProjectName, null);
            return setting;
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539614058), exception);
        }

        return null;
    }

    /// <summary>
    /// Any failure is logged and yields null, which makes LoadLastProject fall back to the saved
    /// project setting.
    /// </summary>
    private Calbedex.Plugins.Core.RPC.ProductItem GetLastProduct()
    {
        new Calbedex.Plugins.Core.RPC.ProductItem();
        try
        {
            return GetPluginHost().GetRequestContext().GetLastProduct(GetSession().GetKey());
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539614017), exception);
        }

        return null;
    }

    /// <summary>
    /// Returns None without a session. With a session but no site context, it returns the enum's
    /// default value.
    /// </summary>
    public static Calbedex.Plugins.Core.RPC.Environment GetEnvironment()
    {
        if (!IsInstanceCreated())
        {
            return Calbedex.Plugins.Core.RPC.Environment.None;
        }

        SessionManager manager = GetInstance();
        Calbedex.Plugins.Core.RPC.Environment? environment;
        if (manager == null)
        {
            environment = null;
        }
        else
        {
            ApiSession context = manager.GetSiteContext();
            if (context == null)
            {
                environment = null;
            }
            else
            {
                environment = context.GetEnvironment();
            }
        }

        return environment.GetValueOrDefault();
    }

    /// <summary>
    /// Returns an empty string without a session. Otherwise it returns the analytics URL from the
    /// plugin config, which does not depend on any session state.
    /// </summary>
    public static string GetMatomoUrl()
    {
        if (!IsInstanceCreated())
        {
            return string.Empty;
        }

        return Calbedex.Plugins.Core.Config.MatomoConfig.GetMatomoConfig().MatomoAnalyticsUrl;
    }
}
