/*
 * Identifies one component by two strings, an IFC GUID and a unique ID.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    class Component
    {
        public string IfcGuid;
        public string UniqueID;
    }
}
