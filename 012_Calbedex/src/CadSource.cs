/// <summary>
/// CAD host tag whose default value is Unknown; values 1 to 4 match CadApplication.
/// </summary>
public enum CadSource
{
    Unknown = 0,
    Revit = 1,
    ArchiCad = 2,
    Navisworks = 3,
    Tekla = 4
}
