using System.Collections.Generic;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The version gate a web window passes before it opens (PluginVersionValidator).</summary>
    public class VersionGateTests
    {
        [Theory]
        [InlineData("6.7.1", false, "Supported")]
        [InlineData("6.7.1", true, "UpdateRecommended")]
        [InlineData("6.7.0", false, "Unsupported")]
        public void TheRunningVersionIsJudgedByTheRuleForExactlyIt(string rule, bool flag, string expected)
        {
            var rules = new List<VersionFlagPair> { new VersionFlagPair(new PluginVersion(rule), flag) };

            Assert.Equal(expected, PluginVersionValidator.EvaluateVersionRules(new PluginVersion("6.7.1"), rules).GetState().ToString());
        }

        [Fact]
        public void NoRulesMeanTheGateCannotTell()
        {
            Assert.Equal(StateKind.Unavailable, PluginVersionValidator.EvaluateVersionRules(new PluginVersion("6.7.1"), new List<VersionFlagPair>()).GetState());
        }
    }
}
