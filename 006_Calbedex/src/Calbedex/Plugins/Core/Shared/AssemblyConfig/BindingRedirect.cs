namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     A binding redirect.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class BindingRedirect
    {
        /// <summary>
        /// Only newVersion is mapped. Other attributes, including oldVersion, are ignored during
        /// deserialization.
        /// </summary>
        private string _newVersion;

        /// <summary>
        ///     Gets or sets the new version.
        /// </summary>
        /// <value>
        ///     The new version.
        /// </value>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "newVersion")]
        public string NewVersion
        {
            // Kept as the raw version string, so comparing it to an assembly version needs a parse
            // first.
            get => this._newVersion;
            set => this._newVersion = value;
        }
    }
}
