namespace Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// The preview options the upload page offers for a model file.
/// </summary>
public enum PreviewSelectionId
{
    None = 0,
    RoomExport = 1
}
