// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ViewSheetSet : Element, IViewSheetSet
{
    public ViewSheetSet(Document document, ElementId id)
        : base(document, id)
    {
    }

    public ViewSet Views { get; set; } = new ViewSet();
}
}
