/*
 * XML serialization model for the runtime assembly-binding section of a .NET configuration file.
 * The nesting runs Root → Configuration → Runtime → AssemblyBinding → DependentAssembly, and each
 * dependent assembly holds an AssemblyIdentity (name, publicKeyToken) and a BindingRedirect
 * (newVersion). XmlSerializer ignores attributes and elements that have no property here when
 * reading.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Calbedex.Plugins.Core.Shared.AssemblyConfig
{
	/// <summary>
	/// XmlSerializer matches by namespace as well as by name, so assemblyBinding and its children
	/// must carry the asm.v1 namespace or they deserialize as null.
	/// </summary>
	[XmlRoot(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public class AssemblyBinding
	{
		/// <summary>
		/// A List with XmlElement reads repeated dependentAssembly elements directly under
		/// assemblyBinding, with no wrapper element.
		/// </summary>
		[XmlElement(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
		public List<DependentAssembly> DependentAssembly { get; set; }
	}

	[XmlRoot(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public class AssemblyIdentity
	{
		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }

		[XmlAttribute(AttributeName = "publicKeyToken")]
		public string PublicKeyToken { get; set; }
	}

	[XmlRoot(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public class BindingRedirect
	{
		[XmlAttribute(AttributeName = "newVersion")]
		public string NewVersion { get; set; }
	}

	/// <summary>
	/// configuration and runtime have no namespace, unlike the binding elements beneath them.
	/// </summary>
	[XmlRoot(ElementName = "configuration")]
	public class Configuration
	{
		[XmlElement(ElementName = "runtime")]
		public Runtime Runtime { get; set; }
	}

	[XmlRoot(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public class DependentAssembly
	{
		[XmlElement(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
		public AssemblyIdentity AssemblyIdentity { get; set; }

		[XmlElement(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
		public BindingRedirect BindingRedirect { get; set; }
	}

	/// <summary>
	/// Root allows several configuration elements under one root element.
	/// </summary>
	[XmlRoot(ElementName = "root")]
	public class Root
	{
		[XmlElement(ElementName = "configuration")]
		public List<Configuration> Configuration { get; set; }
	}

	[XmlRoot(ElementName = "runtime")]
	public class Runtime
	{
		/// <summary>
		/// Several assemblyBinding elements under one runtime element are collected into this list.
		/// </summary>
		[XmlElement(ElementName = "assemblyBinding", Namespace = "urn:schemas-microsoft-com:asm.v1")]
		public List<AssemblyBinding> AssemblyBindings { get; set; }
	}
}
