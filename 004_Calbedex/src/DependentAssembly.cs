/*
 * XmlSerializer maps a "dependentAssembly" element in the asm.v1 assembly-binding namespace used
 * by .NET config files to its assemblyIdentity and bindingRedirect children.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "dependentAssembly", Namespace = "urn:schemas-microsoft-com:asm.v1")]
public sealed class DependentAssembly
{
	private AssemblyIdentity identity;

	private BindingRedirect redirect;

	[XmlElement(ElementName = "assemblyIdentity", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public AssemblyIdentity Identity
	{
		get
		{
			return identity;
		}
		set
		{
			identity = value;
		}
	}

	/// <summary>
	/// Stays null after deserialization when the element has no bindingRedirect child.
	/// </summary>
	[XmlElement(ElementName = "bindingRedirect", Namespace = "urn:schemas-microsoft-com:asm.v1")]
	public BindingRedirect Redirect
	{
		get
		{
			return redirect;
		}
		set
		{
			redirect = value;
		}
	}
}
