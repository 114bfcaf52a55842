/*
 * Maps the assemblyBinding element of the asm.v1 XML namespace, as found in .NET configuration
 * files, for XmlSerializer; each dependentAssembly child becomes one DependentAssemblies entry.
 */
using System.Xml;
using System.Xml.Serialization;

[System.Xml.Serialization.XmlRootAttribute("assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class AssemblyBinding
{

    private System.Collections.Generic.List<DependentAssembly> calbedex_plugins_subnetworks;

	[System.Xml.Serialization.XmlElementAttribute("dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public System.Collections.Generic.List<DependentAssembly> DependentAssemblies
    {
        get => calbedex_plugins_subnetworks;
        set => calbedex_plugins_subnetworks = value;
    }
} // End Class
