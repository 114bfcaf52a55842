// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ImageResolution
{
    DPI_72,
    DPI_150,
    DPI_300,
    DPI_600
}
}
