/*
 * Converts a building-model selection between the CAD client's BuildingModelSelection and
 * PluginMetadataView, in both directions. Each direction copies the external id, the message-box
 * flag, the display message and the title, and returns null for null input.
 */
using App.Assets.Columns;

static class BuildingModelSelectionMapper
{
    public static PluginMetadataView ToModelSelectionDto(this CadModelClient.BuildingModelSelection value)
    {
        if (value == null) return null;

        var result = new PluginMetadataView();
        result.SetBuildingModelExternalId(value.BuildingModelExternalId);
        result.SetShowMsgBox(value.ShowMsgBox);
        result.SetDisplayMessage(value.DisplayMessage);
        result.Title = value.Title;
        return result;
    }

    /// <summary>
    /// Reverses ToModelSelectionDto field for field, so a value survives a round trip through both
    /// methods.
    /// </summary>
    public static CadModelClient.BuildingModelSelection ToBuildingModelSelection(this PluginMetadataView value)
    {
        if (value == null) return null;

        var result = new CadModelClient.BuildingModelSelection();
        result.BuildingModelExternalId = value.GetBuildingModelExternalId();
        result.ShowMsgBox = value.GetShowMsgBox();
        result.DisplayMessage = value.GetDisplayMessage();
        result.Title = value.Title;
        return result;
    }
}
