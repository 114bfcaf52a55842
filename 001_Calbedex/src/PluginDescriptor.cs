/*
 * Holds a plugin's name and version, both set by the constructor.
 */
using System;

internal sealed class PluginDescriptor
{
	public string Name;
	public Version Version;

	public PluginDescriptor(string name, Version version)
	{
		Name = name;
		Version = version;
	}
}
