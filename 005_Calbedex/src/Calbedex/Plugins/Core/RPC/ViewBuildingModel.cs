/*
 * Describes one building model: its own ID, the ID of its building, a name and external ID, a
 * surroundings flag, the main uploaded fragment and file metadata. MainUpload is a ViewFragment,
 * so the main file's path, sheet and bounding data are read through that nested object. Three
 * members are optional in the contract. UploadedDate is nullable, so a missing date stays null
 * instead of becoming DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewBuildingModel
    {
        private int idField;
        /// <summary>
        /// A plain int; nothing here enforces a link to any ViewBuilding.
        /// </summary>
        private int buildingIDField;
        private string nameField;
        private string externalIDField;
        private bool surroundingsField;
        private string fileNameField;
        /// <summary>
        /// Nullable, unlike ViewFragment.UploadedDate, so an unknown upload time can be told apart
        /// from a real one.
        /// </summary>
        private Nullable<System.DateTime> uploadedDateField;
        /// <summary>
        /// Null until it is assigned, so reading a value such as MainUpload.FileName needs a null
        /// check first.
        /// </summary>
        private ViewFragment mainUploadField;
        private FileTypeEnum fileTypeField;

        public int ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public int BuildingID
        {
            get
            {
                return this.buildingIDField;
            }
            set
            {
                this.buildingIDField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this.surroundingsField;
            }
            set
            {
                this.surroundingsField = value;
            }
        }

        [DataMember(IsRequired = false)]
        public string FileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        /// <summary>
        /// Optional and nullable, so an absent date deserializes to null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<System.DateTime> UploadedDate
        {
            get
            {
                return this.uploadedDateField;
            }
            set
            {
                this.uploadedDateField = value;
            }
        }

        public ViewFragment MainUpload
        {
            get
            {
                return this.mainUploadField;
            }
            set
            {
                this.mainUploadField = value;
            }
        }

        /// <summary>
        /// When omitted this keeps default(FileTypeEnum), the value zero.
        /// </summary>
        [DataMember(IsRequired = false)]
        public FileTypeEnum FileType
        {
            get
            {
                return this.fileTypeField;
            }
            set
            {
                this.fileTypeField = value;
            }
        }
    }
}
