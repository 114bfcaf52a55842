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
        setting.PrintParameters.RasterQuality = CurrentPrintSetting.PrintParameters.RasterQuality;
        setting.PrintParameters.MarginType = CurrentPrintSetting.PrintParameters.MarginType;
        setting.PrintParameters.HiddenLineViews = CurrentPrintSetting.PrintParameters.HiddenLineViews;
        setting.PrintParameters.ColorDepth = CurrentPrintSetting.PrintParameters.ColorDepth;
        return true;
    }

    public bool Save() => true;

    /// <summary>Removes the current setting from the model; the in-session one becomes current.</summary>
    public bool Delete()
    {
        if (CurrentPrintSetting is PrintSetting setting)
            document.Delete(setting.Id);
        CurrentPrintSetting = InSession;
        return true;
    }
}
}
