/*
 * Pairs a folder's id with its path, which defaults to empty.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_FileMappingFolder
    {
        public EntityId FolderId { get; set; }
        public string FolderPath { get; set; } = string.Empty;
    }
}
