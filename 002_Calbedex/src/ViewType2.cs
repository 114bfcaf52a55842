#pragma warning disable
#nullable disable

/// <summary>
/// Values are grouped by tens, with plan views below 20, sections and details in the 20s, sheets at
/// 30 and documents at 40. Persisted or compared values depend on these exact numbers.
/// </summary>
public enum ViewType2 {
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
