/*
 * Regions with Unknown at zero, so an unset region reads as Unknown.
 */
namespace NordeBex.ClientLib.UserService
{
    enum RegionEnum
    {
        Unknown = 0,
        EU = 1,
        US = 2
    }
}
