/// <summary>
/// Names CAD hosts with the same numbers as CadSource, which adds Unknown as zero.
/// </summary>
internal enum CadApplication
{
    Revit = 1,
    ArchiCAD = 2,
    Navisworks = 3,
    Tekla = 4
}
