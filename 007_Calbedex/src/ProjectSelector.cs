/*
 * Connects to the service through a client factory that carries environment and CAD details as
 * user-agent entries, loads the user's ProjectInfo list, and keeps one entry as the current
 * project. CreateSession is the only way to get an instance: it loads the list and picks the
 * project whose slot has the latest timestamp, returning null instead of throwing when anything
 * fails. The getters read the current project, GetCalbedexHeadModels reads items from every
 * project in the list, and the SetIdentifier overloads change the current project. Each change of
 * the current project goes through SetCurrentAccess, which raises the changed event.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ProjectSelector : IProjectEntry
{
    private readonly IClientFactory           _clientFactory;
    private          ICollection<ProjectInfo> _projectAccesses;
    private          ProjectInfo              _projectAccess;
    private readonly string                   _thumbnailURLMatching;

    /// <summary>
    /// Private event; subscribers are added and removed only through AddChangedHandler and
    /// RemoveChangedHandler.
    /// </summary>
    private event EventHandler<EventArgs> _calbedexAccessChanged;

    private ProjectSelector(string thumbnailURLMatching, EnvironmentSettings environmentSettings)
    {
        _thumbnailURLMatching = thumbnailURLMatching;
        _clientFactory        = CreateClientFactory(environmentSettings.GetCdnUrl(), thumbnailURLMatching, environmentSettings.GetEnvironmentName());
    }

    public void AddChangedHandler(EventHandler<EventArgs> handler)
    {
        _calbedexAccessChanged += handler;
    }

    public void RemoveChangedHandler(EventHandler<EventArgs> handler)
    {
        _calbedexAccessChanged -= handler;
    }

    /// <summary>
    /// Returns null when ProjectAccess.kkr() is false, and also when any step throws: an empty URL
    /// match string, an empty project list or no selected project all end in the catch below.
    /// </summary>
    public static ProjectSelector CreateSession(string documentTitle, string thumbnailURLMatching, EnvironmentSettings environmentSettings)
    {
        if (!ProjectAccess.kkr())
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372551104), null);
            return null;
        }

        Logger.LogInfo(ResourceStringLoader.LookupString(1372551053), null);

        try
        {
            ArgumentGuards.ThrowIfEmpty(thumbnailURLMatching, ResourceStringLoader.LookupString(1372551021), ResourceStringLoader.LookupString(1372551006));

            ProjectSelector mgr     = new ProjectSelector(thumbnailURLMatching, environmentSettings);
            IFoldersClient  folders = mgr._clientFactory.CreateUserClient(AuthMethod.NordeBexAuth);
            // Passing a null bool? leaves that filter of GetAll unset.
            mgr._projectAccesses = folders.GetAll(default(bool?));

            if (mgr._projectAccesses.Count <= 0)
            {
                throw new InvalidOperationException(ResourceStringLoader.LookupString(1372550951));
            }

            // SelectCalbedexProject can leave _projectAccess null when every project query failed;
            // the check after it turns that into the failure path.
            mgr.SelectCalbedexProject();

            ConditionRules.ThrowIfFalse(mgr._projectAccess != null, ResourceStringLoader.LookupString(1372550941));

            Logger.LogInfo(ResourceStringLoader.LookupString(1372550863), null);

            return mgr;
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372550805) + e.Message, e);
            return null;
        }
    }

    /// <summary>
    /// With no current project the null members concatenate as empty, so only the two prefixes
    /// remain.
    /// </summary>
    public string GetTraceText()
    {
        string name   = ResourceStringLoader.LookupString(1372550782) + _projectAccess?.uot;
        string folder = ResourceStringLoader.LookupString(1372535064) + _projectAccess?.uow;

        return name + folder;
    }

    public IProjectRepository GetContainer()
    {
        EntityId?   featureFolder = FeatureFlags.GetProjectId();
        ProjectInfo current       = _projectAccess;
        if (current == null)
        {
            return null;
        }

        // A missing feature-flag project id falls back to 0.
        return ProjectAccess.kkq(current, _thumbnailURLMatching, featureFolder ?? (EntityId)0L);
    }

    public string GetCurrentFolderURL()
    {
        return _projectAccess?.uou;
    }

    public string GetDescription()
    {
        return _projectAccess?.uov;
    }

    /// <summary>
    /// The flag becomes true once any single project lists its items without throwing and is never
    /// reset, so one reachable project is enough; projects that throw are logged and skipped while
    /// the others still add their items.
    /// </summary>
    public List<KeyValuePair<string, IItemDetails>> GetCalbedexHeadModels(out bool connectedAndAuthenticated)
    {
        List<KeyValuePair<string, IItemDetails>> list = new List<KeyValuePair<string, IItemDetails>>();
        connectedAndAuthenticated = false;

        foreach (ProjectInfo ai in _projectAccesses)
        {
            try
            {
                foreach (IItemDetails file in ProjectAccess.kkq(ai, _thumbnailURLMatching, (EntityId)0L).GetItems())
                {
                    KeyValuePair<string, IItemDetails> kvp = new KeyValuePair<string, IItemDetails>(ai.uos, file);
                    list.Add(kvp);
                }

                connectedAndAuthenticated = true;
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372550736) + ai.uot, e);
            }
        }

        return list;
    }

    /// <summary>
    /// A null record leaves the current project unchanged; a failing lookup is logged and rethrown
    /// to the caller.
    /// </summary>
    public void SetIdentifier(long projectId)
    {
        try
        {
            IRecordClient client  = _clientFactory.CreateRecordClient(AuthMethod.NordeBexAuth);
            ProjectInfo   project = client.GetRecord(projectId.ToString());
            if (project != null)
            {
                SetIdentifier(project.uos);
            }
        }
        catch (Exception e)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372550689), projectId), e);
            throw;
        }
    }

    /// <summary>
    /// An id not in the list is logged but still passed on, so the current project becomes null and
    /// the changed event fires.
    /// </summary>
    public void SetIdentifier(string calbedexProjectID)
    {
        ProjectInfo newAccess = _projectAccesses.FirstOrDefault(x => x.uos == calbedexProjectID);

        if (newAccess == null)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372547581), calbedexProjectID, _projectAccesses.Count), null);
        }

        SetCurrentAccess(newAccess);
    }

    /// <summary>
    /// A missing slot or timestamp is replaced by default(DateTime), so such projects sort after
    /// any dated one; projects whose query throws are left out of the list.
    /// </summary>
    private void SelectCalbedexProject()
    {
        List<KeyValuePair<string, NullableSlot>> list = new List<KeyValuePair<string, NullableSlot>>();

        foreach (ProjectInfo ai in _projectAccesses)
        {
            try
            {
                NullableSlot latest = ProjectAccess.kkq(ai, _thumbnailURLMatching, (EntityId)0L).GetSlot();
                if (latest == null)
                {
                    latest = new NullableSlot();
                    latest.SetTimestamp(default(DateTime));
                    latest.SetValue(null);
                }

                if (!latest.GetTimestamp().HasValue)
                {
                    latest.SetTimestamp(default(DateTime));
                }

                list.Add(new KeyValuePair<string, NullableSlot>(ai.uos, latest));
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372547458) + ai.uot + ResourceStringLoader.LookupString(1372547452), e);
            }
        }

        list.Sort(CompareByDate);
        if (list.Count > 0)
        {
            // The key came from _projectAccesses, so First finds it; if two entries share the same
            // uos value, the first of them is chosen.
            ProjectInfo ai = _projectAccesses.First(x => x.uos == list[0].Key);
            Logger.LogDebug(ResourceStringLoader.LookupString(1372547401) + ai.uot, null);
            SetCurrentAccess(ai);
            return;
        }

        Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372547371), _projectAccesses.Count), null);
    }

    /// <summary>
    /// Comparing y against x gives descending order: with timestamps T1 earlier than T2, T2 sorts
    /// first. The .Value calls hold because every timestamp was filled in earlier, and List.Sort
    /// does not keep the order of ties.
    /// </summary>
    private static int CompareByDate(KeyValuePair<string, NullableSlot> x, KeyValuePair<string, NullableSlot> y)
    {
        return y.Value.GetTimestamp().Value.CompareTo(x.Value.GetTimestamp().Value);
    }

    private IClientFactory CreateClientFactory(string prodURL, string thumbnailURLMatching, string environmentName)
    {
        // A null environment name falls back to a resource default; the other entries below fall
        // back to the shared unknown text when null or empty.
        string environment   = environmentName ?? ResourceStringLoader.LookupString(1372547293);
        string cadName       = CadSessionState.GetCadName();
        string pluginVersion = CadSessionState.GetPluginVersionText();
        CadProgram cadProgram = CadSessionState.GetCadProgram();
        string cadProgramText = cadProgram.ToString();
        string unknown        = ResourceStringLoader.LookupString(1372547248);

        Dictionary<string, string> userAgents = new Dictionary<string, string>
        {
            { ResourceStringLoader.LookupString(1372547274), environment }
        };
        userAgents.Add(ResourceStringLoader.LookupString(1372522700), !string.IsNullOrEmpty(cadName) ? cadName : unknown);
        userAgents.Add(ResourceStringLoader.LookupString(1372547234), !string.IsNullOrEmpty(cadProgramText) ? cadProgramText : unknown);
        userAgents.Add(ResourceStringLoader.LookupString(1372547217), !string.IsNullOrEmpty(pluginVersion) ? pluginVersion : unknown);

        return new ApiClientFactory(ServiceClientOptions.Create(prodURL, thumbnailURLMatching, null, Logger.GetErrorHandler(), userAgents, default(TimeSpan), 1000, 3));
    }

    /// <summary>
    /// The field is assigned before the event, so handlers read the new project; an exception from
    /// a handler is logged and does not undo the change.
    /// </summary>
    private void SetCurrentAccess(ProjectInfo newAccess)
    {
        _projectAccess = newAccess;
        Logger.LogDebug(ResourceStringLoader.LookupString(1372547205) + _projectAccess?.uot, null);

        try
        {
            _calbedexAccessChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372522575), e);
        }
    }
}
