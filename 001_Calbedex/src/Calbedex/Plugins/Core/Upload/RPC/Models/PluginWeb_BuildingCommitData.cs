/*
 * Pairs a building with its model file; as a struct it is copied on assignment.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    struct PluginWeb_BuildingCommitData
    {
        public PluginWeb_Building Building;
        public PluginWeb_BuildingModel BuildingModelFile;
    }
}
