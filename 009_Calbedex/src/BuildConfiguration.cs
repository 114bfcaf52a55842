/*
 * Resolves the names, endpoints and release tracks for one deployment environment once, in the
 * constructor, and exposes them through getters. The constructor's switch fills the
 * per-environment values and makes the first listed track current; TrySwitchTrack can later move
 * to another entry of that list. The Is* checks pair the current track with the environment.
 * GetServiceUrl, BuildApiUrl and GetBuildHash use those checks to choose between fixed local
 * values, the ConfigProvider produced by ConfigFactory, and fallbacks taken from the current
 * track.
 */
using System;
using System.Collections.Generic;

public sealed class BuildConfiguration
{
    /// <summary>
    /// Release tracks allowed for this environment, in order; index 0 becomes the initial
    /// CurrentTrack and TrySwitchTrack indexes into this list.
    /// </summary>
    private readonly List<ReleaseChannel> _tracks;
    private ReleaseChannel _currentTrack;
    private string _displayName;
    private string _portalUrl;
    private string _apiBaseUrl;
    private readonly string _hostUrl;
    private readonly string _apiUrl;
    private readonly string _apiUrlTemplate;
    private readonly DeploymentEnvironment _environment;

    /// <summary>
    /// Invoked afresh on every GetServiceUrl and GetBuildHash call, so assigning another delegate
    /// changes where those values come from; a null provider, an empty value or an exception falls
    /// back to the current track's values.
    /// </summary>
    public Func<ConfigProvider> ConfigFactory = StoreProvider.GetConfigProvider;

