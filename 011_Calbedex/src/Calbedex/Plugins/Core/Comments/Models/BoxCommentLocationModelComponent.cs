/*
 * Names one element by three string identifiers, AuthoringToolID, IfcGuid and UniqueID, none of
 * which is required.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelComponent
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

        public string UniqueID
        {
            get;
            set;
        }
    }
}
