/*
 * Integer codes for a clash test's run status, from New at zero to Complete at three.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashTestStatus : int
    {
        New = 0,
        Old = 1,
        Partial = 2,
        Complete = 3,
    }
}
