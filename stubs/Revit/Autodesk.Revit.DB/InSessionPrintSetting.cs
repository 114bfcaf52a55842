// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The print setting of the running session, not stored in the model.</summary>
public class InSessionPrintSetting : IPrintSetting
{
    public PrintParameters PrintParameters { get; } = new PrintParameters();
}
}
