// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class MEPSystem : Element
{
    private readonly ElementId typeId;

    public MEPSystem(Document document, ElementId id, ElementId typeId)
        : base(document, id)
    {
        this.typeId = typeId;
    }

    public ElementId GetTypeId() => typeId;
}
}
