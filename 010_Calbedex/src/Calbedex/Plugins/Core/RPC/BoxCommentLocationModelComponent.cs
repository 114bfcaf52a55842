namespace Calbedex.Plugins.Core.RPC
{
    using System.Linq;

    /// <summary>
    /// Data to identify model element
    /// </summary>
    public class BoxCommentLocationModelComponent
    {
        /// <summary>
        /// Source of the IFC model from which the component originated
        /// For instance, "Revit", "Autodesk ReVIT", "ArchiCAD"
        /// </summary>
        private string authoringToolID;

        /// <summary>
        /// IFC GUID, must be set if possible
        /// </summary>
        private string ifcGuid;

        /// <summary>
        /// Additional unique identifier, typically numeric artifact of the original model authoring tool
        /// </summary>
        private string uniqueID;

        /// <summary>
        /// Source of the IFC model from which the component originated
        /// For instance, "Revit", "Autodesk ReVIT", "ArchiCAD"
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID
        {
            // Optional on the wire, so this is null when a sender omits it; IfcGuid or UniqueID
            // must then identify the element.
            get
            {
                return this.authoringToolID;
            }

            set
            {
                this.authoringToolID = value;
            }
        }

        /// <summary>
        /// IFC GUID, must be set if possible
        /// </summary>
        public string IfcGuid
        {
            // Not checked here; null or empty is stored as given even though the field comment
            // asks for a value.
            get
            {
                return this.ifcGuid;
            }

            set
            {
                this.ifcGuid = value;
            }
        }

        /// <summary>
        /// Additional unique identifier, typically numeric artifact of the original model authoring tool
        /// </summary>
        public string UniqueID
        {
            // Kept as a string even though the value is typically numeric, so it is never parsed
            // or range-checked here.
            get
            {
                return this.uniqueID;
            }

            set
            {
                this.uniqueID = value;
            }
        }
    }
}
