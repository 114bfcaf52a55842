/*
 * Names four CAD programs with values 1 to 4, the same numbers as CADProgramEnum; zero matches no
 * member.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public enum CadProgram
    {
        Revit = 1,
        ArchiCad = 2,
        Navisworks = 3,
        Tekla = 4
    }
}
