namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Building model (version) element in Calbedex RPC.
    /// </summary>
    public class ViewBuildingModel
    {
        /// <summary>
        /// Gets or sets the conceptual object id (this building version).
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the database identifier of building the model is assigned to.
        /// </summary>
        public int BuildingID { get; set; }

        /// <summary>
        /// Gets or sets the final name of the VModel.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the unique ID of this building element. If an upload is made with this field
        /// filled out and there is an Building Element with the same ExternalID, the element will be
        /// updated. If there is no existing element with the same ExternalID, a new Building Element
        /// will be created. If no ID is supplied, a new (nonunique) ID will be created by the server.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this is surroundings.
        /// </summary>
        public bool Surroundings { get; set; }
        
        /// <summary>
        /// Gets or sets the filename of the VModel with file extension.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string FileName { get; set; }
        
        /// <summary>
        /// Gets or sets the creation date on the server.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public System.Nullable<System.DateTime> UploadedDate { get; set; }
        
        /// <summary>
        /// Gets or sets the fragment added when uploading.
        /// </summary>
        public ViewFragment MainUpload { get; set; }
        
        /// <summary>
        /// Gets or sets the file type.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public FileTypeEnum FileType { get; set; }
    }
}
