/// <summary>
/// Request to the platform's API that is answered with a ReportRecord.
/// </summary>
internal sealed class ReportRequest : EntityBase<ReportRecord>
{
    public long ProjectID;
}
