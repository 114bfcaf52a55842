using Calbedex.Plugins.Core.Validation.VersionValidation;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    /// <summary>The comparison the version gate matches its rules with (PluginVersion ==, VersionFlagPair).</summary>
    public class VersionGateComparisonTests
    {
        [Theory]
        [InlineData("6.7.1", "6.7.1", true)]
        [InlineData("6.7.1-RC2", "6.7.1-rc2", true)]
        [InlineData("6.7.1", "6.7.1-rc2", false)]
        [InlineData(" 6.7.1 ", "6.7.1", true)]
        [InlineData("6.7.1", "6.7.2", false)]
        public void ARuleMatchesOnlyTheSameReleaseAndPrerelease(string rule, string running, bool matches)
        {
            Assert.Equal(matches, new PluginVersion(rule) == new PluginVersion(running));
        }

        [Theory]
        [InlineData("6.7")]
        [InlineData("6.x.1")]
        [InlineData(null)]
        public void AMalformedVersionIsInvalid(string text)
        {
            Assert.False(new PluginVersion(text).IsValid);
        }

        [Fact]
        public void AReleaseRanksAboveItsPrereleases_AndPrereleasesCompareAsText()
        {
            Assert.True(new PluginVersion("6.7.1") > new PluginVersion("6.7.1-rc2"));
            Assert.True(new PluginVersion("6.7.1-rc10") < new PluginVersion("6.7.1-rc2"));
        }

        [Fact]
        public void TwoRulesAreTheSameOnlyWithTheSameFlag()
        {
            Assert.Equal(new VersionFlagPair(new PluginVersion("6.7.1"), true), new VersionFlagPair(new PluginVersion("6.7.1"), true));
            Assert.NotEqual(new VersionFlagPair(new PluginVersion("6.7.1"), true), new VersionFlagPair(new PluginVersion("6.7.1"), false));
        }
    }
}
