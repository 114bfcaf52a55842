/// <summary>
/// Class for converting types.
/// </summary>
internal static class HostProductExtensions
{
    /// <summary>
    /// Every listed program maps one to one; any other value throws rather than returning a
    /// default.
    /// </summary>
    public static CadApplication ToHostApplication(this BimSoftware software)
    {
        switch (software)
        {
            case BimSoftware.Revit:
                return CadApplication.Revit;
            case BimSoftware.ArchiCad:
                return CadApplication.ArchiCAD;
            case BimSoftware.Navisworks:
                return CadApplication.Navisworks;
            case BimSoftware.Tekla:
                return CadApplication.Tekla;
        }
        throw new System.ArgumentOutOfRangeException(nameof(software), software, null);
    }
}
