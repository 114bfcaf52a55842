/*
 * Pairs a folder id with a path that starts empty.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FileMappingFolder
    {
        public BuildingModelId FolderId { get; set; }

        public string FolderPath { get; set; } = string.Empty;
    }
}
