/// <summary>
/// Numbers four CAD host programs from one, so the default value zero names none of them.
/// </summary>
internal enum CadProgram2
{
    Revit = 1,
    ArchiCAD = 2,
    Navisworks = 3,
    Tekla = 4,
}
