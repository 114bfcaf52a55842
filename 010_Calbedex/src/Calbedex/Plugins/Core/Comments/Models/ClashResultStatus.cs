/*
 * Integer codes for the status of one clash result, numbered from New at zero.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashResultStatus : int
    {
        New = 0,
        Active = 1,
        Reviewed = 2,
        Approved = 3,
        Resolved = 4,
    }
}
