
/// <summary>
/// Values start at 1; default(ModelFormat) is 0, which is not a named format.
/// </summary>
public enum ModelFormat : int
{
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
