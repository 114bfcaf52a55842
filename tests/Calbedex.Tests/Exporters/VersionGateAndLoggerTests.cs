using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class VersionGateAndLoggerTests
    {
        [Theory]
        [InlineData("6.7.1", false, "Supported")]
        [InlineData("6.7.1", true, "UpdateRecommended")]
        [InlineData("6.7.0", false, "Unsupported")]
        [InlineData("6.7", false, "Unsupported")]
        public void TheVersionGateAdmitsOnlyAVersionItsRulesName(string rule, bool prerelease, string expected)
        {
            var rules = new List<VersionFlagPair> { new VersionFlagPair(new PluginVersion(rule), prerelease) };
            Assert.Equal(expected, "" + PluginVersionValidator.EvaluateVersionRules(new PluginVersion("6.7.1"), rules).GetState());
        }

        [Fact]
        public void WithNoRulesTheGateIsUnavailable_EvenForAnInvalidVersion()
        {
            Assert.Equal(StateKind.Unavailable, PluginVersionValidator.EvaluateVersionRules(new PluginVersion("x"), new List<VersionFlagPair>()).GetState());
        }

        // The log folder's name is hidden (null here), so no file is written: the line is still
        // made and logging goes on without throwing.
        [Fact]
        public void TheFileLoggerMakesTheLine_ABlankMessageTakingTheExceptions()
        {
            Assert.Equal("disk full", FileLogger.Error(" ", new InvalidOperationException("disk full")).Message);
            Assert.EndsWith(" | Warn | sheet skipped" + Environment.NewLine, FileLogger.Warn("sheet skipped", null).Format(false));
        }
    }
}
