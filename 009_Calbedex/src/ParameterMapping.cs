using Autodesk.Revit.DB;

/// <summary>
/// Groups a field name with display text and an optional Revit built-in parameter. The parameter
/// defaults to INVALID when none applies.
/// </summary>
public struct ParameterMapping {
    public string FieldName;
    public string DisplayName;
    public string Category;
    public string Description;
    public BuiltInParameter ParameterId;

    public ParameterMapping(string fieldName, string displayName, string category,
        string description, BuiltInParameter parameterId = BuiltInParameter.INVALID) {
        FieldName = fieldName;
        DisplayName = displayName;
        Category = category;
        Description = description;
        ParameterId = parameterId;
    }
}
