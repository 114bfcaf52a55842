/*
 * Attribute for properties, fields and parameters that holds one name string, set once through the
 * constructor and read back through Name.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class BindingNameAttribute : Attribute
{
	private readonly string name;

	[MarkerAttribute3]
	public string Name => name;

	public BindingNameAttribute([MarkerAttribute3] string displayName)
	{
		name = displayName;
	}
}
