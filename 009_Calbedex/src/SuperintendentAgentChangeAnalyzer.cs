/*
 * Maps XML onto plain objects for XmlSerializer: a document whose root element is named root, and
 * the assemblyIdentity and bindingRedirect elements of the urn:schemas-microsoft-com:asm.v1
 * namespace. Each attribute is kept as the raw string read, with no parsing or validation.
 */
using System.Collections.Generic;

[System.Xml.Serialization.XmlRootAttribute(ElementName = "root")]
public sealed class ConfigurationRoot {
    private List<DependentAssembly> configurations;
    
    /// <summary>
    /// With no wrapper element, each configuration element directly under root becomes one list
    /// item, in document order.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "configuration")]
    public List<DependentAssembly> Configurations {
        get {
            return this.configurations;
        }
        set {
            this.configurations = value;
        }
    }
}

/// <summary>
/// An element matches this type only if it carries this namespace as well as the local name.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class AssemblyIdentity {
    private string name;
    
    private string publicKeyToken;
    
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
    public string Name {
        get {
            return this.name;
        }
        set {
            this.name = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "publicKeyToken")]
    public string PublicKeyToken {
        get {
            return this.publicKeyToken;
        }
        set {
            this.publicKeyToken = value;
        }
    }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class BindingRedirect {
    private string newVersion;
    
    /// <summary>
    /// Kept as text, so a malformed version string is stored as read.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "newVersion")]
    public string NewVersion {
        get {
            return this.newVersion;
        }
        set {
            this.newVersion = value;
        }
    }
}
