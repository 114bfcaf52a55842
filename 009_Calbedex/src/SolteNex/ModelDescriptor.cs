using System.Collections.Generic;

namespace SolteNex
{
    /// <summary>
    /// Mutable holder for one model's identifiers, name, version, path and metadata. Every field
    /// may be null, and nothing here validates them.
    /// </summary>
    internal sealed class ModelDescriptor
    {
        private string externalId;

        private long? masterId;

        private long? folderId;

        private long? buildingModelBaseId;

        private long? buildingModelId;

        private string buildingModelExternalId;

        private string drawingExternalId;

        private string name;

        private string version;

        private string path;

        private List<FieldValue> metadata;

        public string ExternalID { get => externalId; set => externalId = value; }

        public long? MasterID { get => masterId; set => masterId = value; }

        public long? FolderID { get => folderId; set => folderId = value; }

        public long? BuildingModelBaseID { get => buildingModelBaseId; set => buildingModelBaseId = value; }

        public long? BuildingModelID { get => buildingModelId; set => buildingModelId = value; }

        public string BuildingModelExternalID { get => buildingModelExternalId; set => buildingModelExternalId = value; }

        public string DrawingExternalID { get => drawingExternalId; set => drawingExternalId = value; }

        public string Name { get => name; set => name = value; }

        public string Version { get => version; set => version = value; }

        public string Path { get => path; set => path = value; }

        public List<FieldValue> Metadata { get => metadata; set => metadata = value; }
    }
}
