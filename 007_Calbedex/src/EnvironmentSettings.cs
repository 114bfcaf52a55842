/*
 * Maps a deployment environment to a fixed set of looked-up endpoint strings and a list of enabled
 * products, then answers environment checks and builds keys and URLs from them. The constructor
 * fills every field through one switch, calling the private setters and picking the first product
 * as current; the getters return what was stored. Within this class only SwitchProduct changes the
 * current product after construction, and the Is checks, ResolveAccessKey and BuildProgramUrl
 * depend on that product together with the fixed environment. Key resolution asks the replaceable
 * cadProgramFactory first and falls back to values from the current product.
 */
using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;

using Environment = Calbedex.Plugins.Core.RPC.Environment;

public sealed class EnvironmentSettings
{
    /// <summary>
    /// Products enabled for the environment; every constructor case that doesn't throw assigns one
    /// or two entries, so the list is never empty and index 0 is a valid default.
    /// </summary>
    readonly List<EndpointInfo> TypeOfCalbedexApp;
    /// <summary>
    /// Current product; the Is checks and the fallbacks of ResolveAccessKey and ResolveSecretKey
    /// read it.
    /// </summary>
    EndpointInfo CalbedexAppletType;

    /// <summary>
    /// Base, auth and CDN URL backing fields, written only by the private setters called from the
    /// constructor.
    /// </summary>
    private string UAAppletTypeOfView;
    private string UAAppletTypeOfTypeDef;
    private string UAAppletTypeOfTypeInstance;

    /// <summary>
    /// Returned by GetProductKey, GetServerUrl and GetExtraUrl in that order; GetServerUrl's value
    /// is also the prefix for both non-local branches of BuildProgramUrl.
    /// </summary>
    readonly string UrlJsToolkit;
    readonly string UrlCalbedexFolderEvent;
    readonly string UrlCalbedexFolderApi;
    readonly Environment CurrentEnvironment;

    /// <summary>
    /// Public and replaceable; ResolveAccessKey and ResolveSecretKey call it on each invocation,
    /// and any exception it throws is caught and logged there before the fallback is used.
    /// </summary>
    public Func<IProjectEntry> cadProgramFactory = FeatureFlags.GetProjectEntry;

