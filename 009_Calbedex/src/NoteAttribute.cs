/*
 * Attribute holding a read-only text note. It may be placed more than once on a property, field or
 * parameter.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class NoteAttribute : Attribute
{
	private readonly string text;

	public NoteAttribute([MarkerAttribute3] string value)
	{
		text = value;
	}

	[MarkerAttribute3]
	public string Text
	{
		get
		{
			return text;
		}
	}
}
