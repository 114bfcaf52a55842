/// <summary>
/// The group ID travels in the Counter's count slot; the Name is copied unchanged.
/// </summary>
internal static class ViewCaptureGroupMapper
{
    /// <summary>
    /// Converts an application ViewCaptureGroup to a Counter.
    /// </summary>
    public static Counter ToDto(this BimApiClient.ViewCaptureGroup a)
    {
        // Null in gives null out, matching the level mappings.
        if (a == null) return null;

        Counter rtn = new Counter();
        rtn.SetCount(a.ID);
        rtn.Name = a.Name;
        return rtn;
    }
    /// <summary>
    /// Converts a client ViewCaptureGroup to a Counter.
    /// </summary>
    public static Counter ToDto(this AppDtoModels.CadModelClient.ViewCaptureGroup a)
    {
        if (a == null) return null;

        Counter rtn = new Counter();
        rtn.SetCount(a.ID);
        rtn.Name = a.Name;
        return rtn;
    }
    /// <summary>
    /// Converts a Counter to an application ViewCaptureGroup.
    /// </summary>
    public static BimApiClient.ViewCaptureGroup ToViewCaptureGroup(this Counter a)
    {
        if (a == null) return null;

        BimApiClient.ViewCaptureGroup rtn = new BimApiClient.ViewCaptureGroup();
        // Reads back the value that ToDto stored with SetCount, so the ID round-trips.
        rtn.ID = a.GetCount();
        rtn.Name = a.Name;
        return rtn;
    }
    /// <summary>
    /// Converts a Counter to a client ViewCaptureGroup.
    /// </summary>
    public static AppDtoModels.CadModelClient.ViewCaptureGroup ToExternalViewCaptureGroup(this Counter a)
    {
        if (a == null) return null;

        AppDtoModels.CadModelClient.ViewCaptureGroup rtn = new AppDtoModels.CadModelClient.ViewCaptureGroup();
        rtn.ID = a.GetCount();
        rtn.Name = a.Name;
        return rtn;
    }
}
