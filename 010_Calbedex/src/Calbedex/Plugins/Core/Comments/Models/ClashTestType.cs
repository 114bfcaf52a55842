/*
 * Integer codes for the kind of clash check a test uses, with Hard at zero.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashTestType : int
    {
        Hard = 0,
        HardConservative = 1,
        Clearance = 2,
        Duplicate = 3,
        Custom = 4,
    }
}
