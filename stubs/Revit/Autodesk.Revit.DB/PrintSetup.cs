// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The print settings of a document and the current one.</summary>
public class PrintSetup
{
    private readonly Document document;

    internal PrintSetup(Document document)
    {
        this.document = document;
        CurrentPrintSetting = InSession;
    }

    public InSessionPrintSetting InSession { get; } = new InSessionPrintSetting();

    public IPrintSetting CurrentPrintSetting { get; set; }

    /// <summary>Stores the current setting in the model under a new name.</summary>
    public bool SaveAs(string newName)
    {
        PrintSetting setting = document.AddPrintSetting(newName);
        setting.PrintParameters.PaperPlacement = CurrentPrintSetting.PrintParameters.PaperPlacement;
        setting.PrintParameters.ZoomType = CurrentPrintSetting.PrintParameters.ZoomType;
        return true;
    }

    public bool Save() => true;
}
}
