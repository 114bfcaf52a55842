// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class DWFExportOptions
{
    public bool StopOnError { get; set; }

    public bool ExportingAreas { get; set; }

    public bool ExportObjectData { get; set; }

    public DWFImageFormat ImageFormat { get; set; }

    public DWFImageQuality ImageQuality { get; set; }

    public ExportPaperFormat PaperFormat { get; set; }

    public bool PortraitLayout { get; set; }

    public bool CropBoxVisible { get; set; }
}
}
