namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     A configuration.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "configuration")]
    public class Configuration
    {
        /// <summary>
        /// The runtime element has no namespace while its children use asm.v1, and both must match
        /// the file or the values deserialize as null.
        /// </summary>
        private Runtime _runtime;

        /// <summary>
        ///     Gets or sets the runtime.
        /// </summary>
        /// <value>
        ///     The runtime.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "runtime")]
        public Runtime Runtime
        {
            get => this._runtime;
            set => this._runtime = value;
        }
    }
}
