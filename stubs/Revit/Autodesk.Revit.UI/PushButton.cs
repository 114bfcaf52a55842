// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public class PushButton : RibbonItem
{
    internal PushButton(PushButtonData data)
        : base(data)
    {
        ClassName = data.ClassName;
        AvailabilityClassName = data.AvailabilityClassName;
    }

    public string ClassName { get; }

    public string AvailabilityClassName { get; }
}
}
