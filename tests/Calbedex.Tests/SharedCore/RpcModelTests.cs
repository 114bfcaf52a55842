using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.SharedCore
{
    public class RpcModelTests
    {
        // A level in a service reply keeps the user type it names, and Normal when the optional
        // member is absent.
        [Theory]
        [InlineData("<r><LevelInfo Name=\"L1\" /></r>", LevelUserTypeEnum.Normal)]
        [InlineData("<r><LevelInfo Name=\"L1\" UserType=\"TopStorey\" /></r>", LevelUserTypeEnum.TopStorey)]
        public void ALevelReadFromAReplyHasItsUserType(string reply, LevelUserTypeEnum expected)
        {
            var level = (LevelInfo)new ParameterValueConverter().ReadMember(typeof(LevelInfo), "LevelInfo", XmlDataSerializer.NullValue(), XElement.Parse(reply), "reply", null);
            Assert.Equal("L1", level.Name);
            Assert.Equal(expected, level.UserType);
        }
    }
}
