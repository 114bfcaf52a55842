namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Maps one component, identified by authoring tool ID and IFC Guid, to a hexadecimal color
    /// string.
    /// </summary>
    internal class BoxCommentLocationModelColoring
    {
        /// <summary>
        ///     <para> authoring tool ID</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public string AuthoringToolID { get; set; }

        /// <summary>
        ///     <para> IFC Guid for the component</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public string IfcGuid { get; set; }

        /// <summary>
        ///     <para> Hexadecimal for color</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public string Color { get; set; }
    }
}
