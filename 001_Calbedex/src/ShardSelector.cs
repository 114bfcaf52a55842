/*
 * Picks which discovery shard a plugin session talks to and exposes that shard's endpoints. The
 * static factory builds a discovery client from session details, loads the shard list, and asks
 * every shard for the user's data to pick the one where a project was opened most recently.
 * `_shards` is filled once in `Create` and never reloaded, while `_activeShardInfo` changes
 * through `SetActiveShard`, which raises `StatusChanged` after each change. The getters return
 * null while no shard is active, and `NavigateTo` lets callers switch shards by id or by site
 * right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using Calbedex.ShardDiscoveryService;
using Environment = Calbedex.Plugins.Core.RPC.Environment;

public sealed class ShardSelector : IPluginContext
{
    /// <summary>
    /// Factory used for the discovery calls in `Create` and `NavigateTo`; shard-local APIs are
    /// built through the static `ShardClientFactory` instead.
    /// </summary>
    private readonly IShardClientFactory _sdsClient;
    /// <summary>
    /// Shard list fetched once in `Create`; every lookup by id and every per-shard loop reads this
    /// list.
    /// </summary>
    private ICollection<ShardInfo> _shards;
    private ShardInfo _activeShardInfo;
    private readonly string _trackingClientName;

    public event EventHandler<EventArgs> StatusChanged;

    /// <summary>
    /// Private so that the only way to get an instance is `Create`, which also loads the shards and
    /// picks the active one.
    /// </summary>
    private ShardSelector(string pluginName, ApiSession apiSession)
    {
        _trackingClientName = pluginName;

        var appVersion = apiSession.GetAppVersion();
        var env = apiSession.GetEnvironment();
        _sdsClient = CreateClientFactory(appVersion, pluginName, env.ToString().ToLowerInvariant());
    }

    /// <summary>
    /// Returns null instead of throwing: when not in Prod and the EnableSDS flag is off, or when
    /// any step fails, including an empty pluginName, no shards, or no shard answering for the
    /// user.
    /// </summary>
    public static ShardSelector Create(string userEmail, string pluginName, ApiSession apiSession)
    {
        if (!(apiSession.GetEnvironment() == Environment.Prod || PluginConfigCache.GetBool(PluginConfigKey.EnableSDS)))
        {
            FileLogger.Info(StringResolver.Resolve(539606093), null);
            return null;
        }
        FileLogger.Debug(StringResolver.Resolve(539603842), null);

        try
        {
            ArgumentGuard.RequireNotEmpty(pluginName, StringResolver.Resolve(539603938), StringResolver.Resolve(539603923));
            var selector = new ShardSelector(pluginName, apiSession);

            IShardClient shardClient = selector._sdsClient.CreateShardClient(CredentialType.NordeBexAuth);
            selector._shards = shardClient.GetShards(null);
            if (selector._shards.Count == 0)
                throw new InvalidOperationException(StringResolver.Resolve(539603756));
            // Must run after `_shards` is set, because it only searches that list.
            selector.ConnectAndFindLastOpenedShard(userEmail);
            // If every shard failed to return user data, no shard is active; this check throws,
            // and the catch below turns that into a null result.
            CheckHelpers.RequireTrue(selector._activeShardInfo != null, StringResolver.Resolve(539603730));
            FileLogger.Debug(StringResolver.Resolve(539603780), null);

            return selector;
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539603610) + exception.Message, exception);

            return null;
        }
    }

    public string GetCurrentShardInfo()
    {
        var activeShardName = _activeShardInfo?.Name;
        var activeShardVersion = _activeShardInfo?.Version;
        var extraVersion = StringResolver.Resolve(539593378);

        return $"{StringResolver.Resolve(539603699)}{activeShardName}{extraVersion}{activeShardVersion}";
    }

    /// <summary>
    /// A missing current project id falls back to id 0 for the service API.
    /// </summary>
    public XmlValueValidator GetHostInfo()
    {
        var projectId = SessionManager.GetCurrentProjectId();
        var activeShardInfo = _activeShardInfo;
        if (activeShardInfo != null)
        {
            return ShardClientFactory.GetLocalServiceApi(activeShardInfo, _trackingClientName, projectId ?? (EntityId)0L);
        }

        return null;
    }

    public string GetHostName()
    {
        var activeShardInfo = _activeShardInfo;
        if (activeShardInfo != null)
        {
            return ShardClientFactory.GetShardId(activeShardInfo);
        }

        return null;
    }

    /// <summary>
    /// Returns the active shard's service base URL.
    /// </summary>
    public string GetUserLanguage()
    {
        var activeShardInfo = _activeShardInfo;
        if (activeShardInfo != null)
        {
            return activeShardInfo.ServiceBaseUrl;
        }

        return null;
    }

    public string GetInstallPath()
    {
        var activeShardInfo = _activeShardInfo;
        if (activeShardInfo != null)
        {
            return activeShardInfo.WebClientBaseUrl;
        }

        return null;
    }

    /// <summary>
    /// `isReachable` is true when at least one shard returned its settings. A shard that throws is
    /// logged and skipped, so a partial list can come back. Each setting is paired with its shard's
    /// id, so one shard can add several entries.
    /// </summary>
    public List<KeyValuePair<string, PluginProjectSetting>> GetProjectSettings(out bool isReachable)
    {
        List<KeyValuePair<string, PluginProjectSetting>> result = new();

        isReachable = false;

        foreach (var shardInfo in _shards)
        {
            try
            {
                var shardClient = ShardClientFactory.GetLocalServiceApi(shardInfo, _trackingClientName, (EntityId)0L);

                foreach (PluginProjectSetting pluginProjectSetting in shardClient.GetProjectSettings())
                {
                    var settings = new KeyValuePair<string, PluginProjectSetting>(shardInfo.ShardId, pluginProjectSetting);
                    result.Add(settings);
                }

                isReachable = true;
            }
            catch (Exception exception)
            {
                FileLogger.Error(StringResolver.Resolve(539603677) + shardInfo.Name, exception);
            }
        }

        return result;
    }

    /// <summary>
    /// Looks up which shard owns the site right; when that lookup returns null, the active shard
    /// stays as it was. Failures are logged and rethrown to the caller.
    /// </summary>
    public void NavigateTo(int siteRightValue)
    {
        try
        {
            ISiteRightClient siteRightClient = _sdsClient.CreateSiteRightClient(CredentialType.NordeBexAuth);

            var siteRightInString = siteRightValue.ToString();
            var shard = siteRightClient.GetShardForSiteRight(siteRightInString);
            if (shard != null)
            {
                NavigateTo(shard.ShardId);
            }
        }
        catch (Exception exception)
        {
            FileLogger.Error(string.Format(StringResolver.Resolve(539603502), siteRightValue), exception);
            throw;
        }
    }

    /// <summary>
    /// An unknown id is logged but still passed on, so the active shard becomes null and listeners
    /// are notified.
    /// </summary>
    public void NavigateTo(string shardId)
    {
        var shardInfo = _shards.FirstOrDefault(s => s.ShardId == shardId);
        if (shardInfo == null)
            FileLogger.Error(string.Format(StringResolver.Resolve(539603570), shardId, _shards.Count), null);

        SetActiveShard(shardInfo);
    }

    /// <summary>
    /// Collects user data from each shard that answers and keeps the shard with the latest
    /// `LastLogProjectOpen`. A shard that throws is logged and left out. If none answers, only an
    /// error is logged and the active shard is left unset.
    /// </summary>
    private void ConnectAndFindLastOpenedShard(string userEmail)
    {
        var holder = new List<KeyValuePair<string, PluginUserData>>();
        ShardInfo s = default;
        foreach (var shard in _shards)
        {
            s = shard;
            try
            {
                // A shard with no record for the user still counts, with an empty time, so it can
                // be chosen when it is the only shard that answers.
                var userData = ShardClientFactory.GetLocalServiceApi(s, _trackingClientName, (EntityId)0L).GetUserData(userEmail) ??
                               new PluginUserData { LastLogProjectOpen = new DateTime(), LatestProjectID = null };
                // Gives every entry a value, so the sort below can read `.Value` without failing;
                // `DateTime` default is `MinValue`, so such shards sort last.
                if (!userData.LastLogProjectOpen.HasValue)
                    userData.LastLogProjectOpen = default(DateTime);

                holder.Add(new KeyValuePair<string, PluginUserData>(s.ShardId, userData));
            }
            catch (XmlApiClientBase.ApiExceptionBase exception)
            {
                FileLogger.Error(StringResolver.Resolve(539603343) + s.Name + StringResolver.Resolve(539603441), exception);
            }
            catch (Exception exception)
            {
                FileLogger.Error(StringResolver.Resolve(539603343) + s.Name + StringResolver.Resolve(539603441), exception);
            }
        }

        // Compares the second item against the first, which sorts newest first; for example, a
        // shard with a real open time comes before one holding `MinValue`, so `holder[0]` is the
        // most recent.
        holder.Sort((pair, valuePair) =>
        {
            DateTime dateTime = valuePair.Value.LastLogProjectOpen.Value;
            return dateTime.CompareTo(pair.Value.LastLogProjectOpen.Value);
        });
        if (holder.Count > 0)
        {
            var shardInfo = _shards.First(x => x.ShardId == holder[0].Key);
            FileLogger.Info(StringResolver.Resolve(539603398) + shardInfo.Name, null);
            SetActiveShard(shardInfo);
            return;
        }

        FileLogger.Error(string.Format(StringResolver.Resolve(539603240), _shards.Count), null);
    }

    /// <summary>
    /// A null environment and empty cad name, program type or plugin version are each replaced with
    /// a fallback value, so every extra header is sent with a non-empty value.
    /// </summary>
    private IShardClientFactory CreateClientFactory(string appVersion, string clientName, string environment)
    {
        var environmentName = environment;
        if (environment == null)
            environmentName = StringResolver.Resolve(539603282);
        var cadName = PluginSession.GetCadName();
        var pluginVersion = PluginSession.GetPluginVersionText();
        var programType = PluginSession.GetProgramType().ToString();

        var source = new Dictionary<string, string>
        {
            { StringResolver.Resolve(539603271), environmentName },
            { StringResolver.Resolve(539603133), !string.IsNullOrEmpty(cadName) ? cadName : StringResolver.Resolve(539603120) },
            { StringResolver.Resolve(539603106), !string.IsNullOrEmpty(programType) ? programType : StringResolver.Resolve(539603120) },
            { StringResolver.Resolve(539603089), !string.IsNullOrEmpty(pluginVersion) ? pluginVersion : StringResolver.Resolve(539603120) }
        };
        Dictionary<string, string> extraHeaders = source;

        return new HttpDiscoveryClient(ClientOptions.Create(appVersion, clientName, null, Logger.GetLogger(), extraHeaders, default(TimeSpan), 1000, 3));
    }

    /// <summary>
    /// The field is set before the event fires, so handlers read the new shard through the getters.
    /// An exception thrown by a handler is logged and swallowed, and the new shard is kept.
    /// </summary>
    private void SetActiveShard(ShardInfo shardInfo)
    {
        Exception exception = default;
        _activeShardInfo = shardInfo;
        FileLogger.Info(StringResolver.Resolve(539603197) + shardInfo?.Name, null);

        try
        {
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            exception = ex;
            FileLogger.Error(StringResolver.Resolve(539603169), exception);
        }
    }
}
