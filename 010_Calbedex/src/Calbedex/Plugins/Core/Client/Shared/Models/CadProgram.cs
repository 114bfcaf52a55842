/*
 * Integer codes for CAD host programs, with zero reserved for Unknown.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public enum CadProgram : int
    {
        Unknown = 0,
        Revit = 1,
        ArchiCad = 2,
        Navisworks = 3,
        Tekla = 4,
    }
}
