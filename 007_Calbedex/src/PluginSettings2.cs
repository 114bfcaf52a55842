/*
 * Lazily creates one PluginSettings2 that caches an IPluginConfig fetched for the environment
 * EnvGetter returns, and marks it for reload one day after loading. Every static getter goes
 * through GetConfig, which rebuilds an expired instance, loads a missing config, and otherwise
 * reuses the cache. When no config can be had, the getters return an empty string, 0, false or an
 * empty list instead of failing. Reinitialize replaces the Lazy, so the next access builds a fresh
 * instance without the cache or any provider set through SetEnvironmentProvider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Environment = Calbedex.Plugins.Core.RPC.Environment;

internal sealed class PluginSettings2
{
    private IPluginConfig ConfigCache;
    private DateTime CacheRefreshDate;
    private bool HasStartedMajorReset;
    private readonly TimeSpan TimeBetweenInvalidations = TimeSpan.FromDays(1);
    /// <summary>
    /// Defaults to FeatureFlags.GetEnvironment; SetEnvironmentProvider replaces it on the current
    /// instance only.
    /// </summary>
    private Func<Environment> EnvGetter = FeatureFlags.GetEnvironment;

    private PluginSettings2()
    {
    }

    private static Lazy<PluginSettings2> Singleton = new Lazy<PluginSettings2>(() => new PluginSettings2());

    private bool initializeCache()
    {
        // Once a fetch has succeeded the flag stays true, so later calls on the same instance
        // return false without fetching again.
        if (HasStartedMajorReset)
        {
            return false;
        }

        HasStartedMajorReset = true;

        Environment baseEnvironment = EnvGetter();
        ConfigCache = FetchConfig(baseEnvironment);

        if (ConfigCache == null)
        {
            // Cleared after a failed fetch, so the next GetConfig can retry.
            HasStartedMajorReset = false;

            return false;
        }

        DateTime now = DateTime.Now;
        // Uses local time, matching the DateTime.Now comparison in IsExpired.
        CacheRefreshDate = now + TimeBetweenInvalidations;

        Logger.LogInfo(PluginConfigExtensions.DescribeConfig(ConfigCache), null);
        Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372527129), baseEnvironment,
            now.ToString(ResourceStringLoader.LookupString(1372528085), CultureInfo.InvariantCulture),
            CacheRefreshDate.ToString(ResourceStringLoader.LookupString(1372528085), CultureInfo.InvariantCulture)), null);

        return true;
    }

    private static PluginSettings2 Instance()
    {
        return Singleton.Value;
    }

    private static IPluginConfig GetConfig()
    {
        if (IsExpired())
        {
            // Reinitialize drops the instance holding the provider, so the provider is saved here
            // and put on the new instance before the reload below.
            Func<Environment> provider = Instance().EnvGetter;
            Reinitialize(ResourceStringLoader.LookupString(1372528093));
            Instance().EnvGetter = provider;
        }

        if (IsLoaded())
        {
            return Instance().ConfigCache;
        }

        // A false result also covers an instance whose fetch already succeeded once, but a loaded
        // cache returns earlier, above.
        if (!Instance().initializeCache())
        {
            return null;
        }

        return Instance().ConfigCache;
    }

    public static string GetString(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig config = GetConfig();
        if (config == null)
        {
            return string.Empty;
        }

        string result = config.GetConfigValue(key);
        if (result == null)
        {
            return string.Empty;
        }

        return result;
    }

    public static int GetInt(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig config = GetConfig();
        if (config == null)
        {
            return 0;
        }

        return config.GetConfigInt(key);
    }

    public static bool GetBool(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig config = GetConfig();
        if (config == null)
        {
            return false;
        }

        return config.GetConfigBool(key);
    }

    public static double GetDouble(Calbedex.Plugins.Core.Config.PluginConfigKey key)
    {
        IPluginConfig config = GetConfig();
        if (config == null)
        {
            return 0;
        }

        return config.GetConfigDouble(key);
    }

    public static IReadOnlyList<PluginVersionKey> GetItems()
    {
        IPluginConfig config = GetConfig();
        IReadOnlyList<PluginVersionKey> result;
        if (config == null)
        {
            result = null;
        }
        else
        {
            // Items are selected for the program CadSessionState reports; a null from the config
            // becomes an empty list below.
            result = config.GetItemsForProgram(CadSessionState.GetCadProgram());
        }
        if (result == null)
        {
            return new List<PluginVersionKey>();
        }
        return result;
    }

    public static void Reinitialize(string source)
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372528055) + (string.IsNullOrWhiteSpace(source) ? string.Empty : ResourceStringLoader.LookupString(1372528017) + source), null);

        // Only the next Instance() call builds the new object. Until then IsLoaded and IsExpired
        // return false, because IsValueCreated is false.
        Singleton = new Lazy<PluginSettings2>(() => new PluginSettings2());
    }

    public static void SetEnvironmentProvider(Func<Environment> provider)
    {
        Instance().EnvGetter = provider;
    }

    private static IPluginConfig FetchConfig(Environment environment)
    {
        IRecord record = null;
        switch (environment)
        {
            case Environment.Prod:
            case Environment.Dev:
            case Environment.DevSds:
            case Environment.Stage:
            case Environment.Regression:
            case Environment.Hotfix:
            {
                // The hosted environments put EnvironmentSource first and append ContentChainLink;
                // the local ones below use the reverse order.
                record = new EnvironmentSource(environment).Append(new ContentChainLink(environment));
                break;
            }
            case Environment.Local:
            case Environment.LocalDev:
            case Environment.LocalProd:
            {
                record = new ContentChainLink(environment).Append(new EnvironmentSource(environment));
                break;
            }
            default:
            {
                // An unlisted environment leaves record null, so the warning below is logged and
                // null is returned.
                Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372528002), environment), null);
                break;
            }
        }

        if (record == null)
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372527962), null);

            return null;
        }

        return JsonSettingsParser.ParseDocument(record.ReadContent());
    }

    private static bool IsExpired()
    {
        // Checking IsValueCreated first keeps this and IsLoaded from creating the instance as a
        // side effect.
        return Singleton.IsValueCreated && Instance().ConfigCache != null && Instance().CacheRefreshDate < DateTime.Now;
    }

    public static bool IsLoaded()
    {
        return Singleton.IsValueCreated && Instance().ConfigCache != null;
    }
}
