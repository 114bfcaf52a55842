/// <summary>
/// Maps a ViewBuilding onto a new ExportOptions4 by copying five of its values into setters; a null
/// input returns null rather than throwing.
/// </summary>
internal static class BuildingMappingExtensions
{
    public static ExportOptions4 ToRecord(this BimApiClient.ViewBuilding ctxt)
    {
        if (ctxt == null)
            return null;
        ExportOptions4 record = new ExportOptions4();
        record.SetStartOffset(ctxt.BuildingID);
        record.SetEndOffset(ctxt.BaseID);
        record.SetFormat(ctxt.Name);
        record.SetAuthor(ctxt.CachePath);
        record.SetOutputPath(ctxt.Tag);
        return record;
    }
}
