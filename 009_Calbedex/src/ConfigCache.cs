/// <summary>
/// Keeps one lazily created, process-wide cached plugin configuration for the current deployment
/// environment and exposes static typed getters over it. Every getter goes through GetConfig.
/// GetConfig first drops the instance once a loaded config is past its one-day lifetime, then
/// returns the cached config or calls Connect to load one. Connect asks the environment source
/// which environment to use, and LoadConfig builds a source chain for it and parses the result.
/// When nothing can be loaded, the getters return defaults: an empty string, 0, false, 0.0 or an
/// empty list.
/// </summary>
internal sealed class ConfigCache
{
    private IPluginConfig? _config;

    private System.DateTime _expiresAt;

    /// <summary>
    /// Guards against re-entry; it is cleared only when loading fails, so a successful instance is
    /// never reloaded until it is replaced by Reset.
    /// </summary>
    private bool _connecting;

    private readonly System.TimeSpan _lifetime = System.TimeSpan.FromDays(1.0);

    private System.Func<DeploymentEnvironment> _environmentSource = StoreProvider.GetEnvironment;

    private ConfigCache()
    {
    }

    private static System.Lazy<ConfigCache> _instance = new System.Lazy<ConfigCache>(static () => new ConfigCache());

    private static ConfigCache GetInstance()
    {
        return _instance.Value;
    }

    private bool Connect()
    {
        if (_connecting)
        {
            return false;
        }

        _connecting = true;
        DeploymentEnvironment pluginRel = _environmentSource();
        _config = LoadConfig(pluginRel);
        if (_config == null)
        {
            _connecting = false;
            return false;
        }

        System.DateTime now = System.DateTime.Now;
        // Example: a connect at 09:00 gives an expiry of 09:00 the next day, after which IsExpired
        // reports true.
        _expiresAt = now + _lifetime;
        FileLogger.Info(ConfigSummaryExtensions.FormatConfigSummary(_config), null);
        FileLogger.Info($"Plugin service connected: {pluginRel}, {now:O}, expires at: {_expiresAt:O}", null);
        return true;
    }

    private static IPluginConfig? GetConfig()
    {
        if (IsExpired())
        {
            // Reset replaces the instance, whose field initializer would restore the default
            // StoreProvider.GetEnvironment, so the current source is saved here and put back to
            // keep one set through SetEnvironmentSource.
            System.Func<DeploymentEnvironment> provider = GetInstance()._environmentSource;
            Reset(StringTable.kjf(1874127857));
            GetInstance()._environmentSource = provider;
        }

        if (IsLoaded())
        {
            return GetInstance()._config;
        }

        if (!GetInstance().Connect())
        {
            return null;
        }

        return GetInstance()._config;
    }

    public static string? GetString(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig? tool = GetConfig();
        return tool?.GetString(key) ?? string.Empty;
    }

    public static int GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig? tool = GetConfig();
        int? result = tool?.GetInt(key);
        return result ?? 0;
    }

    public static bool GetBool(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig? tool = GetConfig();
        return tool?.GetBool(key) ?? false;
    }

    public static double GetDouble(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig? tool = GetConfig();
        return tool?.GetDouble(key) ?? 0.0;
    }

    public static System.Collections.Generic.IReadOnlyList<VersionFlagPair> GetItems()
    {
        IPluginConfig? tool = GetConfig();
        // An empty list is returned when there is no config or when no entries exist for the
        // current program type.
        System.Collections.Generic.IReadOnlyList<VersionFlagPair>? models = tool?.GetEntries(CadSession.GetProgramType());
        if (models == null)
        {
            return new System.Collections.Generic.List<VersionFlagPair>();
        }

        return models;
    }

    public static void Reset(string message)
    {
        FileLogger.Debug("[PluginService] Resetting connection. " + (string.IsNullOrWhiteSpace(message) ? string.Empty : "Reason: " + message), null);
        // Only the holder is replaced; the new instance is built on next access, with a default
        // environment source and no config.
        _instance = new System.Lazy<ConfigCache>(() => new ConfigCache());
    }

    public static void SetEnvironmentSource(System.Func<DeploymentEnvironment> provider)
    {
        // This creates the instance if needed; a later direct Reset call returns the source to the
        // default.
        ConfigCache.GetInstance()._environmentSource = provider;
    }

    private static IPluginConfig? LoadConfig(DeploymentEnvironment pluginRel)
    {
        IHierarchyNode? factory = null;
        // Hosted environments read the remote source first with the file store chained under it,
        // while local environments put the file store first. Any other value leaves factory null,
        // so Connect fails.
        switch (pluginRel)
        {
            case DeploymentEnvironment.Prod:
            case DeploymentEnvironment.Dev:
            case DeploymentEnvironment.DevSds:
            case DeploymentEnvironment.Stage:
            case DeploymentEnvironment.Regression:
            case DeploymentEnvironment.Hotfix:
                factory = new RemoteTextSource(pluginRel).AddChild(new FileBackedStore(pluginRel));
                break;
            case DeploymentEnvironment.Local:
            case DeploymentEnvironment.LocalDev:
            case DeploymentEnvironment.LocalProd:
                factory = new FileBackedStore(pluginRel).AddChild(new RemoteTextSource(pluginRel));
                break;
            default:
                FileLogger.Info($"Unknown PluginRel: {pluginRel}", null);
                break;
        }

        if (factory == null)
        {
            FileLogger.Warn("Unable to find plugin service base url", null);
            return null;
        }

        return ConfigJsonParser.Parse(factory.GetNodeName());
    }

    private static bool IsExpired()
    {
        // Checking IsValueCreated keeps a simple check from creating an instance, and with no
        // config loaded nothing counts as expired.
        if (_instance.IsValueCreated && ConfigCache.GetInstance()._config != null)
        {
            return ConfigCache.GetInstance()._expiresAt < System.DateTime.Now;
        }

        return false;
    }

    public static bool IsLoaded()
    {
        if (_instance.IsValueCreated)
        {
            return GetInstance()._config != null;
        }

        return false;
    }
}
