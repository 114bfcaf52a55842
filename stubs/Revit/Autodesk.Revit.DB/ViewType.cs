// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ViewType
{
    Undefined = 0,
    FloorPlan = 1,
    CeilingPlan = 2,
    Elevation = 3,
    ThreeD = 4,
    Schedule = 5,
    DrawingSheet = 6,
    ProjectBrowser = 7,
    Report = 8,
    DraftingView = 10,
    Legend = 11,
    EngineeringPlan = 115,
    AreaPlan = 116,
    Section = 117,
    Detail = 118,
    CostReport = 119,
    LoadsReport = 120,
    PresureLossReport = 121,
    ColumnSchedule = 122,
    PanelSchedule = 123,
    Walkthrough = 124,
    Rendering = 125,
    SystemsAnalysisReport = 126,
    Internal = 214
}
}
