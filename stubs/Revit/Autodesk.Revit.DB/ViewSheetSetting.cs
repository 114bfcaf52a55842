// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The view sets of a document's print manager and the current one.</summary>
public class ViewSheetSetting
{
    private readonly Document document;

    internal ViewSheetSetting(Document document)
    {
        this.document = document;
    }

    public IViewSheetSet CurrentViewSheetSet { get; } = new InSessionViewSheetSet();

    /// <summary>Stores the current set of views in the model under a new name.</summary>
    public bool SaveAs(string newName)
    {
        ViewSheetSet set = document.AddViewSheetSet(newName);
        set.Views = CurrentViewSheetSet.Views;
        return true;
    }

    private sealed class InSessionViewSheetSet : IViewSheetSet
    {
        public ViewSet Views { get; set; } = new ViewSet();
    }
}
}
