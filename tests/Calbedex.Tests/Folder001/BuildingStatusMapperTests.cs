using App.Assets.Columns;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's building status: the service record, the old client's record and the internal sync
    // item map one to one, status by status.
    public class BuildingStatusMapperTests
    {
        [Theory]
        [InlineData(BuildingStatusEnum.ProcessingPreview)]
        [InlineData(BuildingStatusEnum.Failed)]
        [InlineData(BuildingStatusEnum.Ready)]
        public void AStatusKeepsItsFieldsBothWays(BuildingStatusEnum status)
        {
            var record = new BuildingStatus { Name = "B1", Status = status, StatusDetail = "d", SiteRightsID = 7 };
            SyncItem item = record.ToDto();
            CadModelClient.BuildingStatus old = item.ToLegacyBuildingStatus();
            Assert.Equal((status.ToString(), "B1", "d", 7), (old.Status.ToString(), old.Name, old.StatusDetail, old.SiteRightsID));
            BuildingStatus back = old.ToDto().ToBuildingStatusRecord();
            Assert.Equal((status, "B1", "d", 7), (back.Status, back.Name, back.StatusDetail, back.SiteRightsID));
        }

        [Fact]
        public void AnUnknownStatusIsRefusedAndNullStaysNull()
        {
            Assert.Throws<UnknownEnumMappingException>(() => new BuildingStatus { Status = (BuildingStatusEnum)99 }.ToDto());
            Assert.Null(((BuildingStatus)null).ToDto());
            Assert.Null(((SyncItem)null).ToLegacyBuildingStatus());
        }
    }
}
