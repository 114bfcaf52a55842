using System;
using Newtonsoft.Json.Linq;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// How RemoteCallSerializer turns a page's call into a method call, and what it answers when the
    /// call doesn't fit.
    /// </summary>
    public class RemoteCallRulesTests
    {
        private static RemoteCallSerializer<PluginCommands, object> Route()
        {
            var commands = new MessageBoxCommands { OnMessageBoxButtonClickAction = id => { } };
            return SharedCommandsRoutingTests.Route(commands);
        }

        [Fact]
        public void UnknownMethodIsReportedAsNotFound()
        {
            Assert.Throws<RemoteMethodNotFoundException>(() => Route().Invoke("NoSuchMethod", new JObject()));
        }

        [Fact]
        public void MissingArgumentIsReportedAsMissing()
        {
            Assert.Throws<XmlDataSerializer.MissingNodeException>(() => Route().Invoke("OnMessageBoxButtonClick", new JObject()));
        }

        [Fact]
        public void FaultInTheCommandReachesTheCallerUnwrapped()
        {
            var route = SharedCommandsRoutingTests.Route(new MessageBoxCommands());
            Assert.Throws<Exception>(() => route.Invoke("GetMessageBoxInfo", new JObject()));
        }

        [Theory]
        [InlineData("GetMessageBoxInfo")]
        [InlineData("channel@GetMessageBoxInfo")]
        public void MessageWithoutThreePartsIsAnsweredAsConversionError(string message)
        {
            Tuple<string, string> answer = Route().Execute(message, false);

            JObject json = JObject.Parse(answer.Item2);
            Assert.Equal((int)ResponseStatus.ConversionError, (int)json["result"]);
            Assert.Throws<XmlDataSerializer.ConversionException>(() => Route().Execute(message, true));
        }

        [Fact]
        public void BadJsonBodyIsAnsweredAsAnErrorWithTheChannel()
        {
            Tuple<string, string> answer = Route().Execute("channel@GetMessageBoxInfo@{not json", false);

            Assert.Equal("channel", answer.Item1);
            Assert.Equal((int)ResponseStatus.Error, (int)JObject.Parse(answer.Item2)["result"]);
        }
    }
}
