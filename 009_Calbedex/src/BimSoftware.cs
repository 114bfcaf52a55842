public enum BimSoftware
{
    Unknown,
    Revit,
    ArchiCad,
    Navisworks,
    Tekla
}
