namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     An assembly binding.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class AssemblyBinding
    {
        /// <summary>
        /// Stays null until XmlSerializer fills it. When the XML has no dependentAssembly elements,
        /// it may be left null rather than an empty list, so callers check for null.
        /// </summary>
        private System.Collections.Generic.List<DependentAssembly> _dependentAssemblies;

        /// <summary>
        ///     Gets or sets the dependent assemblies.
        /// </summary>
        /// <value>
        ///     The dependent assemblies.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "dependentAssembly",
            Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public System.Collections.Generic.List<DependentAssembly> DependentAssembly
        {
            // Each dependentAssembly element in the asm.v1 namespace is added to this list in
            // document order.
            get => this._dependentAssemblies;
            set => this._dependentAssemblies = value;
        }
    }
}
