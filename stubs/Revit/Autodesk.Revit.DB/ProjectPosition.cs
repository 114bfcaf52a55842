// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Where the project's origin stands: east/west, north/south, elevation and true-north angle.</summary>
public class ProjectPosition
{
    public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
    {
        EastWest = eastWest;
        NorthSouth = northSouth;
        Elevation = elevation;
        Angle = angle;
    }

    public double EastWest { get; }

    public double NorthSouth { get; }

    public double Elevation { get; }

    public double Angle { get; }
}
}
