public abstract partial class XmlApiClientBase
{
    /// <summary>
    /// Collects one API call: the request element, its version and an optional sub path.
    /// BuildRequest and BuildUrl in XmlApiClientBase turn these into the posted XML and the URL.
    /// </summary>
    protected sealed class RequestBuilder
    {
        protected sealed class BinaryAttachmentSerializer : ParameterValueConverter
        {
            public System.Collections.Generic.Dictionary<string, byte[]> Files =
                new System.Collections.Generic.Dictionary<string, byte[]>();

            public BinaryAttachmentSerializer()
            {
            }

            /// <summary>
            /// Byte arrays shorter than 32 bytes stay inline as base64. Larger ones are replaced by
            /// a reference attribute and moved into Files. The key uses the current Files.Count, so
            /// the first large array gets index 0 and the second gets 1, which keeps keys unique
            /// within one builder.
            /// </summary>
            protected override void WriteBase64Attribute(System.Xml.Linq.XElement element, string name, byte[] data)
            {
                if (data.Length < 32)
                {
                    base.WriteBase64Attribute(element, name, data);
                    return;
                }

                string text = StringTable.Get(1874090714) + Files.Count;
                element.SetAttributeValue(name, StringTable.Get(1874077284) + text);
                Files[text] = data;
            }
        }

        /// <summary>
        /// Used by AddObject, so its Files dictionary is the attachment set that GetAttachments
        /// reports.
        /// </summary>
        protected BinaryAttachmentSerializer AttachmentSerializer = new BinaryAttachmentSerializer();

        public System.Xml.Linq.XElement Element;

        public int Version;

        private string subPath;

        public RequestBuilder(string name, int version = 1)
        {
            Element = new System.Xml.Linq.XElement(name);
            Version = version;
        }

        /// <summary>
        /// Returns the live dictionary; any entry in it makes the client send a multipart body
        /// instead of plain XML.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, byte[]> GetAttachments()
        {
            return AttachmentSerializer.Files;
        }

        public string GetSubPath()
        {
            return subPath;
        }

        private void SetSubPath(string value)
        {
            subPath = value;
        }

        public RequestBuilder AddObject<T>(string name, T value)
        {
            AttachmentSerializer.WriteMember(typeof(T), name, value, Element, null);
            return this;
        }

        /// <summary>
        /// Formats with value.ToString(), which follows the current culture. String, double and
        /// float arguments bind to the non-generic overloads below instead.
        /// </summary>
        public RequestBuilder AddAttribute<T>(string name, T value)
        {
            Element.SetAttributeValue(name, value.ToString());
            return this;
        }

        public RequestBuilder WithSubPath(string value)
        {
            SetSubPath(UrlSanitizer.SanitizeCharacters(value));
            return this;
        }

        /// <summary>
        /// Null becomes an empty attribute, because SetAttributeValue with null would remove the
        /// attribute.
        /// </summary>
        public RequestBuilder AddAttribute(string name, string value)
        {
            Element.SetAttributeValue(name, value ?? string.Empty);
            return this;
        }

        /// <summary>
        /// Invariant culture keeps the decimal separator a period whatever the machine locale.
        /// </summary>
        public RequestBuilder AddAttribute(string name, double value)
        {
            Element.SetAttributeValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }

        public RequestBuilder AddAttribute(string name, float value)
        {
            Element.SetAttributeValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }
    }

    protected sealed class Utf8StringWriter : System.IO.StringWriter
    {
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
    }
}
