// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum BuiltInCategory
{
    INVALID = -1,
    OST_Toposolid = -2000545,
    OST_Doors = -2000023,
    OST_Rooms = -2000160,
    OST_TitleBlocks = -2000280,
    OST_Views = -2000279,
    OST_Areas = -2003200,
    OST_Viewers = -2000278
}
}
