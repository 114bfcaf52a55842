/*
 * Identifies one model component by authoring-tool ID, IFC GUID and unique ID.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    class BoxCommentLocationModelComponent
    {
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueID { get; set; }
    }
}
