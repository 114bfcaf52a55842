// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Material : Element
{
    public Material(Document document, ElementId id)
        : base(document, id)
    {
    }

    public Color Color { get; set; } = Color.InvalidColorValue;

    public int Transparency { get; set; }

    public int Shininess { get; }

    public int Smoothness { get; }
}
}
