/*
 * Names the CAD programs a model can come from; Unknown is value 0, the default.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public enum CadProgram
    {
        Unknown, Revit, ArchiCad, Navisworks, Tekla
    }
}
