/*
 * Maps the assemblyBinding XML element of the asm.v1 namespace, gathering every dependentAssembly
 * child into DependentAssemblies when XmlSerializer reads it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class AssemblyBinding
{
    [XmlElement(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public List<DependentAssembly> DependentAssemblies { get; set; }
}
