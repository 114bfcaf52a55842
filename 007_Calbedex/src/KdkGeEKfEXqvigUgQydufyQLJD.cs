/*
 * Tracks an export quota across several files. The constructor reads a maximum and an initial used
 * amount once. Each CheckQuota call re-reads the used amount for a reference and adds the file to
 * a running exported total. It returns a failure report when the projected total exceeds the
 * maximum, or null when it fits, so calls must share one instance for the total to accumulate.
 */
using System.Linq;
using ExportStatus = Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus;

internal sealed class ExportQuotaTracker
{
    private readonly ICalbedexApi api;

    private readonly long projectId;

    private readonly int maximumSize;

    private readonly int initialUsedSize;

    private int releasedSize;

    private int exportedSize;

    public ExportQuotaTracker(ICalbedexApi api, long projectId)
    {
        this.api = api;
        this.projectId = projectId;
        LayoutOptions restrictions = this.api.GetSiteRestrictions(this.projectId, null);
        maximumSize = restrictions.GetMaxBuildingPolygons();
        initialUsedSize = restrictions.GetUsedBuildingPolygons();
    }

    public ExportReport? CheckQuota(int fileSize, long referenceId)
    {
        Logger.LogDebug(ResourceStringLoader.LookupString(1372585860));
        // Files above 120,000,000 are rejected before any server call and are not added to the
        // total.
        if (fileSize > 120000000)
        {
            return ExportReport.Build(ExportStatus.FAILED, MessageFactory.CompositeFromCollection(new MessageFactory.IMessage[] { MessageFactory.FileTooLargeStart, MessageFactory.FromIntFormatted(fileSize), MessageFactory.FileTooLargeEnd }), false, string.Empty);
        }

        int num = api.GetSiteRestrictions(projectId, referenceId).GetUsedSize();
        releasedSize = initialUsedSize - num;
        exportedSize += fileSize;
        // Example: initial 500, now 450, so released is 50; with 300 exported, projected use is
        // 500+300-50 = 750.
        int num2 = (initialUsedSize + exportedSize) - releasedSize;
        if (num2 > maximumSize)
        {
            // Overshoot rounded up to a whole percent, as a fraction: 750 against a maximum of 600
            // gives ceiling(125-100)/100 = 0.25.
            double num3 = System.Math.Ceiling(num2 * 100.0 / maximumSize - 100.0) / 100.0;
            return ExportReport.Build(ExportStatus.FAILED, MessageFactory.CompositeFromCollection(new MessageFactory.IMessage[] { MessageFactory.FromDoubleFormatted(num3), MessageFactory.FromIntFormattedAlt(maximumSize), MessageFactory.FromIntFormattedThird(initialUsedSize - releasedSize), MessageFactory.FromIntFormattedFourth(exportedSize), MessageFactory.QuotaExceededHint }), false, string.Empty);
        }

        return null;
    }
}




