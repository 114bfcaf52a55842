using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // The storage quota that an export run reserves against (009's ExportQuotaTracker, which 007's
    // copy on ICalbedexApi mirrors): limit and usage come from the service's site restrictions.
    public class ExportQuotaTests
    {
        [Theory]
        [InlineData(100, 800, false)]
        [InlineData(201, 800, true)]
        [InlineData(201, 750, false)]
        public void AReservationOverTheLimitIsRefusedAndFreedSpaceCounts(int bytes, int usageNow, bool refused)
        {
            var service = new QuotaService(limit: 1000, used: 800);
            var tracker = new ExportQuotaTracker(service, 5);
            service.Used = usageNow;

            ExportResult2 result = tracker.ReserveExportBytes(bytes, 1);

            Assert.Equal(refused, result != null);
            if (refused) Assert.Equal(ExportStatus.FAILED, result.Status);
        }

        [Fact]
        public void SpaceFreedOnceIsNotCountedAgainOnLaterReservations()
        {
            var service = new QuotaService(limit: 1000, used: 800);
            var tracker = new ExportQuotaTracker(service, 5);
            service.Used = 750;

            Assert.Null(tracker.ReserveExportBytes(100, 1));
            // 800 at the start + 300 reserved - 50 freed = 1050, over the limit of 1000.
            Assert.Equal(ExportStatus.FAILED, tracker.ReserveExportBytes(200, 1)?.Status);
        }

        [Fact]
        public void AnOversizedFileIsRefusedBeforeTheServiceIsAsked()
        {
            var service = new QuotaService(limit: int.MaxValue, used: 0);
            var tracker = new ExportQuotaTracker(service, 5);

            Assert.Equal(ExportStatus.FAILED, tracker.ReserveExportBytes(120000001, 1).Status);
            Assert.Equal(1, service.Calls);
        }

        private sealed class QuotaService : IProjectApiService
        {
            private readonly int limit;
            public int Used;
            public int Calls;
            public QuotaService(int limit, int used) { this.limit = limit; Used = used; }

            public LayoutOptions GetBuildingInfo(long projectId, long? buildingId)
            {
                Calls++;
                var options = new LayoutOptions();
                options.SetMaxBuildingPolygons(limit);
                options.SetUsedBuildingPolygons(Used);
                return options;
            }

            public List<string> GetDisciplineNames(long projectId, ValueBox filter) => throw new NotSupportedException();
            public ItemListStore GetItemList(long projectId, string name) => throw new NotSupportedException();
            public List<ExportOptions4> GetItemsForProject(long projectId) => throw new NotSupportedException();
            public List<UploadPayload> GetAccessibleProjects() => throw new NotSupportedException();
            public void SetToken(string token) => throw new NotSupportedException();
            public void UpdateUploadRecord(string fileId, long projectId, string name, CaptureType captureType, DateTime date, Statistics statistics) => throw new NotSupportedException();
            public FileMeta GetFileVersion(long projectId, string fileId) => throw new NotSupportedException();
            public List<FileMeta> GetFileVersions(long projectId) => throw new NotSupportedException();
            public List<ExportOptions4> GetModelFilesByName(long projectId, string name) => throw new NotSupportedException();
            public List<TaskRecord> GetMappedEntries(long projectId, List<Annotation> annotations) => throw new NotSupportedException();
            public ElementGroups CreateUploadSession(string name, List<string> fileNames, string description, long projectId, bool overwrite) => throw new NotSupportedException();
            public UploadRecord3 GetBuildingModel(long projectId, string name) => throw new NotSupportedException();
            public List<UploadRecord3> GetBuildingModels(long projectId, string name) => throw new NotSupportedException();
            public ByteRange CreateFolder(long projectId, ElementProperties properties, string name) => throw new NotSupportedException();
            public ByteRange CreateFolderFromSource(long projectId, SelectionState selection) => throw new NotSupportedException();
            public List<RecordInfo2> GetFolderTree(long projectId) => throw new NotSupportedException();
            public void Log(string message) => throw new NotSupportedException();
        }
    }
}
