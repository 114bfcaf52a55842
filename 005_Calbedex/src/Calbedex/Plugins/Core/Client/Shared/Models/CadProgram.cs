/*
 * CAD program codes; Unknown is 0, so unset fields read as Unknown.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public enum CadProgram
    {
        Unknown = 0,
        Revit = 1,
        ArchiCad = 2,
        Navisworks = 3,
        Tekla = 4
    }
}
