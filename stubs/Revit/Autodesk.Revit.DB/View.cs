// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class View
{
    internal View(Document document, string name)
    {
        Document = document;
        Name = name;
    }

    public Document Document { get; }

    public string Name { get; }
}
}
