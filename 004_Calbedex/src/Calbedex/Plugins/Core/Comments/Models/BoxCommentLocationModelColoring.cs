/*
 * Pairs one component, identified by authoring-tool ID and IFC GUID, with a colour string.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    class BoxCommentLocationModelColoring
    {
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string Color { get; set; }
    }
}
