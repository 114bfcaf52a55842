/*
 * Pairs a display name with a System.Version value, both publicly writable.
 */
using System;

internal sealed class NamedVersion
{
	public string Name;

	public Version Version;

	public NamedVersion(string name, Version version)
	{
		this.Name = name;
		this.Version = version;
	}
}
