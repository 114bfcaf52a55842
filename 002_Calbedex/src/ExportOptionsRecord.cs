/*
 * Groups an export's title, reports, settings and description with its visibility, lock and
 * inclusion flags.
 */
using System.Collections.Generic;

internal sealed class ExportOptionsRecord
{
    public string Title;
    public List<ReportItem> Reports;
    public bool IsVisible;
    public bool IsLocked;
    public LabelInfo Settings;
    public string Description;
    public bool IncludeHidden;
    public bool IncludeLinks;
}
