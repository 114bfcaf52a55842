/*
 * Pairs a model element, named by an authoring-tool ID and an IFC GUID string, with a color string
 * for a saved view's color mappings; all three are plain strings stored as given.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelColoring
    {
        private string authoringToolId;
        private string ifcGuid;
        /// <summary>
        /// Color is kept as raw text; no format is parsed or checked here, so any string, including
        /// null, is accepted.
        /// </summary>
        private string color;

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

        public string Color
        {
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
