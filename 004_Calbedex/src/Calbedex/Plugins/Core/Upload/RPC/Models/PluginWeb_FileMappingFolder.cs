/*
 * Pairs a folder identifier with its path; PluginWeb_FileMappingData uses it as the value type of
 * its candidate-folder dictionary.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FileMappingFolder
{
    #region private variables
    private EntityId folderId;
    private string folderPath = string.Empty;
    #endregion

    #region constructor
    public PluginWeb_FileMappingFolder()
    {
    }
    #endregion

    #region public properties
    public EntityId FolderId { get => folderId; set => folderId = value; }
    public string FolderPath { get => folderPath; set => folderPath = value; }
    #endregion
}
