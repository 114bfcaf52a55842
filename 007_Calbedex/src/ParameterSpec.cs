/// <summary>
/// Groups a parameter's name, group name, category and description with an optional Revit built-in
/// parameter id, which defaults to BuiltInParameter.INVALID when omitted.
/// </summary>
public struct ParameterSpec {
    public string Name;
    public string GroupName;
    public string Category;
    public string Description;
    public Autodesk.Revit.DB.BuiltInParameter BuiltInId;
    public ParameterSpec(string name, string groupName, string category, string description, Autodesk.Revit.DB.BuiltInParameter builtInId = Autodesk.Revit.DB.BuiltInParameter.INVALID) {
        Name = name;
        GroupName = groupName;
        Category = category;
        Description = description;
        BuiltInId = builtInId;
    }
}
