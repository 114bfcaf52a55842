using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Bim.GeneratedClients;
using Calbedex.Plugins.Core.Client.Bim.Mappers;
using Calbedex.Plugins.Core.Client.Bim.Models;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Calbedex.Plugins.Core.Client.Shared.Extensions;
using Xunit;
using PluginsApi = Calbedex.Plugins.Core.Client.Bim.GeneratedClients.CadPluginsClient;

namespace Calbedex.Tests.ClientLibraries
{
    public class MapperTests
    {
        [Fact]
        public void ASiteCrossesFromTheCadServiceToThePluginsService()
        {
            var site = new CADClient.ViewSite
            {
                ID = 4, Name = "S", AdminSiteRightsID = 9, ProxyUrl = "p",
                Applications = new List<CADClient.ViewSiteApplicationTypeEnum> { CADClient.ViewSiteApplicationTypeEnum.CalbedexBP, CADClient.ViewSiteApplicationTypeEnum.Unknown }
            };

            PluginsApi.ViewSite sent = site.MapToInternal().MapToCommitFlow();

            Assert.Equal((4, "S", 9, "p"), (sent.ID, sent.Name, sent.AdminSiteRightsID, sent.ProxyUrl));
            Assert.Equal(new List<PluginsApi.ApplicationTypeEnum> { PluginsApi.ApplicationTypeEnum.CalbedexBP, PluginsApi.ApplicationTypeEnum.Unknown }, sent.Applications);
            CADClient.ViewSite back = sent.MapToInternal().MapToBimEntry();
            Assert.Equal(site.Applications, back.Applications);
            Assert.Null(new CADClient.ViewSite().MapToInternal().Applications);
            Assert.Null(((ViewSite)null).MapToBimEntry());
        }

        [Fact]
        public void PureBimReachesOnlyThePluginsService()
        {
            var site = new ViewSite { Applications = new List<ViewSiteApplicationType> { ViewSiteApplicationType.PureBim } };
            Assert.Equal(PluginsApi.ApplicationTypeEnum.PureBIM, site.MapToCommitFlow().Applications[0]);
            var ex = Assert.Throws<UnknownEnumMappingException>(() => site.MapToBimEntry());
            Assert.Equal(ViewSiteApplicationType.PureBim, ex.ActualValue);
        }

        [Theory]
        [InlineData(ViewSiteApplicationType.Unknown)]
        [InlineData(ViewSiteApplicationType.CalbedexQa)]
        [InlineData(ViewSiteApplicationType.CalbedexBv)]
        [InlineData(ViewSiteApplicationType.CyvaNix)]
        [InlineData(ViewSiteApplicationType.CalbedexBp)]
        [InlineData(ViewSiteApplicationType.CalbedexFreeBim)]
        [InlineData(ViewSiteApplicationType.PureBim)]
        public void EachApplicationTypeSurvivesTheRoundTrip(ViewSiteApplicationType type)
        {
            Assert.Equal(type, type.MapToCommitFlow().MapToInternal());
            if (type != ViewSiteApplicationType.PureBim)
            {
                Assert.Equal(type, type.MapToBimEntry().MapToInternal());
            }
        }

        [Fact]
        public void AnUnlistedValueThrowsInEveryDirection()
        {
            Assert.Throws<UnknownEnumMappingException>(() => ((ViewSiteApplicationType)7).MapToCommitFlow());
            Assert.Throws<UnknownEnumMappingException>(() => ((PluginsApi.ApplicationTypeEnum)7).MapToInternal());
            Assert.Throws<UnknownEnumMappingException>(() => ((CADClient.ViewSiteApplicationTypeEnum)7).MapToInternal());
        }

        [Fact]
        public void DisplayNameComesFromTheAttributeAndIsRequired()
        {
            Assert.Equal("CalbedexFreeBIM", ViewSiteApplicationType.CalbedexFreeBim.GetDisplayName());
            Assert.Throws<NullReferenceException>(() => ViewSiteApplicationType.PureBim.GetDisplayName());
            Assert.Throws<IndexOutOfRangeException>(() => ((ViewSiteApplicationType)9).GetDisplayName());
        }

        [Fact]
        public void ARoomKeepsItsNameAndUniqueId()
        {
            ViewRoom room = new CADClient.ViewRoom { Name = "R", UniqueID = "u-1" }.MapToInternal();
            Assert.Equal(("R", "u-1"), (room.Name, room.UniqueId));
            CADClient.ViewRoom back = room.MapToBimEntry();
            Assert.Equal(("R", "u-1"), (back.Name, back.UniqueID));
            Assert.Null(((CADClient.ViewRoom)null).MapToInternal());
        }
    }
}
