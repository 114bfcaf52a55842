/*
 * Carries the building model id and base building model id returned by the upload calls.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Interfaces
{
    public interface IUploadResult
    {
        int BuildingModelId { get; set; }
        int BaseBuildingModelId { get; set; }
    }
}
