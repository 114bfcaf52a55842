/*
 * Attaches a fixed description string to a method, property, field or parameter, read back through
 * Description.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class DescriptionAttribute : Attribute
{
	private readonly string description;

	public DescriptionAttribute([MarkerAttribute3] string description)
	{
		this.description = description;
	}

	[MetadataAttribute3]
	public string Description => description;
}
