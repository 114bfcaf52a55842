using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

/// <summary>
/// Starts at 1, so a default zero names no program.
/// </summary>
internal enum CadSoftware : int
{
    Revit = 1,
    ArchiCAD = 2,
    Navisworks = 3,
    Tekla = 4,
}
