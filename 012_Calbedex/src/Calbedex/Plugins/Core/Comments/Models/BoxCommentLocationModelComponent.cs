/*
 * Holds one element reference for the SelectedElements and PeelingElements lists of
 * BoxCommentLocationModel as three independent string identifiers. Each starts null and is stored
 * without validation, so any of them may be missing and nothing ties them to the same element.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelComponent
    {
        private string _authoringToolID;

        private string _ifcGuid;

        private string _uniqueID;

        public string AuthoringToolID
        {
            get
            {
                return this._authoringToolID;
            }
            set
            {
                this._authoringToolID = value;
            }
        }

        public string IfcGuid
        {
            get
            {
                return this._ifcGuid;
            }
            set
            {
                this._ifcGuid = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return this._uniqueID;
            }
            set
            {
                this._uniqueID = value;
            }
        }
    }
}