    public EnvironmentSettings(Environment environment)
    {
        // Set environment specific urls:
        switch (environment)
        {
            // Dev and DevSds share every value; IsDev and IsDevSds tell them apart only by the
            // stored environment.
            case Environment.Dev:
            case Environment.DevSds:
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Sandbox };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372552812));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372552764));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549619));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549597);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372549521);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372552460);
                break;

            case Environment.Local:
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Staging };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372552812));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372552764));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549619));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549597);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372552620);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372552626);
                break;

            case Environment.LocalDev:
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Development };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372552812));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372552764));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549619));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549597);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372552620);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372552460);
                break;

            case Environment.LocalProd:
                // Demo is the default here; switching to Training makes IsLocalAny false, so
                // ResolveAccessKey and BuildProgramUrl stop taking their local shortcut.
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Demo, EndpointInfo.Training };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372523308));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372549493));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549464));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549409);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372552620);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372551913);
                break;

            case Environment.Stage:
                // Stage enables the same products and the same strings as Prod except the server
                // URL, yet IsProd stays false here because it also requires Environment.Prod.
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Production, EndpointInfo.Test };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372523308));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372549493));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549464));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549409);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372549364);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372551913);
                break;

            case Environment.Regression:
                // Offline is enabled only here, so IsRegression, which checks just the product,
                // can be true only in this environment.
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Offline };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372552812));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372552764));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549619));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549597);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372549364);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372552920);
                break;

            case Environment.Hotfix:
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Legacy };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372523308));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372552764));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549464));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549409);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372549341);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372551913);
                break;

            case Environment.Prod:
                this.TypeOfCalbedexApp = new List<EndpointInfo> { EndpointInfo.Production, EndpointInfo.Test };
                this.SetBaseUrl(ResourceStringLoader.LookupString(1372523308));
                this.SetAuthUrl(ResourceStringLoader.LookupString(1372549493));
                this.SetCdnUrl(ResourceStringLoader.LookupString(1372549464));
                this.UrlJsToolkit = ResourceStringLoader.LookupString(1372549409);
                this.UrlCalbedexFolderEvent = ResourceStringLoader.LookupString(1372549341);
                this.UrlCalbedexFolderApi = ResourceStringLoader.LookupString(1372551913);
                break;

            // None and any unlisted value both throw before a product is chosen, so no instance
            // exists without a product list.
            case Environment.None:
                throw new UnsupportedEnvironmentException(string.Format(ResourceStringLoader.LookupString(1372549308), Environment.None));

            default:
                throw new ArgumentException(ResourceStringLoader.LookupString(1372550131));
        }

        // Set default to first in list
        this.CalbedexAppletType = this.TypeOfCalbedexApp[0];
        // Stored last and readonly, so GetEnvironment returns the constructor argument for the
        // object's lifetime.
        this.CurrentEnvironment = environment;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy, so a caller that adds or removes entries
    /// changes what SwitchProduct can select.
    /// </summary>
    public List<EndpointInfo> GetEnabledProducts()
    {
        return this.TypeOfCalbedexApp;
    }

    public EndpointInfo CurrentProduct { get => this.CalbedexAppletType; private set => this.CalbedexAppletType = value; }

    public string GetBaseUrl()
    {
        return this.UAAppletTypeOfView;
    }

    private void SetBaseUrl(string value)
    {
        this.UAAppletTypeOfView = value;
    }

    public string GetAuthUrl()
    {
        return this.UAAppletTypeOfTypeDef;
    }

    private void SetAuthUrl(string value)
    {
        this.UAAppletTypeOfTypeDef = value;
    }

    public string GetCdnUrl()
    {
        return this.UAAppletTypeOfTypeInstance;
    }

    private void SetCdnUrl(string value)
    {
        this.UAAppletTypeOfTypeInstance = value;
    }

    public string GetProductKey()
    {
        return this.UrlJsToolkit;
    }


    public string GetServerUrl()
    {
        return this.UrlCalbedexFolderEvent;
    }
    public string GetExtraUrl()
    {
        return this.UrlCalbedexFolderApi;
    }

    public Environment GetEnvironment()
    {
        return this.CurrentEnvironment;
    }

    /// <summary>
    /// An index outside the list makes the List indexer throw; the exception is logged with the
    /// index and environment, false is returned and the current product stays as it was. Example:
    /// in LocalProd, 1 selects Training and returns true, while 2 returns false.
    /// </summary>
    public bool SwitchProduct(int index)
    {
        try
        {
            this.CurrentProduct = this.GetEnabledProducts()[index];
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372550092), index, this.GetEnvironment()), ex);
        }

        return false;
    }

    public string GetEnvironmentName()
    {
        // Lower-cases the enum member name, so Environment.DevSds gives "devsds".
        return  this.GetEnvironment().ToString().ToLowerInvariant();
    }

    /// <summary>
    /// True only when the environment is Prod and the current product is Production or Test.
    /// </summary>
    public bool IsProd()
    {
        if (this.CalbedexAppletType.Equals(EndpointInfo.Production) || this.CalbedexAppletType.Equals(EndpointInfo.Test))
            return this.GetEnvironment() == Environment.Prod;
        return false;
    }

    public bool IsHotfix()
    {
        return this.CalbedexAppletType.Equals(EndpointInfo.Legacy) && this.GetEnvironment() == Environment.Hotfix;
    }

    public bool IsLocal()
    {
        return this.CalbedexAppletType.Equals(EndpointInfo.Staging) && this.GetEnvironment() == Environment.Local;
    }

    public bool IsDev()
    {
        return this.CalbedexAppletType.Equals(EndpointInfo.Sandbox) && this.GetEnvironment() == Environment.Dev;
    }

    public bool IsDevSds()
    {
        return this.CalbedexAppletType.Equals(EndpointInfo.Sandbox) && this.GetEnvironment() == Environment.DevSds;
    }

    /// <summary>
    /// Unlike the other checks, this ignores the current product.
    /// </summary>
    public bool IsStage()
    {
        return this.GetEnvironment() == Environment.Stage;
    }

    /// <summary>
    /// Each environment counts only with its default product: Local with Staging, LocalDev with
    /// Development, LocalProd with Demo. Local and LocalDev enable one product each, so only
    /// LocalProd can stop counting as local, through SwitchProduct.
    /// </summary>
    public bool IsLocalAny()
    {
        return this.IsLocal() || 
            (this.CalbedexAppletType.Equals(EndpointInfo.Development) && this.GetEnvironment() == Environment.LocalDev) ||
                (this.CalbedexAppletType.Equals(EndpointInfo.Demo) && this.GetEnvironment() == Environment.LocalProd);
    }

    public bool IsRegression()
    {
        return this.CalbedexAppletType.Equals(EndpointInfo.Offline);
    }

    /// <summary>
    /// Local environments get a fixed looked-up string; otherwise a non-empty description from the
    /// factory's entry wins. If the factory returns null, the description is empty or a call throws
    /// (logged), a warning is logged and the current product's host is returned.
    /// </summary>
    public string ResolveAccessKey()
    {
        if (this.IsLocalAny())
        {
            return ResourceStringLoader.LookupString(1372552620);
        }

        try
        {
            IProjectEntry entry = this.cadProgramFactory();
            if (entry != null)
            {
                string description = entry.GetDescription();
                if (!string.IsNullOrEmpty(description))
                {
                    return description;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372550013) + ex.Message + ResourceStringLoader.LookupString(1372549933), ex);
        }

        Logger.LogWarning(ResourceStringLoader.LookupString(1372549892), null);

        return this.CurrentProduct.GetHost();
    }

    public string BuildProgramUrl()
    {
        if (this.IsLocalAny())
        {
            return ResourceStringLoader.LookupString(1372552620);
        }

        // In Dev and DevSds the only product is Sandbox, so this branch is always taken there and
        // the server URL gets two fixed segments.
        if (this.IsDev() || this.IsDevSds())
        {
            return AppUtilities.JoinWithSlashes(this.GetServerUrl(), new string[] { ResourceStringLoader.LookupString(1372549842), ResourceStringLoader.LookupString(1372549848) });
        }

        // Other environments append the lower-cased CAD program name and the plugin version with
        // dots turned into dashes, e.g. version 2.4.1 becomes segment 2-4-1.
        CadProgram program = CadSessionState.GetCadProgram();
        string programName = program.ToString().ToLower();
        string version = CadSessionState.GetPluginVersionText().Replace('.', '-');

        return AppUtilities.JoinWithSlashes(this.GetServerUrl(), new string[] { programName, version });
    }

    /// <summary>
    /// Same lookup order as ResolveAccessKey but with no local shortcut: the entry's secret key if
    /// non-empty, else a warning and the current product's label.
    /// </summary>
    public string ResolveSecretKey()
    {
        try
        {
            IProjectEntry entry = this.cadProgramFactory();
            if (entry != null)
            {
                string secret = entry.GetSecretKey();
                if (!string.IsNullOrEmpty(secret))
                {
                    return secret;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372549828) + ex.Message, ex);
        }

        Logger.LogWarning(ResourceStringLoader.LookupString(1372549784), null);

        return this.CurrentProduct.GetLabel();
    }
}
