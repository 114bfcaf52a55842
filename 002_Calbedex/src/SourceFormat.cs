#pragma warning disable
#nullable disable

/// <summary>
/// Numbering starts at 1, so a default of 0 matches no format.
/// </summary>
public enum SourceFormat {
    Revit = 1,
    DWG = 2,
    Image = 3,
    IFC = 4,
    Paper = 5,
    ArchiCAD = 6,
    Navisworks = 7,
    Tekla = 8,
    PropertyAddon = 9,
    LandXML = 10,
    CalbedexBIM = 11,
}
