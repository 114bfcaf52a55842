/*
 * Builds a LevelInfo from a view level by copying its name, external id, elevation and default
 * drawing name and id, with its user type converted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

internal static class ViewLevelExtensions
{
    public static LevelInfo ToLevelInfo(this ViewStructure.ViewLevel ViewLevel)
    {
        // A null level yields null rather than a LevelInfo.
        if (ViewLevel == null)
        {
            return null;
        }

        LevelInfo new_level_data = new LevelInfo();
        new_level_data.SetName(ViewLevel.Name);
        new_level_data.SetExternalId(ViewLevel.ExternalID);
        new_level_data.SetElevation(ViewLevel.Elevation);
        new_level_data.SetDefaultDrawingName(ViewLevel.DefaultDrawingName);
        new_level_data.SetDefaultDrawingExternalId(ViewLevel.DefaultDrawingExternalID);
        new_level_data.SetUserType(LevelUserTypeExtensions.ToLevelUserType(ViewLevel.UserType));

        return new_level_data;
    }
}
