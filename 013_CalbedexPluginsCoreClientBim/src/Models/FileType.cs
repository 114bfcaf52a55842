/*
 * Source file formats numbered 1 to 11 with no zero member, so default(FileType) matches no named
 * value.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum FileType
    {
        Revit = 1,
        DWG = 2,
        Image = 3,
        IFC = 4,
        Paper = 5,
        ArchiCAD = 6,
        Navisworks = 7,
        Tekla = 8,
        PropertyAddon = 9,
        LandXML = 10,
        CalbedexBIM = 11
    }
}
