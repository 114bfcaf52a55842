/// <summary>
/// Converts ViewFlags into an ExportOptions5 and returns null for null input. The target becomes
/// the building model file, visibility sets OnlySurroundings, and the lock state sets both
/// gridlines and rooms.
/// </summary>
internal static class ViewSettingsExtensions
{
    internal static ExportOptions5 ToViewSettings(this ViewFlags pinfo)
    {
        if (pinfo == null)
            return null;

        var snapshot = new ExportOptions5();
        snapshot.File = BuildingModelExtensions2.ToBuildingModel(pinfo.Target);
        snapshot.OnlySurroundings = pinfo.IsVisible();
        snapshot.EnableGridlines = pinfo.IsLocked();
        snapshot.EnableRooms = pinfo.IsLocked();
        return snapshot;
    }
}
