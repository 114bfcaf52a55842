/*
 * CAD programs numbered 1 to 4, the same values as CadProgram.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum CADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }
}
