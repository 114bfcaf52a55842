/*
 * Converts level records between two LevelInfo types and LevelUserEntry, in both directions, as
 * extension methods. Each mapper returns null for null input and otherwise copies six values field
 * by field, with the user type passed through a converter from LevelUserTypeExtensions.
 */
using AppDtoModels = App.Assets.Columns;
static class LevelInfoMapper
{
    /// <summary>
    /// Converts an application LevelInfo to a LevelUserEntry.
    /// </summary>
    public static LevelUserEntry ToDto(this BimApiClient.LevelInfo level)
    {
        if (level == null) return null;

        LevelUserEntry rtn = new LevelUserEntry();
        rtn.SetCode(level.ExternalID);
        rtn.Name = level.Name;
        rtn.SetElevation(level.Elevation);
        // Has3D is stored in the entry's active flag; the reverse mappers read it back through
        // GetIsActive.
        rtn.SetIsActive(level.Has3D);
        // The entry's description holds the default drawing external ID, so ToLevelInfo and
        // ToExternalLevelInfo read that ID back from GetDescription.
        rtn.SetDescription(level.DefaultDrawingExternalID);
        rtn.SetUserType(LevelUserTypeExtensions.ToLevelUserType(level.UserType));

        return rtn;
    }
    /// <summary>
    /// Converts a client LevelInfo to a LevelUserEntry.
    /// </summary>
    public static LevelUserEntry ToDto(this AppDtoModels.CadModelClient.LevelInfo level)
    {
        if (level == null) return null;

        LevelUserEntry rtn = new LevelUserEntry();
        rtn.SetCode(level.ExternalID);
        rtn.Name = level.Name;
        rtn.SetElevation(level.Elevation);
        rtn.SetIsActive(level.Has3D);
        rtn.SetDescription(level.DefaultDrawingExternalID);
        // Both forward mappers use the same converter, ToLevelUserType, whichever LevelInfo type
        // they start from.
        rtn.SetUserType(LevelUserTypeExtensions.ToLevelUserType(level.UserType));

        return rtn;
    }
    /// <summary>
    /// Converts a LevelUserEntry to an application LevelInfo.
    /// </summary>
    public static BimApiClient.LevelInfo ToLevelInfo(this LevelUserEntry level)
    {
        if (level == null) return null;

        BimApiClient.LevelInfo rtn = new BimApiClient.LevelInfo();
        rtn.ExternalID = level.GetCode();
        rtn.Name = level.Name;
        rtn.Elevation = level.GetElevation();
        rtn.Has3D = level.GetIsActive();
        rtn.DefaultDrawingExternalID = level.GetDescription();
        rtn.UserType = LevelUserTypeExtensions.ToLevelUserTypeEnum(level.GetUserType());

        return rtn;
    }
    /// <summary>
    /// Converts a LevelUserEntry to a client LevelInfo.
    /// </summary>
    public static AppDtoModels.CadModelClient.LevelInfo ToExternalLevelInfo(this LevelUserEntry level)
    {
        if (level == null) return null;

        AppDtoModels.CadModelClient.LevelInfo rtn = new AppDtoModels.CadModelClient.LevelInfo();
        rtn.ExternalID = level.GetCode();
        rtn.Name = level.Name;
        rtn.Elevation = level.GetElevation();
        rtn.Has3D = level.GetIsActive();
        rtn.DefaultDrawingExternalID = level.GetDescription();
        // Unlike ToLevelInfo, which uses ToLevelUserTypeEnum, the client target gets its user type
        // from ToAlternateLevelUserTypeEnum, so each reverse mapper has its own conversion for
        // this field.
        rtn.UserType = LevelUserTypeExtensions.ToAlternateLevelUserTypeEnum(level.GetUserType());

        return rtn;
    }
}
