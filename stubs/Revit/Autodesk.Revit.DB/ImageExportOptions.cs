// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ImageExportOptions
{
    public int PixelSize { get; set; }

    public string FilePath { get; set; }

    public ZoomFitType ZoomType { get; set; }

    public FitDirectionType FitDirection { get; set; }

    public ImageFileType HLRandWFViewsFileType { get; set; }

    public ImageFileType ShadowViewsFileType { get; set; }

    public ImageResolution ImageResolution { get; set; }

    public ExportRange ExportRange { get; set; }

    private readonly System.Collections.Generic.List<ElementId> viewsAndSheets = new System.Collections.Generic.List<ElementId>();

    public void SetViewsAndSheets(System.Collections.Generic.IList<ElementId> viewsToExport)
    {
        viewsAndSheets.Clear();
        viewsAndSheets.AddRange(viewsToExport);
    }

    public System.Collections.Generic.IList<ElementId> GetViewsAndSheets() => viewsAndSheets;

    /// <summary>The suffix an export of a set of views adds to the file path for the given view.</summary>
    public static string GetFileName(Document document, ElementId viewId) => document.GetElement(viewId) is View view ? " - " + view.ViewType + " - " + view.Name : string.Empty;
}
}
