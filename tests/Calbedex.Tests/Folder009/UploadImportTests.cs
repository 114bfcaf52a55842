using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The upload window's import of the model's data through its store adapter.</summary>
    public class UploadImportTests
    {
        private sealed class Provider : IDataProvider
        {
            public List<ProjectInfo> Rows = new List<ProjectInfo>();
            public List<string> Names = new List<string> { "Mark", "Phase" };
            public List<ProjectInfo> GetItemsA() => Rows;
            public List<PluginData> Get3DViews() => new List<PluginData> { new PluginData { Guid = "v3d" } };
            public List<PluginConfig> GetItemsC() => new List<PluginConfig> { new PluginConfig { Guid = "c1" } };
            public List<LinkedPluginData> GetItemsD() => new List<LinkedPluginData>();
            public List<ViewOptions2> GetItemsE() => new List<ViewOptions2>();
            public List<ProjectDataRecord> GetProjectDataRecords() => new List<ProjectDataRecord>();
            public string GetName() => "Tower.rvt";
            public List<string> GetNames() => Names;
            public string GetParameterValue(string uniqueId, string parameterName) => null;
            public Dictionary<string, string> GetParameterValues(string parameterName) => new Dictionary<string, string> { { "v1", parameterName + "=1" } };
            public byte[] GetBytes(string name) => null;
            public List<ProjectInfo> GetItemsByNames(List<string> names) => null;
            public string GetSingleValue(string name) => "FloorPlan";
            public Dictionary<Plugin_AbstractData, string> GetLookup() => null;
        }

        [Fact]
        public void TheImportKeepsTheModelsDataAndSetsAsideRowsThatFailValidation()
        {
            var provider = new Provider();
            provider.Rows.Add(new ProjectInfo { Guid = "s1", Name = "A101" });
            provider.Rows.Add(null);

            ImportResult import = ImportResult.Load(new StoreAdapter(provider));

            Assert.Equal("s1", Assert.Single(import.GetRows()).Guid);
            Assert.Null(Assert.Single(import.GetFailures()).Item2);
            Assert.Equal("Tower.rvt", import.GetIdentifier());
            Assert.Equal("v3d", Assert.Single(import.GetNotes()).Guid);
            Assert.NotNull(import.FindRecord("c1"));
            Assert.Null(import.FindRow("missing"));
        }

        [Fact]
        public void WithoutAStoreTheImportIsEmpty()
        {
            ImportResult import = ImportResult.Load(null);

            Assert.Empty(import.GetRows());
            Assert.Empty(import.GetFailures());
            Assert.Null(import.GetIdentifier());
        }

        private sealed class Building : ArticleRecord
        {
        }

        [Fact]
        public void AFileWhoseIdMatchesNoPlatformItemIsNotFoundAndABlankIdIsRefused()
        {
            var building = new Building();
            building.SetLocation("other-guid");
            var data = new ProjectInfo { Guid = "model-guid", Name = "Tower" };

            FolderCollection<Building> match = ItemLookup.Resolve(data, new[] { building });

            Assert.Equal(MappingStatus.NotFound, match.GetStatus());
            Assert.Empty(match.GetCandidates());
            Assert.Null(match.GetSelected());
            Assert.Throws<System.ArgumentException>(() => ItemLookup.Resolve(new ProjectInfo { Guid = " " }, new[] { building }));
        }

        [Fact]
        public void TheStoreOffersTheModelsParametersAsTextPropertiesAndReadsTheirValuesPerView()
        {
            var store = new StoreAdapter(new Provider());

            Assert.Equal(new[] { "Mark", "Phase" }, store.GetTextPropertyNames());
            Assert.Equal("Mark=1", store.GetValues("Mark")["v1"]);
            Assert.Equal("FloorPlan", store.GetCategory("v1"));
        }
    }
}
