namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     An assembly identity.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "assemblyIdentity",
        Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyIdentity
    {
        /// <summary>
        /// Both fields are null when the matching XML attribute is absent.
        /// </summary>
        private string _name;
        private string _publicKey;

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "name")]
        public string Name
        {
            get => this._name;
            set => this._name = value;
        }

        /// <summary>
        ///     Gets or sets the public key token.
        /// </summary>
        /// <value>
        ///     The public key token.
        /// </value>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "publicKeyToken")]
        public string PublicKeyToken
        {
            // Holds the publicKeyToken attribute text as written, with no parsing or case
            // normalisation.
            get => this._publicKey;
            set => this._publicKey = value;
        }
    }
}
