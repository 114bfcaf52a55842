/// <summary>
/// CAD host applications numbered from 1, so the default value 0 has no name.
/// </summary>
internal enum CadApplication {
    Revit = 1,
    ArchiCAD,
    Navisworks,
    Tekla,
}
