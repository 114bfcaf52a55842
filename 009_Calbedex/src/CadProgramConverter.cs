/// <summary>
/// Class for converting types.
/// </summary>
internal static class CadProgramConverter
{
    /// <summary>
    /// Extension that maps each listed BimSoftware member to the client enum member for the same
    /// program; any other value, including an undefined numeric cast, falls through to Unknown
    /// instead of throwing.
    /// </summary>
    public static BimApiClient.CadProgramEnum ToCadProgram(this BimSoftware software)
    {
        switch (software)
        {
            case BimSoftware.Revit:
                return BimApiClient.CadProgramEnum.Revit;
            case BimSoftware.ArchiCad:
                return BimApiClient.CadProgramEnum.ArchiCAD;
            case BimSoftware.Navisworks:
                return BimApiClient.CadProgramEnum.Navisworks;
            case BimSoftware.Tekla:
                return BimApiClient.CadProgramEnum.Tekla;
            default:
                return BimApiClient.CadProgramEnum.Unknown;
        }
    }
}
