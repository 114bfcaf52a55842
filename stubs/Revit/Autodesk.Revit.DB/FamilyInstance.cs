// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class FamilyInstance : Instance
{
    public FamilyInstance(Document document, ElementId id)
        : base(document, id)
    {
    }

    public MEPModel MEPModel { get; }

    public bool Invisible { get; }

    public ElementId LevelId { get; } = ElementId.InvalidElementId;

    public Transform Transform { get; } = Transform.Identity;

    /// <summary>The placement of the instance's symbol in the model.</summary>
    public Transform GetTransform() => Transform;
}
}
