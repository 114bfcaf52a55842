/// <summary>
/// The upload window's properties for a model: ValidationRules' set, with the level property also
/// when the target building is locked, because the locked building's level check
/// (UploadPluginBase.ValidateFilesAgainstRules) reads its records from that property.
/// </summary>
internal sealed class ModelUploadRules : ValidationRules
{
    public ModelUploadRules(bool includeFinishSchedules, bool buildingLocked)
        : base(includeFinishSchedules)
    {
        // With the flag set the base has added the level property already; it goes in before the
        // title, which stays last.
        if (buildingLocked && !includeFinishSchedules)
        {
            GetItems().Insert(GetItems().Count - 1, new GpsSyncedDateProperty());
        }
    }
}
