using System.Xml.Serialization;

/// <summary>
/// A dependent assembly with its binding redirect.
/// </summary>
[XmlRoot(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class DependentAssembly
{
    /// <summary>
    /// The identity of the assembly.
    /// </summary>
    [XmlElement(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public AssemblyIdentity AssemblyIdentity { get; set; }

    /// <summary>
    /// The binding redirect of the assembly.
    /// </summary>
    [XmlElement(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
    public BindingRedirect Redirect { get; set; }
}
