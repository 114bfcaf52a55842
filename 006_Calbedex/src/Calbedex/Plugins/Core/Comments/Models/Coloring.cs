/*
 * Plain data pairing an IfcGuid string with a Color string.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
	internal class Coloring
	{
		public string IfcGuid;

        public string Color;
	}
}
