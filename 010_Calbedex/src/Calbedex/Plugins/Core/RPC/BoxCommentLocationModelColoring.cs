namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A color assignment for model elements
    /// </summary>
    public class BoxCommentLocationModelColoring
    {
        /// <summary>
        /// The authoring tool id for the colored element
        /// </summary>
        private string authoringToolID;

        /// <summary>
        /// IFC guid of the colored element
        /// </summary>
        private string ifcGuid;

        /// <summary>
        /// The color that the element should have
        /// </summary>
        private string color;

        /// <summary>
        /// The authoring tool id for the colored element
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID
        {
            // Returns null when the member is absent, since it is optional on the wire.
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
        /// IFC guid of the colored element
        /// </summary>
        public string IfcGuid
        {
            // No format check is made here; any string, null included, is stored as given.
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
        /// The color that the element should have
        /// </summary>
        public string Color
        {
            // The color is kept as a free string and is passed through unchanged.
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }
    }
}
