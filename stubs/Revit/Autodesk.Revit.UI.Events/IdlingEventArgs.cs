// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI.Events
{
public class IdlingEventArgs
{
    /// <summary>Asks for the next idling event at once; the stand-in raises no idling events.</summary>
    public void SetRaiseWithoutDelay()
    {
    }
}
}
