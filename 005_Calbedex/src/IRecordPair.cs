/// <summary>
/// Pairs a primary record with a dataset record and adds a change flag, a revision number and the
/// value sources.
/// </summary>
internal interface IRecordPair : IValueSources
{
    PrimaryRecord GetPrimaryRecord();
    DatasetRecord GetSecondaryRecord();
    bool HasChanges();
    long GetRevision();
}
