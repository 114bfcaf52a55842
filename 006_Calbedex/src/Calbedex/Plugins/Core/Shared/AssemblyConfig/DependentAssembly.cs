namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     A dependent assembly.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "dependentAssembly",
        Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public class DependentAssembly
    {
        /// <summary>
        /// Either field can be null when its child element is missing, so a redirect may have no
        /// identity or an identity may have no redirect.
        /// </summary>
        private AssemblyIdentity _assemblyIdentity;
        private BindingRedirect _bindingRedirect;

        /// <summary>
        ///     Gets or sets the assembly identity.
        /// </summary>
        /// <value>
        ///     The assembly identity.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "assemblyIdentity",
            Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public AssemblyIdentity AssemblyIdentity
        {
            // Deserialization fails to match this child unless it carries the asm.v1 namespace,
            // and the property is then left null.
            get => this._assemblyIdentity;
            set => this._assemblyIdentity = value;
        }

        /// <summary>
        ///     Gets or sets the binding redirect.
        /// </summary>
        /// <value>
        ///     The binding redirect.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "bindingRedirect",
            Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public BindingRedirect BindingRedirect
        {
            get => this._bindingRedirect;
            set => this._bindingRedirect = value;
        }
    }
}
