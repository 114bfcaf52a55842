namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Model representing an IFC element component.
    /// </summary>
    internal class Component
    {
        /// <summary>
        /// The IFC guid of the element.
        /// </summary>
        public string IfcGuid;

        /// <summary>
        /// The unique id of the element.
        /// </summary>
        public string UniqueID;
    }
}
