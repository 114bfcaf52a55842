using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using App.Assets.Columns;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's request set-up: default headers of an HTTP client, and the
    // building records that the two building clients and the picker pass around.
    public class RequestSetupTests
    {
        [Fact]
        public void HeadersAreTrimmedAndAdded()
        {
            using var client = new HttpClient();
            client.AddDefaultHeaders(new Dictionary<string, string> { { " X-Site ", " 42 " } });
            Assert.Equal("42", client.DefaultRequestHeaders.GetValues("X-Site").Single());
            client.AddDefaultHeaders(null);
            Assert.Single(client.DefaultRequestHeaders);
        }

        [Theory]
        [InlineData("", "v")]
        [InlineData("X-Site", "")]
        public void ABlankNameOrValueAddsNothing(string name, string value)
        {
            using var client = new HttpClient();
            var headers = new Dictionary<string, string> { { "X-First", "1" }, { name, value } };
            Assert.Throws<AppException>(() => client.AddDefaultHeaders(headers));
            Assert.Empty(client.DefaultRequestHeaders);
        }

        [Fact]
        public void AHeaderThatHttpRefusesKeepsItsCause()
        {
            using var client = new HttpClient();
            var ex = Assert.Throws<AppException>(() => client.AddDefaultHeaders(new Dictionary<string, string> { { "Bad Name", "v" } }));
            Assert.NotNull(ex.InnerException);
        }

        [Fact]
        public void BuildingRecordsRoundTripThroughTheModel()
        {
            var building = new BimApiClient.ViewBuilding { BuildingID = 12, BaseID = 3, Name = "A", CachePath = "c", Tag = "t" };
            Metadata2 model = building.ToModel();
            CadModelClient.ViewBuilding old = model.ToAltViewBuilding();
            Assert.Equal((12, 3, "A", "c", "t"), (old.BuildingID, old.BaseID, old.Name, old.CachePath, old.Tag));
            BimApiClient.ViewBuilding back = old.ToModel().ToViewBuilding();
            Assert.Equal((12L, 3L, "A", "c", "t"), (back.BuildingID, back.BaseID, back.Name, back.CachePath, back.Tag));
            Assert.Null(((BimApiClient.ViewBuilding)null).ToModel());
        }
    }
}
