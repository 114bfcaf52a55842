/*
 * Tags a class with group names. The attribute can appear several times on the same class, and
 * each use stores one name.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class GroupAttribute : Attribute
{
	private readonly string group;

	[MarkerAttribute3]
	public string Group => group;

	public GroupAttribute([MarkerAttribute3] string group)
	{

		this.group = group;
	}
}
