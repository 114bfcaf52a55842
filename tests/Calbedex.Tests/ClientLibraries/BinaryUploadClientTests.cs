using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Bim.GeneratedClients;
using Xunit;

namespace Calbedex.Tests.ClientLibraries
{
    public class BinaryUploadClientTests
    {
        // Keeps the request that would go to the service. XmlApiClientBase's static set-up reads
        // hidden strings, which are absent here, so the client is made without its constructor.
        private sealed class PartSender : ExtendedBinaryUploadClient
        {
            public XElement Element;
            public Dictionary<string, byte[]> Files;

            private PartSender() : base(null, null)
            {
            }

            protected override XElement ExecuteRequest(RequestBuilder command)
            {
                Element = command.Element;
                Files = command.GetAttachments();
                return null;
            }
        }

        [Fact]
        public void APartGoesOutWithItsPlaceAndItsDataAttachedOnceLarge()
        {
            var client = (PartSender)FormatterServices.GetUninitializedObject(typeof(PartSender));
            byte[] part = new byte[4096];
            part[7] = 9;

            client.UploadPart(part, "m.rvt", "slot", 4096, 10000);

            Assert.Equal("UploadPart", client.Element.Name.LocalName);
            Assert.Equal(("m.rvt", "slot", "4096", "10000"), ((string)client.Element.Attribute("filename"), (string)client.Element.Attribute("slotGuid"),
                (string)client.Element.Attribute("offset"), (string)client.Element.Attribute("totalsize")));
            Assert.Same(part, Assert.Single(client.Files).Value);

            client.UploadPart2(new byte[] { 1, 2, 3 }, "m.rvt", "slot", 0, 3, "sum");
            Assert.Empty(client.Files);
            Assert.Equal("AQID", (string)client.Element.Attribute("fileData"));
            Assert.Equal("sum", (string)client.Element.Attribute("checksum"));
        }
    }
}
