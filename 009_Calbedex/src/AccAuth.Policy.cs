/*
 * Builds a user session at startup and keeps the services it needs. The constructor opens a
 * project API gateway for the current program type and channel key, and points the logger's live
 * sink at it. It then fetches session claims over a service channel and tries to reuse a project
 * data source from an AuthSession2 provider. If that yields nothing, it builds an ApiCacheClient
 * from the channel title. It finishes by setting an error handler with empty request info, which
 * later calls can replace with item-specific info.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Calbedex.Plugins.Core.RPC;
using NordeBex.ClientLib.UserService;

internal sealed class UserSessionHandler : IWorkspace
{
    private readonly IViewHost myHost;
    private IProjectApiService document;
    private IProjectDataSource projectData;
    private ServerErrorHandler settings;
    private ConfigProvider configProvider;
    private readonly ServiceChannel userService;
    private UserSessionClaims sessionClaims;

    /// <summary>
    ///     Construct the session object to fetch a user connected to ACC
    /// </summary>
    /// <param name="appOnStartup"></param>
    public UserSessionHandler(IViewHost appOnStartup)
    {
        myHost = appOnStartup;

        var rootPath = appOnStartup.GetRootPath();
        FileLogger.Debug("Plugin: Auth session with random xKey", null);

        var programType = CadSession.GetProgramType();

        var channel = appOnStartup.GetPanel().CurrentTrack;

        // The document must be set here, before the live sink is attached, because GetDocument
        // only reads the field.
        SetDocument(OpenDocument(programType, channel.Key));

        FileLogger.GetInstance().SetLiveSink(GetDocument());

        var serviceHost = appOnStartup.GetPanel().GetHostUrl();

        userService = new ServiceChannel("https://" + serviceHost, null, appOnStartup.GetPanel().GetServiceUrl());

        FileLogger.Debug("Acc Auth - Requesting Session Claims", null);

        // This call depends on userService being assigned just above. The claims it returns back
        // GetUser, GetAuthenticationMethods and the Guid used below.
        ResponseSessionClaims getClaimsResponse = GetUserService().LoginSessionGetClaims(rootPath);

        FileLogger.Debug(string.Format("result: {0}", getClaimsResponse.Result), null);

        SetSessionClaims(getClaimsResponse.Value);

        var success = false;

        try
        {
            // Local builds skip the stored-source attempt, so they always take the fallback path.
            if (!appOnStartup.GetPanel().IsLocalBuild())
            {
                SetConfigProvider(AuthSession2.Open(GetSessionClaims().User.Guid, rootPath, appOnStartup.GetPanel()));
                // GetLogger returns the ConfigProvider set on the previous line.
                if (GetLogger() != null)
                {
                    var cachedToken = GetLogger().LoadCurrentProject();
                    if (cachedToken != null)
                    {
                        FileLogger.Debug("Plugin: Auth sign in. XKey:..", null);
                        ConnectDataSource(cachedToken);
                        success = true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception while opening the provider or loading the project leaves success
            // false, so the fallback still runs.
            FileLogger.Error("Error on cached credential attempt", e);
        }

        if (!success)
        {
            // When the state has no source, the company value is 0 cast to Identifier2.
            var company = (Identifier2)(appOnStartup.GetState().GetSource()?.FileSize ?? 0L);
            channel = appOnStartup.GetPanel().CurrentTrack;
            var connectUrl = channel.GetTitle();
            ConnectDataSource(rootPath, company, connectUrl, programType);
        }

        // Passing an empty item id gives request info that is not tied to an item. AssignRequest
        // swaps in an item-specific handler later.
        RequestInfo gathering = ServerErrorHandler.CreateRequestInfo(rootPath, string.Empty);

        channel = appOnStartup.GetPanel().CurrentTrack;

        SetSettings(new ServerErrorHandler(gathering, channel.GetScope()));
    }

    public IProjectApiService GetDocument()
    {
        return document;
    }

    private void SetDocument(IProjectApiService value)
    {
        document = value;
    }

    public IProjectDataSource GetProjectData()
    {
        return projectData;
    }

    private void SetProjectData(IProjectDataSource value)
    {
        projectData = value;
    }

    public ServerErrorHandler GetSettings()
    {
        return settings;
    }

    private void SetSettings(ServerErrorHandler value)
    {
        settings = value;
    }

    public ConfigProvider GetLogger()
    {
        return configProvider;
    }

    private void SetConfigProvider(ConfigProvider value)
    {
        configProvider = value;
    }

    private ServiceChannel GetUserService()
    {
        return userService;
    }

    private UserSessionClaims GetSessionClaims()
    {
        return sessionClaims;
    }

    private void SetSessionClaims(UserSessionClaims value)
    {
        sessionClaims = value;
    }

    /// <summary>
    ///     Return the acc user
    /// </summary>
    /// <returns>user</returns>
    public ViewUser GetUser()
    {
        // This returns null when the claims response carried no value.
        return GetSessionClaims()?.User;
    }

    public List<AuthenticationMethodReferenceEnum> GetAuthenticationMethods()
    {
        return GetSessionClaims()?.AuthenticationMethods;
    }

    public IProjectApiService OpenDocument(BimSoftware xkey, string code)
    {
        // Each call makes a new ServiceGateway with a 20-minute time span. Callers replace the
        // stored document with the result instead of reusing it.
        return new ServiceGateway(myHost.GetRootPath(), xkey, code, TimeSpan.FromMinutes(20.0));
    }

    /// <summary>
    /// This replaces the project data source with a new ApiCacheClient. Unlike the constructor's
    /// fallback, it uses the panel's API base URL rather than the channel title.
    /// </summary>
    internal void RecordSession(Identifier2 company)
    {
        FileLogger.Debug(string.Format("{0}: {1}", MethodBase.GetCurrentMethod()?.Name, company), null);

        var rootPath = myHost.GetRootPath();
        var connectUrl = myHost.GetPanel().GetApiBaseUrl();
        var programType = CadSession.GetProgramType();

        FileLogger.Debug(string.Format("Fetching Config from {0} for {1}", connectUrl, programType), null);

        SetProjectData(new ApiCacheClient(connectUrl, rootPath, programType, company));
    }

    private void ConnectDataSource(string rootPath, Identifier2 company, string connectUrl, BimSoftware xKey)
    {
        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + " Entered", null);

        SetProjectData(new ApiCacheClient(connectUrl, rootPath, xKey, company));

        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + " Completed", null);

        FileLogger.Trace(MethodBase.GetCurrentMethod()?.Name + " Fetching Config from " + connectUrl + ".", null);
    }

    private void ConnectDataSource(IProjectDataSource token)
    {
        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + " Entered", null);

        SetProjectData(token);

        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + " Completed", null);
    }

    /// <summary>
    /// The item must not be null, because its ItemId is read directly. The new handler replaces the
    /// previous one.
    /// </summary>
    internal void AssignRequest(string aPath, UploadItem item, string scope)
    {
        SetSettings(new ServerErrorHandler(ServerErrorHandler.CreateRequestInfo(aPath, item.ItemId), scope));
    }

    /// <summary>
    /// This reopens the gateway with the channel's current key and replaces the stored document.
    /// </summary>
    internal void RefreshTicket(IViewHost addin)
    {
        var programType = CadSession.GetProgramType();
        var channel = addin.GetPanel().CurrentTrack;
        SetDocument(OpenDocument(programType, channel.Key));
    }
}
