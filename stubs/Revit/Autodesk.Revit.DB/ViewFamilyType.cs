// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ViewFamilyType : ElementType
{
    public ViewFamilyType(Document document, ElementId id)
        : base(document, id)
    {
        AddParameter(BuiltInParameter.DEFAULT_VIEW_TEMPLATE_ID, StorageType.ElementId);
    }
}
}
