/*
 * Represents one model level being mapped onto a Calbedex level and is built from a ModelLevel.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
{
    #region private variables
    private BoxPropertyDropdown? calbedexLevels;
    private string? newLevelName;
    private Piw_Level? selectedCalbedexLevel;
    private bool isMappedInitially;
    #endregion

    #region constructor
    /// <summary>
    /// Copies name, Guid, elevation in feet, source GUIDs, the preselected level and the mapped
    /// flag from the ModelLevel. It leaves the level dropdown and the new level name unset.
    /// </summary>
    public PluginWeb_LevelMapping(ModelLevel level)
    {
        Name = level.Name;
        Guid = level.Guid;
        Elevation = level.ElevationFeet;
        SourceGuids = level.LevelGuids;
        CalbedexLevels = null;
        SelectedCalbedexLevel = level.CalbedexLevel;
        IsMappedInitially = level.IsMapped;
        // The export choice inverts the level's flag, so DoNotUploadToCalbedex true gives
        // IsChosenForExport false.
        IsChosenForExport = !level.DoNotUploadToCalbedex;
        // Every mapping starts disabled, whatever the source level holds.
        IsEnabled = false;
    }
    #endregion

    #region public properties
    public BoxPropertyDropdown? CalbedexLevels { get => calbedexLevels; set => calbedexLevels = value; }

    public string? NewLevelName { get => newLevelName; set => newLevelName = value; }

    public Piw_Level? SelectedCalbedexLevel { get => selectedCalbedexLevel; set => selectedCalbedexLevel = value; }

    public bool IsMappedInitially { get => isMappedInitially; set => isMappedInitially = value; }
    #endregion
}
