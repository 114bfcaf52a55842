/*
 * Holds one color entry for BoxCommentLocationModel.ColorMappings: two identifier strings and a
 * Color string. All three are unchecked strings that start null, so the color format and which
 * identifier gets filled in are left to the code that builds or reads the entry.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelColoring
    {
        private string _authoringToolID;

        private string _ifcGuid;

        private string _color;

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

        public string Color
        {
            get
            {
                return this._color;
            }
            set
            {
                this._color = value;
            }
        }
    }
}
