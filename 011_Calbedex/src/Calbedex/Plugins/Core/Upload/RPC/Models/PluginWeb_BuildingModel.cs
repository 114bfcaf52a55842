/*
 * Plain data holder for one building model: its own id, a building id, the main native file GUID,
 * an external id and a file name. Each property only stores and returns its field, with no checks.
 */
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;



namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_BuildingModel
    {
        private EntityId id;
        private EntityId buildingId;
        /// <summary>
        /// Kept as raw strings, because nothing here parses or checks the format of the GUID or the
        /// external id.
        /// </summary>
        private string mainNativeFileGuid;
        private string externalId;
        private string fileName;

        public EntityId Id
        {
            get => this.id;
            set
            {
                this.id = value;
            }
        }

        public EntityId BuildingId
        {
            get => this.buildingId;
            set
            {
                this.buildingId = value;
            }
        }

        public string MainNativeFileGuid
        {
            get => this.mainNativeFileGuid;
            set
            {
                this.mainNativeFileGuid = value;
            }
        }
        public string ExternalId
        {
            get => this.externalId;
            set
            {
                this.externalId = value;
            }
        }

        public string FileName
        {
            get => this.fileName;
            set
            {
                this.fileName = value;
            }
        }
    }
}
