/*
 * Negative ids -1 to -5 for custom mapping properties: user input and four name formats.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    enum CustomMappingPropertyId
    {
        UserInput = -1,
        NameFormat0 = -2,
        NameFormat1 = -3,
        NameFormat2 = -4,
        NameFormat3 = -5
    }
}
