namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Model representing a coloring for a IFC element.
    /// </summary>
    internal class Coloring
    {
        /// <summary>
        /// The IFC guid of the element.
        /// </summary>
        public string IfcGuid;

        /// <summary>
        /// The color to color the IFC element as an html-color code.
        /// </summary>
        public string Color;
    }
}
