/// <summary>
/// View kinds with gaps: Section starts at 20, Sheet is 30, Document is 40.
/// </summary>
public enum ViewKind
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
    Document = 40
}
