namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Fragment element in Calbedex RPC.
    /// </summary>
    public class ViewFragment
    {
        /// <summary>
        /// Gets or sets the original filename, **not** the stored filename. File extension is not included.
        /// </summary>
        public string FileName { get; set; }
        
        /// <summary>
        /// Gets or sets an arbitrary string for the fragment. Can, for example, be used to store the path to the Autodesk Revit project.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets a string that describes which geometry of the project that was converted.
        /// This string can be used by CalbedexRPC to map individual Building Elements to the views in which
        /// they are visible.
        /// </summary>
        public string GeometrySelection { get; set; }

        /// <summary>
        /// Gets or sets a string that describes the bounding volume of the uploaded model.
        /// </summary>
        public string BoundingVolume { get; set; }
        
        /// <summary>
        /// Gets or sets the timestamp for the uploaded date. If not set, server time is used.
        /// </summary>
        public System.DateTime UploadedDate { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this is the main file.
        /// </summary>
        public bool IsMainFile { get; set; }

        /// <summary>
        /// Gets or sets the packagePath.
        /// </summary>
        public string PackagePath { get; set; }

        /// <summary>
        /// Gets or sets the name of the sheet in Calbedex Field, if the building element is a drawing.
        /// </summary>
        public string SheetName { get; set; }
        
        /// <summary>
        /// Gets or sets the external ID linking a 3D model upload to a drawing.
        /// </summary>
        public string DrawingExternalID { get; set; }
    }
}
