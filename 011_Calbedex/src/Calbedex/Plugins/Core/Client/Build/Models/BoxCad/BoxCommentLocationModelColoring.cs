/*
 * Mutable record linking a color string to two string identifiers; no format is enforced here.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModelColoring
    {
        public string AuthoringToolId { get; set; }
        public string IfcGuid { get; set; }
        public string Color { get; set; }
    }
}
