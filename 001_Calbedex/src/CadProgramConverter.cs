/*
 * Converts between the two CAD program enumerations in both directions, as extension methods that
 * map Revit, Navisworks, Tekla and ArchiCAD one to one. Any other value throws
 * ArgumentOutOfRangeException carrying the rejected value, so a member added to either enum needs
 * a case in both switches.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;

internal static class CadProgramConverter
{
    public static CadProgram ToCadProgram(this CADProgramEnum program)
    {
        switch (program)
        {
            case CADProgramEnum.Revit:
                return CadProgram.Revit;
            case CADProgramEnum.Navisworks:
                return CadProgram.Navisworks;
            case CADProgramEnum.Tekla:
                return CadProgram.Tekla;
            case CADProgramEnum.ArchiCAD:
                // The two enums spell this member differently (ArchiCAD here, ArchiCad on the
                // other side), so the mapping is by case and not by name.
                return CadProgram.ArchiCad;
            default:
                throw new ArgumentOutOfRangeException(nameof(program), program, null);
        }
    }

    public static CADProgramEnum ToCadProgramEnum(this CadProgram program)
    {
        switch (program)
        {
            case CadProgram.Revit:
                return CADProgramEnum.Revit;
            case CadProgram.Navisworks:
                return CADProgramEnum.Navisworks;
            case CadProgram.Tekla:
                return CADProgramEnum.Tekla;
            case CadProgram.ArchiCad:
                return CADProgramEnum.ArchiCAD;
            default:
                // Reached for any value not listed above, including a numeric value cast into the
                // enum that has no named member.
                throw new ArgumentOutOfRangeException(nameof(program), program, null);
        }
    }
}
