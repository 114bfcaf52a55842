/*
 * Describes a building model by its id, an optional building id and its upload date.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Interfaces
{
    public interface IBimBuildingModel
    {
        int Id { get; set; }
        int? BuildingId { get; set; }
        System.DateTime UploadDate { get; set; }
    }
}
