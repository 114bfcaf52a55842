using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Bim.GeneratedClients;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Xunit;

namespace Calbedex.Tests.ClientLibraries
{
    public class ExtendedClientTests
    {
        // XmlApiClientBase's static set-up reads hidden strings, which are absent here, so the
        // clients are made without their constructors; only the error handling they declare runs.
        private static T Client<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        private static bool Handle(string client, string result, string message)
        {
            var command = new XElement("Cmd");
            switch (client)
            {
                case "cad":
                    return Client<ExtendedCadClient>().ValidateResponse(result, message, command, "url");
                case "plugins":
                    return Client<ExtendedCadPluginsClient>().ValidateResponse(result, message, command, "url", "corr", "track");
                default:
                    return Client<ExtendedBinaryUploadClient>().ValidateResponse(result, message, command, "url");
            }
        }

        [Theory]
        [InlineData("cad", "UnknownAuthentication", "m", typeof(UnknownAuthenticationException))]
        [InlineData("cad", "InvalidInput", "m", typeof(InvalidInputException))]
        [InlineData("cad", "InvalidUserInput", "m", typeof(InvalidUserInputException))]
        [InlineData("cad", "InvalidInput", "Another upload already in progress", typeof(UploadInProgressException))]
        [InlineData("cad", "Failed", "Model deleted before/during upload", typeof(ChangeDuringUploadException))]
        [InlineData("plugins", "InvalidUserInput", "m", typeof(InvalidUserInputException))]
        [InlineData("plugins", "InvalidInput", "Another upload already in progress", typeof(InvalidInputException))]
        [InlineData("binary", "InvalidInput", "m", typeof(InvalidInputException))]
        public void AKnownResultThrowsItsTypedException(string client, string result, string message, Type expected)
        {
            var ex = (XmlApiClientBase.ValidationException2)Assert.Throws(expected, () => Handle(client, result, message));
            Assert.Equal(message, ex.Message);
            Assert.Equal("url", ex.RequestPath);
            Assert.Equal("<Cmd />", ex.ElementText);
        }

        [Theory]
        [InlineData("cad", "Failed")]
        [InlineData("plugins", "Failed")]
        [InlineData("binary", "UnknownAuthentication")]
        public void AnyOtherResultIsHandedBack(string client, string result)
        {
            Assert.False(Handle(client, result, "m"));
        }
    }
}
