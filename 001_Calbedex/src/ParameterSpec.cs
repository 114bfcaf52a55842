/*
 * Mutable value type bundling a parameter's key, label, group and tag with an optional Revit
 * built-in parameter id.
 */
using Autodesk.Revit.DB;

public struct ParameterSpec
{
	/// <summary>
	/// BuiltInId defaults to BuiltInParameter.INVALID when the caller names no built-in parameter.
	/// </summary>
	public ParameterSpec(string key, string label, string group, string tag, BuiltInParameter builtInId = BuiltInParameter.INVALID)
	{
		this.Key = key;
		this.Label = label;
		this.Group = group;
		this.Tag = tag;
		this.BuiltInId = builtInId;
	}

	public string Key;

	public string Label;

	public string Group;

	public string Tag;

	public BuiltInParameter BuiltInId;
}
