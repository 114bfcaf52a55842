/// <summary>
/// Generates a report from a template, records, nodes and a page size.
/// </summary>
internal interface IReportGenerator
{
    GeneratedReport Generate(ReportTemplate template, List<ItemRecord> records, List<ItemNode> nodes, int pageSize);
}
