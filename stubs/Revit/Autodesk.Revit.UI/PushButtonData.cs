// Stand-in for Revit's API: only the members that the add-in calls.
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
/// <summary>What a ribbon push button is made from: name, assembly path and command class (its text is not kept: nothing reads it).</summary>
public class PushButtonData : RibbonItemData
{
    public PushButtonData(string name, string text, string assemblyName, string className)
        : base(name)
    {
        AssemblyName = assemblyName;
        ClassName = className;
    }

    public string AssemblyName { get; set; }

    public string ClassName { get; set; }

    public string AvailabilityClassName { get; set; }

    public ImageSource Image { get; set; }

    public ImageSource LargeImage { get; set; }
}
}
