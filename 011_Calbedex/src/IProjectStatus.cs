/// <summary>
/// Extends the status sources with readiness and the record id.
/// </summary>
internal interface IProjectStatus : IStatusSource
{
    bzk GetSettings();

    UploadItem GetDescriptor();

    bool IsReady();

    long GetRecordId();
}
