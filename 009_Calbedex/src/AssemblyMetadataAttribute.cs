/*
 * Assembly-level attribute that can be applied more than once. Each use stores a key string and an
 * optional value string, exposed read-only as Key and Value.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute : Attribute
{
	private readonly string _addInId;

	private readonly string _fullClassName;

	[MarkerAttribute3]
	public string Key =>
		_addInId;

	[MarkerAttribute3]
	public string Value =>
		_fullClassName;

	/// <summary>
	/// With this constructor, Value stays null.
	/// </summary>
	public AssemblyMetadataAttribute([MarkerAttribute3] string addInId)
    {
        _addInId = addInId;
    }

    public AssemblyMetadataAttribute([MarkerAttribute3] string addInId, string fullClassName)
    {
        _addInId = addInId;
        _fullClassName = fullClassName;
    }
}
