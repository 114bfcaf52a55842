/*
 * Attribute carrying one text label; it may appear several times on an assembly, field or
 * property.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public sealed class LabelAttribute : Attribute
{
	private readonly string _label;

	public LabelAttribute([Marker] string label)
	{
		_label = label;
	}

	[Marker]
	public string Label => _label;
}
