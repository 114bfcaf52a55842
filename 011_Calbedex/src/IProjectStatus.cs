/// <summary>
/// Status source that also gives the export settings, a file descriptor, readiness and a record id.
/// </summary>
internal interface IProjectStatus : IStatusSource
{
    ExportRecord GetSettings();

    FileSource GetDescriptor();

    bool IsReady();

    long GetRecordId();
}
