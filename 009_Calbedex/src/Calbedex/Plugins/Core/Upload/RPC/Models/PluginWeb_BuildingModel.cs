/*
 * Mutable holder for a building model's id, owning building id, main native file Guid, external id
 * and file name, with no logic of its own.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_BuildingModel
    {
        private Identifier2 id;

        private Identifier2 buildingId;

        /// <summary>
        /// The Guid is kept as a string and is never parsed or checked here.
        /// </summary>
        private string mainNativeFileGuid;

        private string externalId;

        private string fileName;

        public Identifier2 Id
        {
            get

            { return id; }

            set

            { id = value; }
        }

        public Identifier2 BuildingId
        {
            get

            { return buildingId; }

            set

            { buildingId = value; }
        }

        public string MainNativeFileGuid
        {
            get

            { return mainNativeFileGuid; }

            set

            { mainNativeFileGuid = value; }
        }

        public string ExternalId
        {
            get

            { return externalId; }

            set

            { externalId = value; }
        }

        public string FileName
        {
            get

            { return fileName; }

            set

            { fileName = value; }
        }
    }
}
