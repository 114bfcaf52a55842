/*
 * Mutable record of three string identifiers for a component; any of them may be null.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModelComponent
    {
        public string AuthoringToolId { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueId { get; set; }
    }
}
