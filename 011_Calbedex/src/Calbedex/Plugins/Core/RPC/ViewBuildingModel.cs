/*
 * Describes one building model within a building, with its main uploaded fragment held in
 * MainUpload; FileName, UploadedDate and FileType are marked as not required.
 */
using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewBuildingModel
    {
        public int ID { get; set; }
        public int BuildingID { get; set; }
        public string Name { get; set; }
        public string ExternalID { get; set; }
        public bool Surroundings { get; set; }

        [DataMember(IsRequired = false)]
        public string FileName { get; set; }

        /// <summary>
        /// Nullable, so a model with no known upload date is represented as null rather than a
        /// default date.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate { get; set; }
        public ViewFragment MainUpload { get; set; }

        [DataMember(IsRequired = false)]
        public FileTypeEnum FileType { get; set; }
    }
}
