// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class PrintManager
{
    internal PrintManager(Document document)
    {
        PrintSetup = new PrintSetup(document);
        ViewSheetSetting = new ViewSheetSetting(document);
    }

    public PrintRange PrintRange { get; set; }

    public ViewSheetSetting ViewSheetSetting { get; }

    public PrintSetup PrintSetup { get; }

    public void Apply()
    {
    }
}
}
