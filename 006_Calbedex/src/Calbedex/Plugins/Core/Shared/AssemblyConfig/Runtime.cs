namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
    /// <summary>
    ///     A runtime.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "runtime")]
    public class Runtime
    {
        /// <summary>
        /// Several assemblyBinding elements may appear under one runtime element, and each becomes
        /// its own entry.
        /// </summary>
        private System.Collections.Generic.List<AssemblyBinding> _assemblyBindings;

        /// <summary>
        ///     Gets or sets the assembly bindings.
        /// </summary>
        /// <value>
        ///     The assembly bindings.
        /// </value>
        [System.Xml.Serialization.XmlElement(ElementName = "assemblyBinding",
            Namespace = "urn:schemas-microsoft-com:asm.v1")]
        public System.Collections.Generic.List<AssemblyBinding> AssemblyBindings
        {
            // Null when the runtime element holds no assemblyBinding in the asm.v1 namespace.
            get => this._assemblyBindings;
            set => this._assemblyBindings = value;
        }
    }
}
