/*
 * Field levels from -1 to 3; FieldLegacy sits below None, which is the zero default.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum FieldLevelEnum
    {
        FieldLegacy = -1,
        None = 0,
        FieldBasic = 1,
        FieldStandard = 2,
        FieldPro = 3
    }
}
