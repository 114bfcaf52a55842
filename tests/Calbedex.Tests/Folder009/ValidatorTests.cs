using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The FM upload checks every chunk with FmUploadDataValidator before sending; the upload's
    // items pass PluginAbstractDataValidator. Both stand on ValidatorBase.
    public class ValidatorTests
    {
        private static FmUploadData Chunk(List<long> modelIds, long baseModelId, Commit3dFM bim) => new FmUploadData
        {
            BuildingModelIds = modelIds,
            BuildingBaseId = 7,
            BaseBuildingModelId = baseModelId,
            RoomLevelMappings = new List<RoomLevelMapping>(),
            BIMData = bim,
        };

        public static IEnumerable<object[]> Chunks()
        {
            // FM models without BIM: valid.
            yield return new object[] { Chunk(new List<long> { 1 }, 0, null), null };
            // Neither FM models nor a BIM model.
            yield return new object[] { Chunk(new List<long>(), 0, null), "BuildingModelIds" };
            // A BIM model needs a base building model id ...
            yield return new object[] { Chunk(new List<long>(), 0, new Commit3dFM { ModelId = 3, BuildingId = 4 }), "BaseBuildingModelId" };
            // ... and its building id.
            yield return new object[] { Chunk(new List<long>(), 5, new Commit3dFM { ModelId = 3 }), "BIMData.BuildingId" };
            // A base building model id with a BIM model of id 0.
            yield return new object[] { Chunk(new List<long> { 1 }, 5, new Commit3dFM { BuildingId = 4 }), "BIMData.ModelId" };
            yield return new object[] { Chunk(new List<long>(), 5, new Commit3dFM { ModelId = 3, BuildingId = 4 }), null };
        }

        [Theory]
        [MemberData(nameof(Chunks))]
        public void AnFmChunkNeedsItsModelsAndBuildings(FmUploadData chunk, string failingProperty)
        {
            var result = new FmUploadDataValidator().Validate(chunk);

            Assert.Equal(failingProperty, result.Errors.Select(e => e.PropertyName).FirstOrDefault());
            // The class cascade stops at the first failing rule.
            Assert.True(result.Errors.Count <= 1);
        }

        [Fact]
        public void ANullInstanceFailsInsteadOfThrowing()
        {
            var result = new FmUploadDataValidator().Validate((FmUploadData)null!);

            Assert.Single(result.Errors);
        }

        [Theory]
        [InlineData("g1", "Level 1", null)]
        [InlineData("", "Level 1", "Guid")]
        [InlineData("g1", "", "Name")]
        public void PluginDataNeedsAGuidAndAName(string guid, string name, string failingProperty)
        {
            var data = new FilteredPluginData { Guid = guid, Name = name };

            var result = new PluginAbstractDataValidator().Validate(data);

            Assert.Equal(failingProperty, result.Errors.Select(e => e.PropertyName).FirstOrDefault());
        }
    }
}
