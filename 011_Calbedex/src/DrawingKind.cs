/// <summary>
/// Drawing categories with explicit, gapped values (0 to 5, 20, 21, 30, 40), so stored numbers must
/// match these exactly.
/// </summary>
public enum DrawingKind
{
    Drawing = 0,
    FloorPlan = 1,
    CeilingPlan = 2,
    EngineeringPlan = 3,
    AreaPlan = 4,
    Elevation = 5,
    Section = 20,
    Detail = 21,
    Sheet = 30,
    Document = 40,
}
