// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class PrintParameters
{
    public PaperPlacementType PaperPlacement { get; set; }

    public ZoomType ZoomType { get; set; }

    public RasterQualityType RasterQuality { get; set; }

    public MarginType MarginType { get; set; }

    public HiddenLineViewsType HiddenLineViews { get; set; }

    public ColorDepthType ColorDepth { get; set; }
}
}
