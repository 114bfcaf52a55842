/*
 * Copies an annotation's external id, name, elevation, 3D flag and default drawing id into a new
 * LevelInfo, converting its user type; a null annotation yields null rather than an exception.
 */
using System;

internal static class LevelInfoExtensions
{
    public static BimApiClient.LevelInfo ToLevelInfo(this Annotation annotation)
    {
        if (annotation == null)
        {
            return null;
        }

        var levelInfo = new BimApiClient.LevelInfo();
        levelInfo.ExternalID = annotation.GetExternalId();
        levelInfo.Name = annotation.GetName();
        levelInfo.Elevation = annotation.GetElevation();
        levelInfo.Has3D = annotation.HasThreeD();
        levelInfo.DefaultDrawingExternalID = annotation.GetDefaultDrawingExternalId();
        levelInfo.UserType = UserTypeConverter.ToUserType(annotation.GetUserType());
        return levelInfo;
    }
}
