// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class View3D : View
{
    private ViewOrientation3D orientation = new ViewOrientation3D(new XYZ(-10, -10, 10), new XYZ(0, 0, 1), new XYZ(1, 1, -1).Normalize());
    private BoundingBoxXYZ sectionBox = new BoundingBoxXYZ();

    public View3D(Document document, ElementId id, string name, bool isPerspective)
        : base(document, id, name, ViewType.ThreeD)
    {
        IsPerspective = isPerspective;
        AddParameter(BuiltInParameter.VIEWER_CROP_REGION, StorageType.Integer);
        AddParameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE, StorageType.Integer);
        AddParameter(BuiltInParameter.VIEWER_ANNOTATION_CROP_ACTIVE, StorageType.Integer);
        AddParameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR, StorageType.Integer);
        AddParameter(BuiltInParameter.VIEW_DETAIL_LEVEL, StorageType.Integer);
    }

    public bool IsPerspective { get; private set; }

    public bool IsLocked { get; set; }

    /// <summary>A locked view keeps its projection.</summary>
    public bool CanToggleBetweenPerspectiveAndIsometric() => !IsLocked;

    public void ToggleToPerspective()
    {
        IsPerspective = true;
    }

    public void ToggleToIsometric()
    {
        IsPerspective = false;
    }

    public bool IsSectionBoxActive { get; set; }

    public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId) => document.AddView3D(false);

    public static View3D CreatePerspective(Document document, ElementId viewFamilyTypeId) => document.AddView3D(true);

    public ViewOrientation3D GetOrientation() => orientation;

    public void SetOrientation(ViewOrientation3D newOrientation)
    {
        orientation = newOrientation;
    }

    public BoundingBoxXYZ GetSectionBox() => sectionBox;

    public void SetSectionBox(BoundingBoxXYZ boundingBox)
    {
        sectionBox = boundingBox;
        IsSectionBoxActive = true;
    }
}
}
