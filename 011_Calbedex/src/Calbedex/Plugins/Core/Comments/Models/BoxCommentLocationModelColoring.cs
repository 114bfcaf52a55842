/*
 * Pairs one element, named by AuthoringToolID and IfcGuid, with a color string; no color format is
 * enforced.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelColoring
    {
        public string AuthoringToolID
        {
            get;
            set;
        }

        public string IfcGuid
        {
            get;
            set;
        }

        public string Color
        {
            get;
            set;
        }
    }
}
