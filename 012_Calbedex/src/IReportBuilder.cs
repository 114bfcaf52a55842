/// <summary>
/// Builds a report from entries, or an ID report from numeric IDs.
/// </summary>
internal interface IReportBuilder
{
    Report BuildReport(List<ReportEntry> entries);
    IdReport BuildReportByIds(List<long> ids);
}