    public BuildConfiguration(DeploymentEnvironment environment)
    {
        // Each case must set every readonly field and at least one track, because the constructor
        // reads GetTracks()[0] right after the switch. Several cases reuse the same string keys;
        // Stage and Prod, for example, differ only in the key used for _apiUrl.
        switch (environment)
        {
            case DeploymentEnvironment.Dev:
            case DeploymentEnvironment.DevSds:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.LegacyBeta };
                SetDisplayName(StringTable.kjf(1874102344));
                SetPortalUrl(StringTable.kjf(1874102296));
                SetApiBaseUrl(StringTable.kjf(1874102311));
                _hostUrl = StringTable.kjf(1874102265);
                _apiUrl = StringTable.kjf(1874102149);
                _apiUrlTemplate = StringTable.kjf(1874103080);
                break;
            case DeploymentEnvironment.Local:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Secondary };
                SetDisplayName(StringTable.kjf(1874102344));
                SetPortalUrl(StringTable.kjf(1874102296));
                SetApiBaseUrl(StringTable.kjf(1874102311));
                _hostUrl = StringTable.kjf(1874102265);
                _apiUrl = StringTable.kjf(1874103176);
                _apiUrlTemplate = StringTable.kjf(1874103270);
                break;
            case DeploymentEnvironment.LocalDev:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Beta };
                SetDisplayName(StringTable.kjf(1874102344));
                SetPortalUrl(StringTable.kjf(1874102296));
                SetApiBaseUrl(StringTable.kjf(1874102311));
                _hostUrl = StringTable.kjf(1874102265);
                _apiUrl = StringTable.kjf(1874103176);
                _apiUrlTemplate = StringTable.kjf(1874103080);
                break;
            case DeploymentEnvironment.LocalProd:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Stable, ReleaseChannel.Legacy };
                SetDisplayName(StringTable.kjf(1874132224));
                SetPortalUrl(StringTable.kjf(1874102177));
                SetApiBaseUrl(StringTable.kjf(1874102140));
                _hostUrl = StringTable.kjf(1874102037);
                _apiUrl = StringTable.kjf(1874103176);
                _apiUrlTemplate = StringTable.kjf(1874103501);
                break;
            case DeploymentEnvironment.Stage:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Primary, ReleaseChannel.Custom };
                SetDisplayName(StringTable.kjf(1874132224));
                SetPortalUrl(StringTable.kjf(1874102177));
                SetApiBaseUrl(StringTable.kjf(1874102140));
                _hostUrl = StringTable.kjf(1874102037);
                _apiUrl = StringTable.kjf(1874102048);
                _apiUrlTemplate = StringTable.kjf(1874103501);
                break;
            case DeploymentEnvironment.Regression:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Fallback };
                SetDisplayName(StringTable.kjf(1874102344));
                SetPortalUrl(StringTable.kjf(1874102296));
                SetApiBaseUrl(StringTable.kjf(1874102311));
                _hostUrl = StringTable.kjf(1874102265);
                _apiUrl = StringTable.kjf(1874102048);
                _apiUrlTemplate = StringTable.kjf(1874102524);
                break;
            case DeploymentEnvironment.Hotfix:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Unknown };
                SetDisplayName(StringTable.kjf(1874132224));
                SetPortalUrl(StringTable.kjf(1874102296));
                SetApiBaseUrl(StringTable.kjf(1874102140));
                _hostUrl = StringTable.kjf(1874102037);
                _apiUrl = StringTable.kjf(1874102009);
                _apiUrlTemplate = StringTable.kjf(1874103501);
                break;
            case DeploymentEnvironment.Prod:
                _tracks = new List<ReleaseChannel> { ReleaseChannel.Primary, ReleaseChannel.Custom };
                SetDisplayName(StringTable.kjf(1874132224));
                SetPortalUrl(StringTable.kjf(1874102177));
                SetApiBaseUrl(StringTable.kjf(1874102140));
                _hostUrl = StringTable.kjf(1874102037);
                _apiUrl = StringTable.kjf(1874102009);
                _apiUrlTemplate = StringTable.kjf(1874103501);
                break;
            // None is rejected with a ConfigurationException that names it, while any value
            // outside the listed cases, such as an undefined number cast to the enum, gets an
            // ArgumentException.
            case DeploymentEnvironment.None:
                throw new ConfigurationException(string.Format(StringTable.kjf(1874101912), DeploymentEnvironment.None));
            default:
                throw new ArgumentException(StringTable.kjf(1874101799));
        }

        // Starts on the first listed track, so LocalProd begins on Stable rather than Legacy.
        CurrentTrack = GetTracks()[0];
        _environment = environment;
    }

    /// <summary>
    /// Returns the field itself, so changes a caller makes to this list also change what
    /// TrySwitchTrack can select.
    /// </summary>
    public List<ReleaseChannel> GetTracks()
    {
        return _tracks;
    }

    public ReleaseChannel CurrentTrack
    {
        get { return _currentTrack; }
        private set { _currentTrack = value; }
    }

    public string GetDisplayName()
    {
        return _displayName;
    }

    private void SetDisplayName(string value)
    {
        _displayName = value;
    }

    public string GetPortalUrl()
    {
        return _portalUrl;
    }

    private void SetPortalUrl(string value)
    {
        _portalUrl = value;
    }

    /// <summary>
    /// The page a user is sent to for a newer plug-in: the environment's portal.
    /// </summary>
    public string GetVersion()
    {
        return GetPortalUrl();
    }

    public string GetApiBaseUrl()
    {
        return _apiBaseUrl;
    }

    private void SetApiBaseUrl(string value)
    {
        _apiBaseUrl = value;
    }

    public string GetHostUrl()
    {
        return _hostUrl;
    }

    public string GetApiUrl()
    {
        return _apiUrl;
    }

    public string GetApiUrlTemplate()
    {
        return _apiUrlTemplate;
    }

    public DeploymentEnvironment GetEnvironment()
    {
        return _environment;
    }

    /// <summary>
    /// An out-of-range index makes the list indexer throw; the exception is logged with the index
    /// and environment, CurrentTrack keeps its old value and false is returned. Example: for
    /// LocalProd, index 1 selects Legacy, while index 2 returns false.
    /// </summary>
    public bool TrySwitchTrack(int index)
    {
        try
        {
            CurrentTrack = GetTracks()[index];
            return true;
        }
        catch (Exception ex)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874101736), index, GetEnvironment()), ex);
        }
        return false;
    }

    /// <summary>
    /// Lowercases the enum name, so LocalProd gives "localprod".
    /// </summary>
    public string GetEnvironmentName()
    {
        return GetEnvironment().ToString().ToLowerInvariant();
    }

    /// <summary>
    /// True only when the environment is Prod and the track is Primary or Custom; Stage has the
    /// same tracks but is never reported here.
    /// </summary>
    public bool IsProd()
    {
        if (CurrentTrack.Equals(ReleaseChannel.Primary) || CurrentTrack.Equals(ReleaseChannel.Custom))
        {
            return GetEnvironment() == DeploymentEnvironment.Prod;
        }
        return false;
    }

    public bool IsHotfix()
    {
        return CurrentTrack.Equals(ReleaseChannel.Unknown) && GetEnvironment() == DeploymentEnvironment.Hotfix;
    }

    public bool IsLocal()
    {
        return CurrentTrack.Equals(ReleaseChannel.Secondary) && GetEnvironment() == DeploymentEnvironment.Local;
    }

    /// <summary>
    /// IsDev and IsDevSds both require LegacyBeta, the only track those environments receive, so in
    /// practice they are told apart by the environment alone.
    /// </summary>
    public bool IsDev()
    {
        return CurrentTrack.Equals(ReleaseChannel.LegacyBeta) && GetEnvironment() == DeploymentEnvironment.Dev;
    }

    public bool IsDevSds()
    {
        return CurrentTrack.Equals(ReleaseChannel.LegacyBeta) && GetEnvironment() == DeploymentEnvironment.DevSds;
    }

    /// <summary>
    /// Unlike the neighbouring checks, this one ignores the current track.
    /// </summary>
    public bool IsStage()
    {
        return GetEnvironment() == DeploymentEnvironment.Stage;
    }

    /// <summary>
    /// True for three pairs: Local on Secondary, LocalDev on Beta and LocalProd on Stable.
    /// LocalProd switched to Legacy is not a local build, so it takes the remote paths in
    /// GetServiceUrl and BuildApiUrl.
    /// </summary>
    public bool IsLocalBuild()
    {
        if (!IsLocal())
        {
            if (!CurrentTrack.Equals(ReleaseChannel.Beta) || GetEnvironment() != DeploymentEnvironment.LocalDev)
            {
                return CurrentTrack.Equals(ReleaseChannel.Stable) && GetEnvironment() == DeploymentEnvironment.LocalProd;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks only the track, so any environment whose current track is Fallback counts, whatever
    /// GetEnvironment returns.
    /// </summary>
    public bool IsRegression()
    {
        return CurrentTrack.Equals(ReleaseChannel.Fallback);
    }

    /// <summary>
    /// Resolves in three tiers. Local builds get a fixed string, the same key that Local, LocalDev
    /// and LocalProd store as _apiUrl. Otherwise a non-empty URL from the provider wins. Otherwise
    /// a warning is logged and the current track's description is returned. A thrown exception is
    /// logged as an error and then also reaches the warning and the fallback.
    /// </summary>
    public string GetServiceUrl()
    {
        if (IsLocalBuild())
        {
            return StringTable.kjf(1874103176);
        }
        try
        {
            ConfigProvider provider = ConfigFactory();
            if (provider != null)
            {
                string url = provider.GetServiceUrl();
                if (!string.IsNullOrEmpty(url))
                {
                    return url;
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874101593) + ex.Message + StringTable.kjf(1874101513), ex);
        }
        FileLogger.Warn(StringTable.kjf(1874101552), null);
        return CurrentTrack.GetDescription();
    }

    /// <summary>
    /// Local builds get the same fixed string as GetServiceUrl, and Dev and DevSds append two fixed
    /// segments to the API URL. Every other case appends the lowercased program type name and the
    /// plug-in version with its dots turned into hyphens; for example, version 2.5.1 becomes the
    /// segment 2-5-1.
    /// </summary>
    public string BuildApiUrl()
    {
        if (IsLocalBuild())
        {
            return StringTable.kjf(1874103176);
        }
        if (IsDev() || IsDevSds())
        {
            return AppUtilities.JoinUrlPath(GetApiUrl(), new string[] { StringTable.kjf(1874101446), StringTable.kjf(1874101500) });
        }
        BimSoftware programType = CadSession.GetProgramType();
        string programName = programType.ToString().ToLower();
        string version = CadSession.GetPluginVersionString().Replace('.', '-');
        return AppUtilities.JoinUrlPath(GetApiUrl(), new string[] { programName, version });
    }

    /// <summary>
    /// Follows the same pattern as GetServiceUrl but has no local shortcut: it returns a non-empty
    /// hash from the provider, or else logs a warning and returns the current track's title.
    /// </summary>
    public string GetBuildHash()
    {
        try
        {
            ConfigProvider provider = ConfigFactory();
            if (provider != null)
            {
                string hash = provider.GetBuildHash();
                if (!string.IsNullOrEmpty(hash))
                {
                    return hash;
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874101488) + ex.Message, ex);
        }
        FileLogger.Warn(StringTable.kjf(1874101436), null);
        return CurrentTrack.GetTitle();
    }
}
