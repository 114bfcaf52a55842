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

    public bool Invisible { get; set; }

    public ElementId LevelId { get; set; } = ElementId.InvalidElementId;

    public Transform Transform { get; set; } = Transform.Identity;

    /// <summary>The placement of the instance's symbol in the model.</summary>
    public Transform GetTransform() => Transform;
}
}
