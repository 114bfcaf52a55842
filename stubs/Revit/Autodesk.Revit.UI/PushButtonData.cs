// Stand-in for Revit's API: only the members that the add-in calls.
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
/// <summary>What a ribbon push button is made from: name, text, assembly path and command class.</summary>
public class PushButtonData : RibbonItemData
{
    public PushButtonData(string name, string text, string assemblyName, string className)
        : base(name)
    {
        Text = text;
        AssemblyName = assemblyName;
        ClassName = className;
    }

    public string Text { get; set; }

    public string AssemblyName { get; set; }

    public string ClassName { get; set; }

    public string AvailabilityClassName { get; set; }

    public ImageSource Image { get; set; }

    public ImageSource LargeImage { get; set; }
}
}
