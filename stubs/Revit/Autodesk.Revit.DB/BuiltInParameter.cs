// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum BuiltInParameter
{
    INVALID = -1,
    IFC_GUID = -1019000,
    IFC_TYPE_GUID = -1019001,
    DEFAULT_VIEW_TEMPLATE_ID = -1018105,
    VIEWER_ANNOTATION_CROP_ACTIVE = -1018301,
    VIEWER_BOUND_ACTIVE_FAR = -1007207,
    VIEWER_CROP_REGION = -1007200,
    VIEWER_CROP_REGION_VISIBLE = -1007201,
    VIEW_DETAIL_LEVEL = -1011002
}
}
