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
}
}
