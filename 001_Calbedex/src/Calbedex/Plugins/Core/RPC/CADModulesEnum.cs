/*
 * Plugin module kinds numbered 1 to 5, with no member at zero.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum CADModulesEnum
    {
        Comments = 1,
        Upload = 2,
        ClashDetection = 3,
        ModelSelection = 4,
        ModelValidation = 5
    }
}
