/*
 * Plain data holder linking a model entry to its building, its main native file, external id and
 * initial-upload flag.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_BuildingModel
    {
        public int Id { get; set; }
        public int BuildingId { get; set; }
        public string MainNativeFileGuid { get; set; }
        public string ExternalId { get; set; }
        public string FileName { get; set; }
        public bool IsInitialUpload { get; set; }
    }
}
