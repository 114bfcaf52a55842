/*
 * Numbered enum of the CAD programs the client code distinguishes.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public enum CadProgram
    {
        Revit = 1,
        ArchiCad = 2,
        Navisworks = 3,
        Tekla = 4,
    }
}
