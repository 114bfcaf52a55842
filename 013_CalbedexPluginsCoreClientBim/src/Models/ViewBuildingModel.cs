/*
 * Exposes only a read-only Id, unlike IBimBuildingModel, whose Id can be set.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public interface ViewBuildingModel
    {
        int Id { get; }
    }
}
