/*
 * Tracks how much of a project's polygon quota a series of exports will use, and fails any export
 * that would exceed it. The constructor reads the limit and the starting usage once. Each
 * ReserveExportBytes call rereads live usage for a version, adds its bytes to a running
 * reservation and checks the projected total. A null return means the reservation fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;


internal sealed class ExportQuotaTracker {
    private readonly IProjectApiService apiService;

    private readonly long projectId;

    private readonly int quotaLimit;

    private readonly int initialUsage;

    private int freedSinceStart;

    private int reservedTotal;

    public ExportQuotaTracker(IProjectApiService service, long id) {
        apiService = service;
        projectId = id;
        LayoutOptions syncStatus = apiService.GetBuildingInfo(projectId, null);
        quotaLimit = syncStatus.GetMaxBuildingPolygons();
        initialUsage = syncStatus.GetUsedBuildingPolygons();
    }

    public ExportResult2 ReserveExportBytes(int bytes, long version) {
        FileLogger.Debug("Add_in_endpoint-_Daluxusern._Revit.UiPluginEvents-backendSendsBytes", null);
        // Oversized requests fail here before the backend is queried, and they are not added to
        // the reservation.
        if (bytes > 120000000) {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesParams(MessageCatalog.MessageTemplate106, MessageCatalog.CreateFromIntFormatted(bytes), MessageCatalog.MessageTemplate107), false, string.Empty);
        }

        int num = apiService.GetBuildingInfo(projectId, version).GetUsedBuildingPolygons();
        // Recomputed on every call, comparing fresh usage against the figure read at
        // construction, not against the previous call. If usage drops from 500 to 450 and stays
        // there, the freed amount stays at 50.
        freedSinceStart = initialUsage - num;
        // These bytes stay reserved even if the check below fails.
        reservedTotal += bytes;
        // Equals current usage plus everything reserved so far.
        int num2 = initialUsage + reservedTotal - freedSinceStart;
        if (num2 > quotaLimit) {
            // The overshoot as a fraction, rounded up to a whole percent: a limit of 1000 and a
            // projected 1250 give 0.25.
            double num3 = Math.Ceiling((double)num2 * 100.0 / (double)quotaLimit - 100.0) / 100.0;
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesParams(MessageCatalog.CreateFromDouble(num3), MessageCatalog.CreateFromIntD(quotaLimit), MessageCatalog.CreateFromIntE(initialUsage - freedSinceStart), MessageCatalog.CreateFromIntF(reservedTotal), MessageCatalog.MessageTemplate108), false, string.Empty);
        }

        return null;
    }
}

