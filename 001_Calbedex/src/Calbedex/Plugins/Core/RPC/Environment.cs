/*
 * Deployment environments with None at zero; inside this namespace the bare name Environment
 * resolves to this enum rather than System.Environment.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum Environment
    {
        None = 0,
        Prod = 1,
        Dev = 2,
        Local = 3,
        LocalDev = 4,
        DevSds = 5,
        Stage = 6,
        Regression = 7,
        Hotfix = 8
    }
}
