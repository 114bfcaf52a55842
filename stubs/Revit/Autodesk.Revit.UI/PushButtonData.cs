// Stand-in for Revit's API: only the members that the add-in calls.
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
/// <summary>What a ribbon push button is made from: name and command class (its text and assembly path are not kept: nothing reads them).</summary>
public class PushButtonData : RibbonItemData
{
    public PushButtonData(string name, string text, string assemblyName, string className)
        : base(name)
    {
        ClassName = className;
    }

    public string ClassName { get; }

    public string AvailabilityClassName { get; set; }

    public ImageSource Image { get; set; }

    public ImageSource LargeImage { get; set; }
}
}
