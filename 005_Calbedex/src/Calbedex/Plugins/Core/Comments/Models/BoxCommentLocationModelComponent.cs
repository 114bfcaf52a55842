/*
 * Identifies one model element by up to three string IDs, used by the location model for both its
 * selected and peeled element lists; each property stores its string as given.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelComponent
    {
        private string authoringToolId;
        private string ifcGuid;
        /// <summary>
        /// Nothing here requires any of the three IDs to be set or to agree with each other, so a
        /// reader must handle null in each.
        /// </summary>
        private string uniqueId;

        public string AuthoringToolID
        {
            get
            {
                return this.authoringToolId;
            }

            set
            {
                this.authoringToolId = value;
            }
        }

        public string IfcGuid
        {
            get
            {
                return this.ifcGuid;
            }

            set
            {
                this.ifcGuid = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return this.uniqueId;
            }

            set
            {
                this.uniqueId = value;
            }
        }
    }
}
