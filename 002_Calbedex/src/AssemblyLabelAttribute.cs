using System;

/// <summary>
/// Multiple instances may be applied to one assembly.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyLabelAttribute : Attribute
{
	private readonly string label;

	[Annotation]
	public string Label => label;

	public AssemblyLabelAttribute([Annotation] string label)
	{
		this.label = label;
	}
}
