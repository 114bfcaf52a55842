/*
 * Declares an assembly-level attribute that may appear more than once and stores one string label
 * for reading back.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyLabelAttribute : Attribute
{
	private readonly string label;

	[MarkerAttribute3]
	public string Label => label;

	public AssemblyLabelAttribute([MarkerAttribute3] string label)
	{
		this.label = label;
	}
}
