// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class FamilyInstance : Instance
{
    public FamilyInstance(Document document, ElementId id)
        : base(document, id)
    {
    }

    public MEPModel MEPModel { get; set; }
}
}
