// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class FormatValueOptions
{
    private FormatOptions formatOptions = new FormatOptions();

    public FormatOptions GetFormatOptions() => formatOptions;

    public void SetFormatOptions(FormatOptions options)
    {
        formatOptions = options;
    }
}
}
