/*
 * Converts a CadProgram value into the matching CadApplication value, with one case for each of
 * the four supported programs.
 */
#pragma warning disable CS1591

using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class CadProgramExtensions
{
    public static CadApplication ToCadSoftware(this CadProgram e)
    {
        switch (e)
        {
            case CadProgram.Revit:
                return CadApplication.Revit;
            case CadProgram.ArchiCad:
                return CadApplication.ArchiCAD;
            case CadProgram.Navisworks:
                return CadApplication.Navisworks;
            case CadProgram.Tekla:
                return CadApplication.Tekla;
        }
        // Any value that no case matches, such as an integer cast to CadProgram, ends up here and
        // throws instead of returning a default application.
        throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(e);
    }
}
