namespace Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// A level to be mapped or created in the store, tagged with the model file it came from.
/// </summary>
internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
{
    #region private variables
    private string sourceModelFileName = null!;
    private bool isExisting;
    #endregion

    #region public properties
    /// <summary>
    /// Points to the source model file name from where this level data was collected.
    /// </summary>
    public string SourceModelFileName { get => sourceModelFileName; set => sourceModelFileName = value; }

    /// <summary>
    /// Indicates whether the level already exists.
    /// </summary>
    public bool IsExisting { get => isExisting; set => isExisting = value; }
    #endregion
}
