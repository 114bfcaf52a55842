/*
 * Plain data pairing an IfcGuid string with a UniqueID string.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class Component
    {
        public string IfcGuid;

        public string UniqueID;
    }
}
