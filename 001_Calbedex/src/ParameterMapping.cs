/*
 * Holds one parameter's group, name, description and category, plus an optional Revit built-in
 * parameter id that defaults to BuiltInParameter.INVALID when omitted.
 */
using Autodesk.Revit.DB;

public struct ParameterMapping
{
	public string Group;

	public string Name;

	public string Description;

	public string Category;

	public BuiltInParameter BuiltInId;

	public ParameterMapping(string group, string name, string description, string category, BuiltInParameter builtInId = BuiltInParameter.INVALID)
	{
		this.Group = group;
		this.Name = name;
		this.Description = description;
		this.Category = category;
		this.BuiltInId = builtInId;
	}
}
