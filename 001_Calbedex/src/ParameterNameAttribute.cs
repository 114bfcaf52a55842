/*
 * Marks a method parameter with a name string that is fixed at construction and read back through
 * ParameterName.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : Attribute
{
	private readonly string parameterName;

	public ParameterNameAttribute([Marker] string parameterName)
	{
		this.parameterName = parameterName;
	}

	[LocalizedText]
	public string ParameterName
	{
		get
		{
			return parameterName;
		}
	}
}
