/*
 * Translates the CAD program enum between the RPC layer and the shared client model. Each
 * direction maps the same four programs: Revit, Navisworks, Tekla and ArchiCAD. Any other value
 * throws NotImplementedException, so a member added to either enum must be given a case here
 * first.
 */
using System;
using CadProgram = Calbedex.Plugins.Core.Client.Shared.Models.CadProgram;
using RPCCADProgram = Calbedex.Plugins.Core.RPC.CADProgramEnum;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

internal static class CadProgramMapping
{
    public static CadProgram ToCadProgram(this RPCCADProgram cadProgram)
    {
        switch (cadProgram)
        {
            case RPCCADProgram.Revit:
                return CadProgram.Revit;
            case RPCCADProgram.Navisworks:
                return CadProgram.Navisworks;
            case RPCCADProgram.Tekla:
                return CadProgram.Tekla;
            // The two enums spell this member differently, ArchiCAD on the RPC side and ArchiCad
            // in the model.
            case RPCCADProgram.ArchiCAD:
                return CadProgram.ArchiCad;
            // Values outside the four mapped programs throw instead of falling back to a default.
            default:
                throw new NotImplementedException();
        }
    }

    public static RPCCADProgram ToCadProgramEnum(this CadProgram cadProgram)
    {
        switch (cadProgram)
        {
            case CadProgram.Revit:
                return RPCCADProgram.Revit;
            case CadProgram.Navisworks:
                return RPCCADProgram.Navisworks;
            case CadProgram.Tekla:
                return RPCCADProgram.Tekla;
            case CadProgram.ArchiCad:
                return RPCCADProgram.ArchiCAD;
            // Same rule in reverse: an unmapped model value throws rather than being sent over
            // RPC.
            default:
                throw new NotImplementedException();
        }
    }
}
