using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's reading of the environment setting: a member name in any case, else production.
    public class EnvironmentParserTests
    {
        [Theory]
        [InlineData("dev", Environment.Dev)]
        [InlineData("LOCALPROD", Environment.LocalProd)]
        [InlineData("Stage", Environment.Stage)]
        [InlineData("", Environment.Prod)]
        [InlineData(null, Environment.Prod)]
        [InlineData("staging-eu", Environment.Prod)]
        public void ASettingNamesItsEnvironmentOrFallsBackToProduction(string text, Environment expected)
        {
            Assert.Equal(expected, EnvironmentParser.ParseEnvironment(text));
        }

        // The environment's config address is built below the base address, keeping its path.
        [Fact]
        public void TheConfigAddressKeepsTheBasePath()
        {
            Assert.Equal("https://config.example.com/plugin/dev/settings.json",
                UriCombiner.CombineUrlSegments("https://config.example.com/plugin", new[] { "dev", "settings.json" }));
        }
    }
}
