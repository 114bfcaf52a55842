/// <summary>
/// Reports version, environment, online, sign-in and trial state, feature access with an extra
/// flag, the user id and the database name.
/// </summary>
public interface IEnvironmentInfo
{
    string GetVersion();

    Calbedex.Plugins.Core.RPC.Environment GetEnvironment();

    bool IsOnline();

    bool IsAuthenticated();

    bool IsTrialMode();

    bool CanAccess(PluginFeature p0, bool p1);

    string GetUserId();

    string GetDatabaseName();
}
