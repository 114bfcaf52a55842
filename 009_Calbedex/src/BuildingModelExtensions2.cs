/// <summary>
/// Copies a TraceRecord into a new UploadRecord2, returning null for null input.
/// </summary>
internal static class BuildingModelExtensions2
{
    internal static UploadRecord2 ToBuildingModel(this TraceRecord record)
    {
        if (record == null)
        {
            return null;
        }

        UploadRecord2 model = new UploadRecord2();
        model.BuildingModelID = record.StartTicks;
        model.BuildingModelBaseID = record.EndTicks;
        model.FolderID = record.ElapsedTicks;
        model.UploadLogID = record.ThreadId;
        model.Filename = record.Label;
        // Properties stays null when GetItems returns null; otherwise each item goes through
        // ValueConverters.FromWireValue.
        model.Properties = record.GetItems()?.ConvertAll<FieldValue>(ValueConverters.FromWireValue);
        return model;
    }
}
