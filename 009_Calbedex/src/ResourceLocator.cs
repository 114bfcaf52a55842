/*
 * Finds a file beside a type's assembly and names an embedded resource for that type. Instances
 * come only from Locate, which returns null for a null type or a missing file. LoadInfo then opens
 * the index from that file and resource name.
 */
using System;
using System.IO;

internal sealed class ResourceLocator
{
	private readonly string manifestPath;

	private readonly string resourceName;

	private ResourceLocator(string path, string name)
	{
		manifestPath = path;
		resourceName = name;
	}

	private string GetPath()
	{
		return manifestPath;
	}

	private string GetResourceName()
	{
		return resourceName;
	}

	public static ResourceLocator Locate(Type type)
	{
		if (type == null)
		{
			return null;
		}
		// The assembly's manifest module path with its extension replaced.
		string value = Path.ChangeExtension(type.Assembly.ManifestModule.FullyQualifiedName, StringTable.kjf(1874167065));
		if (!File.Exists(value))
		{
			return null;
		}
		// The resource name is a fixed prefix followed by the type's full name.
		return new ResourceLocator(value, StringTable.kjf(1874160555) + type.FullName);
	}

	public XmlResourceIndex LoadInfo()
	{
		return XmlResourceIndex.Open(GetPath(), GetResourceName());
	}
}
