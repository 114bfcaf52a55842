/*
 * Pairs an IFC GUID string with a color string.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    class Coloring
    {
        public string IfcGuid;
        public string Color;
    }
}
