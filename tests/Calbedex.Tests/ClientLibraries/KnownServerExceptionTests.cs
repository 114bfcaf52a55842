using System;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Xunit;

namespace Calbedex.Tests.ClientLibraries
{
    public class KnownServerExceptionTests
    {
        [Theory]
        [InlineData("BuildingModel 42 is not linked to 7", typeof(ChangeDuringUploadException))]
        [InlineData("Model updated during export", typeof(ChangeDuringUploadException))]
        [InlineData("Another upload already in progress", typeof(UploadInProgressException))]
        public void AKnownMessageThrowsItsTypeWithTheOriginalText(string message, Type expected)
        {
            var command = new XElement("Upload");
            var ex = (XmlApiClientBase.ValidationException2)Assert.Throws(expected, () => KnownServerException.CheckKnownServerException(message, command, "u"));
            Assert.Equal(message, ex.Message);
            Assert.Equal("u", ex.RequestPath);
        }

        [Theory]
        [InlineData("BuildingModel x is not linked to 7")]
        [InlineData("another upload already in progress")]
        public void AnUnknownMessageReturns(string message)
        {
            KnownServerException.CheckKnownServerException(message, null, "u");
        }
    }
}
