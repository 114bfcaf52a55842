/*
 * Keeps one configuration reader for the current environment in a lazily created singleton and
 * answers typed lookups from it. Each static getter first replaces an expired instance, then reads
 * from an existing reader or tries to build one, returning an empty or zero default if none can be
 * made. Building a reader picks combined sources by environment, loads config from them, sets a
 * one-day expiry and logs every key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calbedex.Plugins.Core.Config;

internal sealed class PluginConfigCache
{
    private IPluginConfigReader _configReader;
    private DateTime _expiresAt;
    /// <summary>
    /// Set before the reader is built and cleared again if none could be made, so a failed attempt
    /// is retried on the next lookup.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// A reader built at 09:00 local time expires at 09:00 the next day, and the first lookup after
    /// that rebuilds it.
    /// </summary>
    private readonly TimeSpan _lifetime = TimeSpan.FromDays(1.0);
    /// <summary>
    /// SetEnvironmentProvider replaces this; ResetExpired carries it into the new instance, but
    /// Reset does not.
    /// </summary>
    private Func<global::Calbedex.Plugins.Core.RPC.Environment> _environmentProvider = SessionManager.GetEnvironment;

    private PluginConfigCache()
    {
    }

    private static readonly Func<PluginConfigCache> Factory = () => new PluginConfigCache();
    /// <summary>
    /// Not readonly, because Reset swaps in a new Lazy whose first Value access builds a fresh
    /// object.
    /// </summary>
    private static Lazy<PluginConfigCache> _instance = new Lazy<PluginConfigCache>(Factory);

    private bool TryInitialize() {
        if (_isInitialized)
        {
            return false;
        }
        _isInitialized = true;
        global::Calbedex.Plugins.Core.RPC.Environment environment = _environmentProvider.Invoke();
        _configReader = CreateConfigReader(environment);
        if (_configReader == null)
        {
            _isInitialized = false;
            return false;
        }
        DateTime now = DateTime.Now;
        // Expiry is set before LogAllKeys runs, so its GetString calls find a live, unexpired
        // reader and read from it instead of starting a reset or another initialization.
        _expiresAt = now + _lifetime;
        LogAllKeys();
        FileLogger.Info(string.Format(StringResolver.Resolve(539598054), environment, now.ToString(StringResolver.Resolve(539597866), CultureInfo.InvariantCulture), _expiresAt.ToString(StringResolver.Resolve(539597866), CultureInfo.InvariantCulture)), null);
        return true;
    }

    private static PluginConfigCache Instance()
    {
        return _instance.Value;
    }
    public static string GetString(PluginConfigKey key) {
        if (IsExpired())
        {
            ResetExpired();
        }
        if (_instance.IsValueCreated && Instance()._configReader != null)
        {
            return Instance()._configReader.GetString(key);
        }
        // An environment matched by no case yields no reader, so the lookup returns an empty
        // string; the other getters return 0, false or an empty list at this point.
        if (!Instance().TryInitialize() || Instance()._configReader == null)
        {
            return string.Empty;
        }
        return Instance()._configReader.GetString(key);
    }
    public static int GetInt(PluginConfigKey key)
    {
        if (IsExpired())
        {
            ResetExpired();
        }
        if (_instance.IsValueCreated && Instance()._configReader != null)
        {
            return Instance()._configReader.GetInt(key);
        }
        if (!Instance().TryInitialize() || Instance()._configReader == null)
        {
            return 0;
        }
        return Instance()._configReader.GetInt(key);
    }
    public static bool GetBool(PluginConfigKey key) {
        if (IsExpired()) {
            ResetExpired();
        }
        if (_instance.IsValueCreated && Instance()._configReader != null)
        {
            return Instance()._configReader.GetBool(key);
        }
        if (!Instance().TryInitialize() || Instance()._configReader == null)
        {
            return false;
        }
        return Instance()._configReader.GetBool(key);
    }
    public static double GetDouble(PluginConfigKey key) {
        if (IsExpired())
        {
            ResetExpired();
        }
        if (_instance.IsValueCreated && Instance()._configReader != null)
        {
            return Instance()._configReader.GetDouble(key);
        }
        if (!Instance().TryInitialize() || Instance()._configReader == null)
        {
            return 0;
        }
        return Instance()._configReader.GetDouble(key);
    }
    public static IReadOnlyList<VersionKey> GetEntries()
    {
        if (IsExpired())
        {
            ResetExpired();
        }
        if (_instance.IsValueCreated && Instance()._configReader != null)
        {
            // The program type is read from the session on each call, so the returned list follows
            // its current value.
            return Instance()._configReader.GetProgramList(PluginSession.GetProgramType());
        }
        if (!Instance().TryInitialize() || Instance()._configReader == null)
        {
            return new List<VersionKey>().AsReadOnly();
        }
        return Instance()._configReader.GetProgramList(PluginSession.GetProgramType());
    }
    public static void Reset() {
        FileLogger.Info(StringResolver.Resolve(539597858), null);
        // The new instance starts with SessionManager.GetEnvironment again, dropping any provider
        // set earlier.
        _instance = new Lazy<PluginConfigCache>(Factory);
    }
    /// <summary>
    /// Resets an expired instance, keeping the environment provider set on it.
    /// </summary>
    private static void ResetExpired() {
        Func<global::Calbedex.Plugins.Core.RPC.Environment> provider = Instance()._environmentProvider;
        Reset();
        // This Instance() call builds the new object, so the lookup that triggered the reset finds
        // a created instance with no reader and goes on to initialize it.
        Instance()._environmentProvider = provider;
    }
    public static void SetEnvironmentProvider(Func<global::Calbedex.Plugins.Core.RPC.Environment> environmentProvider)
    {
        // Creates the singleton if needed; an existing reader keeps its environment until it
        // expires or Reset runs.
        Instance()._environmentProvider = environmentProvider;
    }
    private static IPluginConfigReader CreateConfigReader(global::Calbedex.Plugins.Core.RPC.Environment environment)
    {
        IMergeable source = null;
        // Prod through Hotfix put the EnvironmentTextSource first, while Local and LocalDev put it
        // second; any other value leaves source null.
        switch (environment)
        {
            case global::Calbedex.Plugins.Core.RPC.Environment.Prod:
            case global::Calbedex.Plugins.Core.RPC.Environment.Dev:
            case global::Calbedex.Plugins.Core.RPC.Environment.DevSds:
            case global::Calbedex.Plugins.Core.RPC.Environment.Stage:
            case global::Calbedex.Plugins.Core.RPC.Environment.Regression:
            case global::Calbedex.Plugins.Core.RPC.Environment.Hotfix:
                source = new EnvironmentTextSource(environment).Combine(new lw(environment));
                break;
            case global::Calbedex.Plugins.Core.RPC.Environment.Local:
            case global::Calbedex.Plugins.Core.RPC.Environment.LocalDev:
                source = new lw(environment).Combine(new EnvironmentTextSource(environment));
                break;
            default:
                FileLogger.Info(string.Format(StringResolver.Resolve(539597829), environment), null);
                break;
        }
        if (source == null)
        {
            FileLogger.Warn(StringResolver.Resolve(539597901), null);
            return null;
        }
        return ConfigLoader.LoadConfig(source.GetIdentifier());
    }
    private static void LogAllKeys()
    {
        // Every PluginConfigKey value is logged with its current string value.
        List<PluginConfigKey> keys = Enum.GetValues(typeof(PluginConfigKey)).Cast<PluginConfigKey>().ToList();
        FileLogger.Info(StringResolver.Resolve(539595677), null);
        keys.ForEach(key => FileLogger.Info(StringResolver.Resolve(539597954) + key.ToString() + StringResolver.Resolve(539598070) + GetString(key), null));
        FileLogger.Info(StringResolver.Resolve(539595771), null);
    }
    private static bool IsExpired()
    {
        // Only a created instance with a reader can expire, so a cache that never initialized is
        // never reported expired.
        return _instance.IsValueCreated && Instance()._configReader != null && Instance()._expiresAt < DateTime.Now;
    }
}
