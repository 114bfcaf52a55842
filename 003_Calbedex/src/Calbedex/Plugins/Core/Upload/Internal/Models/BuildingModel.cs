/*
 * A mutable data holder for one building model, with two string identifiers, three integer
 * identifiers, a name, a file name and an icon URL. Each property reads and writes its own private
 * field with no checks, so strings stay null and integers stay zero until set. Nothing in the
 * class ties the values to each other; any such link depends on the code that fills it.
 */
namespace Calbedex.Plugins.Core.Upload.Internal.Models
{
    internal class BuildingModel
    {
        /// <summary>
        /// Backed by the field named id, not a field matching the property name.
        /// </summary>
        public string ExternalID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string FileID
        {
            get
            {
                return this.fileID;
            }
            set
            {
                this.fileID = value;
            }
        }

        public int BuildingID
        {
            get
            {
                return this.buildingID;
            }
            set
            {
                this.buildingID = value;
            }
        }

        /// <summary>
        /// Stored in baseID, so search for that field rather than the property name.
        /// </summary>
        public int BuildingBaseID
        {
            get
            {
                return this.baseID;
            }
            set
            {
                this.baseID = value;
            }
        }

        public int BuildingModelID
        {
            get
            {
                return this.buildingModelID;
            }
            set
            {
                this.buildingModelID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        public string IconUrl
        {
            get
            {
                return this.iconUrl;
            }
            set
            {
                this.iconUrl = value;
            }
        }

        /// <summary>
        /// Fields hold state only through the properties above; nothing else reads or writes them.
        /// </summary>
        private string id;

        private string fileID;

        private int buildingID;

        private int baseID;

        private int buildingModelID;

        private string name;

        private string fileName;

        private string iconUrl;
    }
}
