// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The definition of a built-in parameter.</summary>
public class InternalDefinition : Definition
{
    public InternalDefinition(string name, ForgeTypeId dataType, BuiltInParameter builtInParameter)
        : base(name, dataType)
    {
        BuiltInParameter = builtInParameter;
    }

    public BuiltInParameter BuiltInParameter { get; }

    public bool Visible { get; } = true;
}
}
