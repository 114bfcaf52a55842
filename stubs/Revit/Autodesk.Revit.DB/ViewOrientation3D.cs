// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ViewOrientation3D
{
    /// <summary>Nothing reads the eye position back, so it is not kept.</summary>
    public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
    {
        UpDirection = upDirection;
        ForwardDirection = forwardDirection;
    }

    public XYZ UpDirection { get; }

    public XYZ ForwardDirection { get; }
}
}
