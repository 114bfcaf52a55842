// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public static class LabelUtils
{
    /// <summary>The parameter's user-visible name; the stand-in has no translations and gives its built-in name.</summary>
    public static string GetLabelFor(BuiltInParameter parameterId) => parameterId.ToString();

    /// <summary>The parameter group's user-visible name; the stand-in gives its type id.</summary>
    public static string GetLabelForGroup(ForgeTypeId groupTypeId) => groupTypeId.TypeId;
}
}
