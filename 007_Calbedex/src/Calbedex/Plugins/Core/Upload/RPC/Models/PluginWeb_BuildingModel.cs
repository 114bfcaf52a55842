/*
 * Plain data holder that ties a model id to its building id, native file GUID, external id and
 * file name.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_BuildingModel
    {
        public EntityId Id { get; set; }

        public EntityId BuildingId { get; set; }

        public string MainNativeFileGuid { get; set; }

        public string ExternalId { get; set; }

        public string FileName { get; set; }
    }
}
