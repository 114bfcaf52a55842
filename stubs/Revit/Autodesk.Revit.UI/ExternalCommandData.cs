// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
/// <summary>What the host hands a command when its button is pressed.</summary>
public class ExternalCommandData
{
    public ExternalCommandData(UIApplication application)
    {
        Application = application;
    }

    public UIApplication Application { get; }
}
}
