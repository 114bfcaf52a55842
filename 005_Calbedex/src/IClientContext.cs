/// <summary>
/// Read-only view of client state: base URL, environment, language and version, plus online, trial,
/// licence and feature-access checks, where HasAccess also takes a caller-supplied default value.
/// </summary>
public interface IClientContext
{
    string GetBaseUrl();
    Calbedex.Plugins.Core.RPC.Environment GetEnvironment();
    bool IsOnline();
    bool IsTrial();
    bool IsLicensed();
    bool HasAccess(ModuleFeature feature, bool defaultValue);
    string GetLanguage();
    string GetVersion();
}
