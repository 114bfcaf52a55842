/*
 * Thirteen consecutive negative property ids, from -998 for the IFC model config to -986 for the
 * base point; each value is explicit, so moving a member keeps its number.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    enum CustomPropertyId
    {
        IfcModelPropertyConfig = -998,
        ActiveViewPropertyId = -997,
        BoxFolderPropertyConfig = -996,
        CalbedexLevel = -995,
        Discipline = -994,
        Subdiscipline = -993,
        DrawingNumber = -992,
        FileName = -991,
        FileVersion = -990,
        UploadDate = -989,
        BoxStatus = -988,
        Title = -987,
        Basepoint = -986
    }
}
