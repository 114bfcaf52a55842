using Calbedex.Plugins.Core.Client.Shared.Models;
using CadModelClient = App.Assets.Columns.CadModelClient;

/// <summary>
/// Maps between three enums for the same four CAD programs: the shared CadProgram, the service
/// client's CADServiceCommandsCADProgramEnum, and AppModels.CadProgramEnum. Each method is a
/// one-to-one switch by program name, and any value without a case throws
/// UnknownEnumMappingException rather than picking a default, so adding a program to any of these
/// enums needs a matching case in every switch that reads that enum.
/// </summary>
internal static class CadProgramExtensions
{
    /// <summary>
    /// Convert CADServiceCommandsCADProgramEnum to CadProgram
    /// </summary>
    public static CadProgram ToCadProgram(this CadModelClient.CADServiceCommandsCADProgramEnum program)
    {
        // The service enum spells ArchiCAD in capitals while CadProgram uses ArchiCad; the case
        // labels bridge that difference.
        switch (program)
        {
            case CadModelClient.CADServiceCommandsCADProgramEnum.Revit: return CadProgram.Revit;
            case CadModelClient.CADServiceCommandsCADProgramEnum.ArchiCAD: return CadProgram.ArchiCad;
            case CadModelClient.CADServiceCommandsCADProgramEnum.Navisworks: return CadProgram.Navisworks;
            case CadModelClient.CADServiceCommandsCADProgramEnum.Tekla: return CadProgram.Tekla;
            // Any service value beyond the four listed, including an undefined numeric cast, ends
            // here instead of returning a guess.
            default: throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(program);
        }
    }
    
    /// <summary>
    /// Convert CadProgram to CADServiceCommandsCADProgramEnum
    /// </summary>
    public static CadModelClient.CADServiceCommandsCADProgramEnum ToServiceCadProgram(this CadProgram program)
    {
        // Inverse of the method above, so a round trip holds: CadProgram.Tekla becomes the service
        // Tekla and maps back to CadProgram.Tekla.
        switch (program)
        {
            case CadProgram.Revit: return CadModelClient.CADServiceCommandsCADProgramEnum.Revit;
            case CadProgram.ArchiCad: return CadModelClient.CADServiceCommandsCADProgramEnum.ArchiCAD;
            case CadProgram.Navisworks: return CadModelClient.CADServiceCommandsCADProgramEnum.Navisworks;
            case CadProgram.Tekla: return CadModelClient.CADServiceCommandsCADProgramEnum.Tekla;
            default: throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(program);
        }
    }

    /// <summary>
    /// Convert CadProgram to CadProgramEnum
    /// </summary>
    public static AppModels.CadProgramEnum ToCadProgramEnum(this CadProgram program)
    {
        // AppModels spells ArchiCad the same way CadProgram does, so every case maps to an
        // identically named member.
        switch (program)
        {
            case CadProgram.Revit: return AppModels.CadProgramEnum.Revit;
            case CadProgram.ArchiCad: return AppModels.CadProgramEnum.ArchiCad;
            case CadProgram.Navisworks: return AppModels.CadProgramEnum.Navisworks;
            case CadProgram.Tekla: return AppModels.CadProgramEnum.Tekla;
            default: throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(program);
        }
    }

    /// <summary>
    /// Convert CadProgramEnum to CadProgram
    /// </summary>
    public static CadProgram ToCadProgram(this AppModels.CadProgramEnum program)
    {
        // Inverse of ToCadProgramEnum; combining both lets a service value reach AppModels through
        // CadProgram as the shared middle type.
        switch (program)
        {
            case AppModels.CadProgramEnum.Revit: return CadProgram.Revit;
            case AppModels.CadProgramEnum.ArchiCad: return CadProgram.ArchiCad;
            case AppModels.CadProgramEnum.Navisworks: return CadProgram.Navisworks;
            case AppModels.CadProgramEnum.Tekla: return CadProgram.Tekla;
            default: throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(program);
        }
    }
}
