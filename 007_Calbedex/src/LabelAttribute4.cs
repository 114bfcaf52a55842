/*
 * Attaches one label string to a field, property or parameter, and allows only one per target.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
public sealed class LabelAttribute4 : Attribute
{
	private readonly string label;

	[MetadataAttribute3]
	public string Label => label;

	public LabelAttribute4([MarkerAttribute3] string label)
	{

		this.label = label;
	}
}
