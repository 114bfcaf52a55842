/*
 * Wraps an RPC.ViewBuildingModel in a flat object through the From factory, which copies its name,
 * surroundings flag and upload file name and keeps a reference to the wrapped model.
 */
namespace Calbedex.Plugins.Core.Shared.Models
{
    internal class PluginWeb_ViewBuildingModel
    {
        public string FileName { get; set; }
        public bool Surroundings = false;
        public string ModelName { get; set; }

        public RPC.ViewBuildingModel Model;

        public static PluginWeb_ViewBuildingModel From(RPC.ViewBuildingModel model)
        {
            PluginWeb_ViewBuildingModel retVal = new PluginWeb_ViewBuildingModel();
            retVal.Model = model;
            // A model without a main upload gets an empty FileName rather than null.
            retVal.FileName = (model.MainUpload != null) ? model.MainUpload.FileName : "";
            retVal.ModelName = model.Name;
            retVal.Surroundings = model.Surroundings;
            return retVal;
        }
    }

}
