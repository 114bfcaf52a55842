/*
 * Identifies one model element by its authoring tool ID, IFC GUID and unique ID.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelComponent
    {
        public string AuthoringToolID { get; set; }

        public string IfcGuid { get; set; }

        public string UniqueID { get; set; }
    }
}
