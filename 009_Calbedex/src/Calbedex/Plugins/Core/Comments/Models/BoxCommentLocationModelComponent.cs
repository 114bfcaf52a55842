namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Identifies a component three ways: authoring tool ID, IFC Guid and a unique ID.
    /// </summary>
    internal class BoxCommentLocationModelComponent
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
        ///     <para> Whether UE4GUID or HologenGuid</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public string UniqueID { get; set; }
    }
}
