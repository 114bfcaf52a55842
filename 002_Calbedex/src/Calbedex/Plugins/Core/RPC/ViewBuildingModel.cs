/*
 * Describes one building model: numeric IDs, name, external identifier, a surroundings flag, the
 * main upload and three optional file details. Each property only reads or writes its own backing
 * field, so an instance can be partly filled, with reference members null, value members at their
 * defaults and no checks between them.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System;
    using System.Runtime.Serialization;

    public class ViewBuildingModel
    {
        private int id;
        /// <summary>
        /// Not checked here against any building; reads as 0 until assigned.
        /// </summary>
        private int buildingID;
        private string name;
        private string externalID;
        /// <summary>
        /// False unless set.
        /// </summary>
        private bool surroundings;
        private string fileName;
        /// <summary>
        /// Nullable, so null stands for a model with no upload date.
        /// </summary>
        private DateTime? uploadedDate;
        /// <summary>
        /// Null until assigned; MainUpload returns this same reference.
        /// </summary>
        private ViewFragment mainUpload;
        private FileTypeEnum fileType;

        public int ID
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

        public string ExternalID
        {
            get
            {
                return this.externalID;
            }
            set
            {
                this.externalID = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this.surroundings;
            }
            set
            {
                this.surroundings = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; null when not set.
        /// </summary>
        [DataMember(IsRequired=false)]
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

        /// <summary>
        /// Also optional; stays null rather than DateTime.MinValue when never set.
        /// </summary>
        [DataMember(IsRequired=false)]
        public DateTime? UploadedDate
        {
            get
            {
                return this.uploadedDate;
            }
            set
            {
                this.uploadedDate = value;
            }
        }

        public ViewFragment MainUpload
        {
            get
            {
                return this.mainUpload;
            }
            set
            {
                this.mainUpload = value;
            }
        }

        /// <summary>
        /// Optional as well; when never set it holds the enum's zero value, default(FileTypeEnum).
        /// </summary>
        [DataMember(IsRequired=false)]
        public FileTypeEnum FileType
        {
            get
            {
                return this.fileType;
            }
            set
            {
                this.fileType = value;
            }
        }
    }
}
