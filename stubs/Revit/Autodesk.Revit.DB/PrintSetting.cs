// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A print setting stored in the model under a name.</summary>
public class PrintSetting : Element, IPrintSetting
{
    public PrintSetting(Document document, ElementId id, string name)
        : base(document, id)
    {
        Name = name;
    }

    public PrintParameters PrintParameters { get; } = new PrintParameters();
}
}
