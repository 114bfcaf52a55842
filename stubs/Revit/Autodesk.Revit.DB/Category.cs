// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Category
{
    public Category(ElementId id, string name)
    {
        Id = id;
        Name = name;
    }

    public ElementId Id { get; }

    public string Name { get; }

    public Material Material { get; }

    public Color LineColor { get; } = Color.InvalidColorValue;

    public bool IsVisibleInUI { get; } = true;

    public bool get_AllowsVisibilityControl(View view) => true;
}
}
