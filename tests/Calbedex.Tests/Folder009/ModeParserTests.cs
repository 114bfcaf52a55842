using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The login session and the shell read the platform environment from a mode name.
    public class ModeParserTests
    {
        [Theory]
        [InlineData("dev", DeploymentEnvironment.Dev)]
        [InlineData("LOCALPROD", DeploymentEnvironment.LocalProd)]
        [InlineData("", DeploymentEnvironment.Prod)]
        [InlineData(null, DeploymentEnvironment.Prod)]
        [InlineData("staging", DeploymentEnvironment.Prod)]
        public void AModeNameGivesItsEnvironmentAndAnyOtherGivesProd(string mode, DeploymentEnvironment expected)
        {
            Assert.Equal(expected, ModeParser.ParseMode(mode));
        }
    }
}
