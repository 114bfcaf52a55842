/*
 * Builds a flat wrapper around a ViewBuildingModel, copying its name, its surroundings flag and
 * its main upload's file name, while keeping a reference to the model itself.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Shared.Models
{
    internal class PluginWeb_ViewBuildingModel
    {
        public string FileName { get; set; }
        public bool Surroundings;
        public string ModelName { get; set; }
        public ViewBuildingModel Model;

        public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
        {
            // A null MainUpload gives the file name "unavailable" instead of throwing.
            var wrapper = new PluginWeb_ViewBuildingModel
            {
                Model = model,
                FileName = model.MainUpload == null ? "unavailable" : model.MainUpload.FileName,
                ModelName = model.Name,
                Surroundings = model.Surroundings,
            };

            return wrapper;
        }
    }
}
