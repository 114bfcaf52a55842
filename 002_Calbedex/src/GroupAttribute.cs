/*
 * Attribute carrying one group name; it can be applied several times to the same class.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
public sealed class GroupAttribute : Attribute
{
	private readonly string group;

	public GroupAttribute([Annotation] string group)
	{
		this.group = group;
	}

	[Annotation]
	public string Group => 
		this.group;
}
