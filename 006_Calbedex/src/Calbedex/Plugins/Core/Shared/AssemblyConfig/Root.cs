namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     A root.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "root")]
    public class Root
    {
        /// <summary>
        /// A synthetic wrapper, so several configuration documents can be read as one list.
        /// </summary>
        private System.Collections.Generic.List<Configuration> _configurations;

        /// <summary>
        ///     Gets or sets the configurations.
        /// </summary>
        /// <value>
        ///     The configurations.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "configuration")]
        public System.Collections.Generic.List<Configuration> Configuration
        {
            // Elements named configuration with no namespace map here, and the list stays null
            // when none are present.
            get => this._configurations;
            set => this._configurations = value;
        }
    }
}
