/*
 * Drawing categories with explicit, gapped values: plans run 0 to 5, then sections and details
 * from 20, sheets 30 and documents 40.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum DrawingType
    {
        Drawing = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        EngineeringPlan = 3,
        AreaPlan = 4,
        Elevation = 5,
        Section = 20,
        Detail = 21,
        Sheet = 30,
        Document = 40
    }
}
