using Calbedex.Plugins.Core.Client.Bim.Models;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's level mapping between the service's level types and the plugin's.
    public class LevelTypeMappingTests
    {
        [Theory]
        [InlineData(LevelUserTypeEnum.TopStorey, LevelUserType.TopStorey)]
        [InlineData(LevelUserTypeEnum.Invalid, LevelUserType.Invalid)]
        [InlineData((LevelUserTypeEnum)99, LevelUserType.Unknown)]
        public void ServiceLevelTypesMapToThePluginsAndUnknownValuesToUnknown(LevelUserTypeEnum service, LevelUserType expected)
        {
            Assert.Equal(expected, LevelTypeMapping.ToLevelType(service));
        }

        [Fact]
        public void APluginTypeOutsideTheListGoesBackAsUnknown()
        {
            Assert.Equal(LevelUserTypeEnum.Parterre, LevelTypeMapping.ToLevelUserType(LevelUserType.Parterre));
            Assert.Equal(LevelUserTypeEnum.Unknown, LevelTypeMapping.ToLevelUserType((LevelUserType)42));
        }
    }
}
