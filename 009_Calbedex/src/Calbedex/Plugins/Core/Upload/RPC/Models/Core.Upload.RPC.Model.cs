/*
 * Declares export status codes and types that only carry data: building commit data, preview
 * selections and processing progress.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;
/// <summary>
/// PROCESSING to REFILL_OPTIONS run from 2 to 6. SUCCESS then jumps to 10, with CRITICAL_FAILURE at
/// 11 and PARAMETER_MAP_UPLOADED at 12, so 7 to 9 have no name.
/// </summary>
internal enum ExportStatus
{
    None,
    FAILED = 1,
    PROCESSING,
    EXPORTING,
    SERVER_REJECTED_AUTHENTICATION,
    CONNECTION_ERROR,
    REFILL_OPTIONS,
    SUCCESS = 10,
    CRITICAL_FAILURE,
    PARAMETER_MAP_UPLOADED
}
/// <summary>
/// A struct, so assigning it copies both references rather than sharing one container.
/// </summary>
internal struct PluginWeb_BuildingCommitData
{
    public PluginWeb_Building Building;
    public PluginWeb_BuildingModel BuildingModelFile;
}
public class PluginWeb_PreviewSelection
{
    public PreviewSelectionId Id;
    public bool IsEnabled;
    public bool Selected;
    public string? DisplayText;
}
internal class PluginWeb_ProcessingProgressInfo
{
    public string? Text;
    /// <summary>
    /// Nullable, so a progress report can carry text without a percentage.
    /// </summary>
    public int? Percent;
}
