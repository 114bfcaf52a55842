/*
 * Declares two enums. File mapping states start at Unresolved (0). Custom mapping property ids
 * count down from UserInput at -1 to NameFormat3 at -5.
 */
namespace Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping
{
    public enum FileMappingState
    {
        Unresolved,
        MappedToExisting,
        New,
        Overwrite,
        AutoMapped,
    }
}
namespace Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping
{
    internal enum CustomMappingPropertyId
    {
        UserInput = -1,
        NameFormat0 = -2,
        NameFormat1 = -3,
        NameFormat2 = -4,
        NameFormat3 = -5,
    }
}
