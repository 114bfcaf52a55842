/*
 * Maps view levels from two client types into ProjectSheetInfo and back again. Name, elevation and
 * default drawing name copy across directly. The external id is kept as the description and the
 * default drawing external id as the category. The user type goes through LevelUserTypeExtensions,
 * with a separate enum conversion for each client type. Every method returns null for null input.
 */
using System.CodeDom.Compiler;

internal static class ViewLevelMappings
{
    public static ProjectSheetInfo ToLocalView(this BimApiClient.ViewLevel viewLevel)
    {
        if (viewLevel == null)
        {
            return null;
        }
        // The two inbound overloads are field-for-field identical; only the source type differs,
        // so a change to one mapping must be repeated in the other.
        ProjectSheetInfo info = new ProjectSheetInfo();
        info.Name = viewLevel.Name;
        info.SetDescription(viewLevel.ExternalID);
        info.Elevation = viewLevel.Elevation;
        info.DefaultDrawingName = viewLevel.DefaultDrawingName;
        info.SetCategory(viewLevel.DefaultDrawingExternalID);
        info.SetUserType(LevelUserTypeExtensions.ToLevelUserType(viewLevel.UserType));
        return info;
    }

    public static ProjectSheetInfo ToLocalView(this App.Assets.Columns.CadModelClient.ViewLevel viewLevel)
    {
        if (viewLevel == null)
        {
            return null;
        }
        ProjectSheetInfo info = new ProjectSheetInfo();
        info.Name = viewLevel.Name;
        info.SetDescription(viewLevel.ExternalID);
        info.Elevation = viewLevel.Elevation;
        info.DefaultDrawingName = viewLevel.DefaultDrawingName;
        info.SetCategory(viewLevel.DefaultDrawingExternalID);
        info.SetUserType(LevelUserTypeExtensions.ToLevelUserType(viewLevel.UserType));
        return info;
    }

    public static BimApiClient.ViewLevel ToPluginViewLevel(this ProjectSheetInfo viewLevel)
    {
        // local starts as null, so null input skips the block and falls through to return null.
        BimApiClient.ViewLevel local = null;
        if (viewLevel != null)
        {
            local = new BimApiClient.ViewLevel();
            local.Name = viewLevel.Name;
            local.ExternalID = viewLevel.GetDescription();
            local.Elevation = viewLevel.Elevation;
            local.DefaultDrawingName = viewLevel.DefaultDrawingName;
            local.DefaultDrawingExternalID = viewLevel.GetCategory();
            local.UserType = LevelUserTypeExtensions.ToLevelUserTypeEnum(viewLevel.GetUserType());
        }
        return local;
    }

    public static App.Assets.Columns.CadModelClient.ViewLevel ToExternalViewLevel(this ProjectSheetInfo viewLevel)
    {
        if (viewLevel == null)
        {
            return null;
        }
        // This mirrors ToPluginViewLevel except for the user type, which uses
        // ToAlternateLevelUserTypeEnum to match this client's enum.
        return new App.Assets.Columns.CadModelClient.ViewLevel { 
            Name = viewLevel.Name,
            ExternalID = viewLevel.GetDescription(),
            Elevation = viewLevel.Elevation,
            DefaultDrawingName = viewLevel.DefaultDrawingName,
            DefaultDrawingExternalID = viewLevel.GetCategory(),
            UserType = LevelUserTypeExtensions.ToAlternateLevelUserTypeEnum(viewLevel.GetUserType())
        };
    }
}
