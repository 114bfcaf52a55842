/*
 * Builds a login session only on machines flagged as login machines. Create sets up an HTTP client
 * factory that carries channel and version headers, loads the account entries, and selects the
 * entry whose user record has the latest last-login time. The selected entry is shared state:
 * GetCaption, GetCode, GetDescription and GetRoot read it, while SelectById and SelectByName
 * replace it through SetLoginInfo, which raises the change event registered via AddChanged.
 * GetChildren walks every loaded entry and collects its nodes. Create catches any failure, logs it
 * and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Manages the available logins and the currently selected login.
/// </summary>
internal sealed class AuthSession : IItemCatalog
{
    /// <summary>
    /// Built once in the constructor from the server URL, client id and build channel, and used
    /// both to list entries and to look up assets by id.
    /// </summary>
    private readonly IClientFactory _clientFactory;
    /// <summary>
    /// Stays null until Create fills it, so every method that iterates it relies on the instance
    /// having come from Create.
    /// </summary>
    private ICollection<AccountEntry>? _availableLogins;
    /// <summary>
    /// Can become null after construction, because SelectByName passes an unmatched lookup straight
    /// to SetLoginInfo.
    /// </summary>
    private AccountEntry? _selectedLogin;
    private readonly string _clientId;


    /// <summary>
    /// Private, so Create is the only way to get an instance, and it runs the fetch and the
    /// selection steps.
    /// </summary>
    private AuthSession(string clientId, ConnectionSettings settings)
    {
        _clientId = clientId;
        _clientFactory = CreateClientFactory(settings.GetServerUrl(), clientId, settings.GetBuildChannel());
    }

    /// <summary>
    /// Raised only from SetLoginInfo; outside code subscribes and unsubscribes through AddChanged
    /// and RemoveChanged.
    /// </summary>
    private event EventHandler<EventArgs>? LoginStatusChanged;

    public void AddChanged(EventHandler<EventArgs> handler)
    {
        LoginStatusChanged += handler;
    }

    public void RemoveChanged(EventHandler<EventArgs> handler)
    {
        LoginStatusChanged -= handler;
    }

    public static AuthSession? Create(string appName, string clientId, ConnectionSettings settings)
    {
        // Checked before any network work is done, so non-login machines get null without a server
        // call.
        if (!ClientFactory.IsLoginMachine())
        {
            DiagnosticLogger.LogDebug("Skip auth creation as this pc was not marked as a login machine", null);
            return null;
        }

        DiagnosticLogger.LogInfo("Creating AuthService", null);
        try
        {
            ArgumentGuard.NotEmpty(clientId, StringTable.Get(-1170356295), StringTable.Get(-1170356342));

            AuthSession host = new AuthSession(clientId, settings);

            IServerApiClient apiClient = host._clientFactory.CreateLinkClient(AuthMethod.NordeBexAuth);
            ICollection<AccountEntry> logins = apiClient.GetItems(null);
            host._availableLogins = logins;
            // An empty list throws here; the catch below turns that into a logged error and a null
            // result.
            if (host._availableLogins.Count <= 0)
            {
                throw new InvalidOperationException("No logins available");
            }

            // Must run after the list is stored, since it iterates _availableLogins.
            host.SelectMostRecentLogin();
            ElementUtility.Assert(host._selectedLogin != null, StringTable.Get(-1170356279));
            DiagnosticLogger.LogInfo(StringTable.Get(-1170356709), null);

            return host;
        }
        catch (Exception ex)
        {
            // Every exception in the try block, including argument checks and fetch errors, ends
            // here, so callers must handle a null session.
            DiagnosticLogger.LogError("Error creating AuthService: " + ex.Message, ex);
            return null;
        }
    }

    public string GetCaption()
    {
        // With no selection the null-conditional parts are null, and string concatenation treats
        // them as empty, so only the fixed text remains.
        return StringTable.Get(-1170356566) + _selectedLogin?.Name + StringTable.Get(-1170372156) + _selectedLogin?.Email;
    }

    public IProjectApi? GetRoot()
    {
        EntityId? projectId = FeatureFlags.GetProjectId();
        AccountEntry? login = _selectedLogin;
        if (login == null)
        {
            return null;
        }
        // A missing project id falls back to default(EntityId).
        return ClientFactory.CreateProjectApi(login, _clientId, projectId ?? default);
    }

    public string? GetCode()
    {
        return _selectedLogin?.Code;
    }

    public string? GetDescription()
    {
        return _selectedLogin?.Description;
    }

    public List<KeyValuePair<string, ITreeNode>> GetChildren(out bool success)
    {
        var children = new List<KeyValuePair<string, ITreeNode>>();
        success = false;
        // Each entry is tried on its own; a failing entry is logged and skipped. success becomes
        // true once any entry's GetNodes call completes, even if it returned no nodes.
        foreach (AccountEntry login in _availableLogins)
        {
            try
            {
                foreach (ITreeNode node in ClientFactory.CreateProjectApi(login, _clientId, default).GetNodes())
                {
                    children.Add(new KeyValuePair<string, ITreeNode>(login.Key, node));
                }
                success = true;
            }
            catch (Exception ex)
            {
                DiagnosticLogger.LogError(StringTable.Get(-1170356556) + login.Name, ex);
            }
        }
        return children;
    }

    /// <summary>
    /// Resolves the id to an entry through the asset client, then selects by that entry's Key
    /// within the loaded list. A null asset leaves the selection unchanged; errors are logged and
    /// rethrown.
    /// </summary>
    public void SelectById(long id)
    {
        try
        {
            IAssetClient assetClient = _clientFactory.CreateAssetClient(AuthMethod.NordeBexAuth);
            AccountEntry? login = assetClient.GetAsset(id.ToString());
            if (login != null)
            {
                SelectByName(login.Key);
            }
        }
        catch (Exception ex)
        {
            DiagnosticLogger.LogError(string.Format(StringTable.Get(-1170356507), id), ex);
            throw;
        }
    }

    public void SelectByName(string name)
    {
        // Matching is on Key. When nothing matches, the error is logged but SetLoginInfo still
        // runs with null, which clears the selection and raises the event.
        AccountEntry? login = _availableLogins.FirstOrDefault(entry => entry.Key == name);
        if (login == null)
        {
            DiagnosticLogger.LogError(string.Format(StringTable.Get(-1170351831), name, _availableLogins.Count), null);
        }
        SetLoginInfo(login);
    }

    /// <summary>
    /// Entries whose user lookup throws are left out. A missing user or a missing last-login time
    /// gets default(DateTime), so such entries sort last.
    /// </summary>
    private void SelectMostRecentLogin()
    {
        var recentLogins = new List<KeyValuePair<string, EntryInfo>>();
        foreach (AccountEntry login in _availableLogins)
        {
            try
            {
                EntryInfo? user = ClientFactory.CreateProjectApi(login, _clientId, default).GetUser();
                if (user == null)
                {
                    user = new EntryInfo();
                    user.SetLastLogin(default(DateTime));
                    user.SetDefaultProjectId(null);
                }
                if (!user.GetLastLogin().HasValue)
                {
                    user.SetLastLogin(default(DateTime));
                }
                recentLogins.Add(new KeyValuePair<string, EntryInfo>(login.Key, user));
            }
            catch (StorageErrors.RequestException ex)
            {
                DiagnosticLogger.LogError(StringTable.Get(-1170351802) + login.Name + StringTable.Get(-1170351704), ex);
            }
            catch (Exception ex)
            {
                DiagnosticLogger.LogError(StringTable.Get(-1170351802) + login.Name + StringTable.Get(-1170351704), ex);
            }
        }

        // The comparison is swapped (second against first), which gives descending order. For
        // example, if entry A's last login is earlier than entry B's, B ends up at index 0. Value
        // is always present here, since the loop above fills any missing time.
        recentLogins.Sort((first, second) => second.Value.GetLastLogin().Value.CompareTo(first.Value.GetLastLogin().Value));

        // If no entry could be queried, nothing is selected, and the assert in Create sees a null
        // selection.
        if (recentLogins.Count > 0)
        {
            AccountEntry login = _availableLogins.First(entry => entry.Key == recentLogins[0].Key);
            DiagnosticLogger.LogDebug(StringTable.Get(-1170351715) + login.Name, null);
            SetLoginInfo(login);
            return;
        }
        DiagnosticLogger.LogError(string.Format(StringTable.Get(-1170351617), _availableLogins.Count), null);
    }

    private IClientFactory CreateClientFactory(string serverUrl, string clientId, string? buildChannel)
    {
        // A null build channel falls back to a fixed string-table value.
        string channel = buildChannel ?? StringTable.Get(-1170352119);
        string hostVersion = AppConfig.GetHostVersion();
        string pluginVersion = AppConfig.GetPluginVersion();
        ModelSourceApp sourceApp = AppConfig.GetSourceApp();
        string sourceAppName = sourceApp.ToString();

        var headers = new Dictionary<string, string>
        {
            { StringTable.Get(-1170352098), channel }
        };
        // An empty host version, source app name or plugin version is replaced with the same
        // placeholder string, so every header gets a value.
        headers.Add(StringTable.Get(-1170360304), !string.IsNullOrEmpty(hostVersion) ? hostVersion : StringTable.Get(-1170352108));
        headers.Add(StringTable.Get(-1170352026), !string.IsNullOrEmpty(sourceAppName) ? sourceAppName : StringTable.Get(-1170352108));
        headers.Add(StringTable.Get(-1170352011), !string.IsNullOrEmpty(pluginVersion) ? pluginVersion : StringTable.Get(-1170352108));

        return new HttpClientWrapper(ClientOptions.Create(serverUrl, clientId, null, DiagnosticLogger.GetErrorHandler(), headers, default(TimeSpan), 1000, 3));
    }

    private void SetLoginInfo(AccountEntry? login)
    {
        // The selection is stored before the event fires, so handlers read the new value.
        _selectedLogin = login;
        DiagnosticLogger.LogDebug(StringTable.Get(-1170352063) + login?.Name, null);
        try
        {
            // An exception thrown by a handler is caught and logged instead of escaping from the
            // selection call. Handlers later in the invocation list do not run after one throws.
            LoginStatusChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            DiagnosticLogger.LogError(StringTable.Get(-1170360173), ex);
        }
    }
}
